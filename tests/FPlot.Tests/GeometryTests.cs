/*
 * Checks the geometry helpers: clipping lines, rectangles and polygons against the square s_r,
 * composing and inverting 2D transforms and matrices, and the argument checks of Interval, Rect
 * and Polygon. Each case states its expected numbers directly, so they can be traced by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.FPlot;
using Xunit;

namespace FPlot.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// A Rect takes its upper-left corner and its size, so this is the square from (0,0) to
        /// (100,100).
        /// </summary>
        static readonly Rect s_r = new Rect(new Vector2(0, 0), new Vector2(100, 100));

        static Vector2 V(double x, double y)
        {
            return new Vector2(x, y);
        }

        [Fact]
        public void LinesAreKeptClippedOrRejected()
        {
            // A line lying wholly inside comes back unchanged.
            Vector2 s = V(10, 10), d = V(20, 30);
            Assert.True(Clipping.ClipLineWithRect(s_r, ref s, ref d));
            Assert.Equal(V(10, 10), s);
            Assert.Equal(V(20, 30), d);

            s = V(-50, 40);
            d = V(150, 60);
            // The line rises 20 over 200 in x, so it meets x 0 at y 45 and x 100 at y 55.
            Assert.True(Clipping.ClipLineWithRect(s_r, ref s, ref d));
            Assert.Equal(V(0, 45), s);
            Assert.Equal(V(100, 55), d);

            // outside; and with its bounding box across the rectangle but the line beside it
            s = V(-50, -50);
            d = V(-10, -10);
            Assert.False(Clipping.ClipLineWithRect(s_r, ref s, ref d));
            // This line is x + y = -5, which passes the square's corner (0,0) without touching it.
            s = V(-10, 5);
            d = V(5, -10);
            Assert.False(Clipping.ClipLineWithRect(s_r, ref s, ref d));
        }

        [Fact]
        public void RectanglesIntersectOrNot()
        {
            // The second rectangle spans (50,-10) to (150,40), so its overlap with the square runs
            // from (50,0) to (100,40).
            Rect? r = Clipping.ClipRectWithRect(s_r, new Rect(V(50, -10), V(100, 50)));
            Assert.Equal(V(50, 0), r.Value.UpperLeft);
            Assert.Equal(V(100, 40), r.Value.LowerRight);

            // Starting at x 101, the rectangle lies wholly right of the square, so there is no
            // overlap and the result is null.
            Assert.Null(Clipping.ClipRectWithRect(s_r, new Rect(V(101, 0), V(10, 10))));
            Assert.Equal(Clipping.ERectRelaivePos.Inside, Clipping.GetRectRelativePos(new Rect(V(10, 10), V(5, 5)), s_r));
            Assert.Equal(Clipping.ERectRelaivePos.Outside, Clipping.GetRectRelativePos(new Rect(V(200, 10), V(5, 5)), s_r));
        }

        [Fact]
        public void APolygonAcrossAnEdgeIsCutAtTheEdge()
        {
            // The square spans x -20..20, so clipping at x 0 leaves the half from 0 to 20.
            Polygon p = new Polygon(new[] { V(-20, 10), V(-20, 50), V(20, 50), V(20, 10) }, 4);

            Polygon? pc = Clipping.ClipPolyWithRect(s_r, p);

            // Points are sorted before comparing, so the check doesn't depend on where the clipped
            // polygon starts.
            Vector2[] a = pc.Value.Points.Take(pc.Value.NumPoints).OrderBy(v => v.x).ThenBy(v => v.y).ToArray();
            Assert.Equal(new[] { V(0, 10), V(0, 50), V(20, 10), V(20, 50) }, a);
            // A polygon lying wholly outside the square gives null.
            Assert.Null(Clipping.ClipPolyWithRect(s_r, new Polygon(new[] { V(-20, 10), V(-20, 50), V(-10, 50) }, 3)));

            // a comb whose six teeth cross the top edge: each tooth gives two points for its tip
            List<Vector2> comb = new List<Vector2> { V(5, 80) };
            for (int k = 0; k != 6; ++k)
            {
                comb.Add(V(10 + 15 * k, 20));
                comb.Add(V(15 + 15 * k, -10));
            }
            comb.Add(V(95, 20));
            comb.Add(V(95, 80));

            pc = Clipping.ClipPolyWithRect(s_r, new Polygon(comb, comb.Count));

            // The comb has 15 points. Each tooth's tip below y 0 is replaced by two points on the
            // edge, adding one point per tooth, so the result has 21.
            Assert.Equal(comb.Count + 6, pc.Value.NumPoints);
            Assert.Equal(12, pc.Value.Points.Take(pc.Value.NumPoints).Count(v => v.y == 0));
            Assert.DoesNotContain(pc.Value.Points.Take(pc.Value.NumPoints), v => v.y < 0);
        }

        [Fact]
        public void TransformsComposeAndInvert()
        {
            CSTransform2D t1 = new CSTransform2D(Matrix2.Rotation(Math.PI / 2), V(1, 2));
            CSTransform2D t2 = new CSTransform2D(Matrix2.ScaleX(3), V(-1, 0));
            Vector2 v = V(2, 5);

            // t2 maps (2,5) to (6,5), then adds (-1,0) to give (5,5). The quarter turn of t1 gives
            // (-5,5), then adding (1,2) gives (-4,7). So t1 * t2 applies t2 first.
            Vector2 vBoth = (t1 * t2).ApplyToPoint(v);
            Vector2 vEach = t1.ApplyToPoint(t2.ApplyToPoint(v));
            Assert.Equal(vEach.x, vBoth.x, 9);
            Assert.Equal(vEach.y, vBoth.y, 9);
            Assert.Equal(-4, vBoth.x, 9);
            Assert.Equal(7, vBoth.y, 9);

            // Its determinant is 2·1 − 1·1 = 1, so it has an inverse. The matrix (1,2,2,4) has
            // determinant 0, so inverting it throws.
            Matrix2 m = new Matrix2(2, 1, 1, 1);
            Vector2 vBack = Matrix2.Inverse(m) * (m * v);
            Assert.Equal(2, vBack.x, 9);
            Assert.Equal(5, vBack.y, 9);
            Assert.Throws<ArgumentException>(() => Matrix2.Inverse(new Matrix2(1, 2, 2, 4)));
        }

        [Fact]
        public void IntervalsUniteAndRejectDescendingBounds()
        {
            Interval iv = Interval.Union(Interval.Identity(), new Interval(2, 3));
            iv = Interval.Union(iv, new Interval(-1, 0));

            Assert.Equal(-1, iv.Min);
            Assert.Equal(3, iv.Max);
            Assert.Equal(0, Interval.Identity().Length);
            // Touching at 3 counts as intersecting, while an interval starting at 3.5 does not.
            Assert.True(Interval.Intersects(iv, new Interval(3, 4)));
            Assert.False(Interval.Intersects(iv, new Interval(3.5, 4)));
            Assert.Throws<ArgumentException>(() => new Interval(2, 1));
            Assert.Throws<ArgumentException>(() => new Rect(V(0, 0), V(-1, 1)));
            // A polygon needs at least three points, so two points throw.
            Assert.Throws<ArgumentException>(() => new Polygon(new[] { V(0, 0), V(1, 1) }, 2));
        }
    }
}
