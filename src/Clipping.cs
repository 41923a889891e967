/*
 * Clips segments, rectangles and polygons against an axis-aligned rectangle for the software
 * renderer. Cheap bounding-box tests first decide whether a shape lies wholly inside (returned as
 * is), wholly outside (rejected) or across an edge. Only shapes that cross an edge go through the
 * edge-by-edge routines. A rectangle becomes a four-point polygon whose point order puts its
 * inside on the positive side of every edge normal, and both the line clipper and the polygon
 * clipper rely on that sign convention through GetSideOfLine and IntersectLines. Polygon carries a
 * point list plus a count, so the clipper can return a work buffer that is longer than its valid
 * points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.FPlot
{
    public static class Clipping
    {
        /// <summary>
        /// Intersects two rectangles from the larger upper-left corner and the smaller lower-right
        /// corner. Edges that only touch give a zero-size rectangle, not null. Example: clip
        /// (0,0)-(99,99) and r (50,-10)-(150,40) give corners (50,0) and (99,40).
        /// </summary>
        public static Rect? ClipRectWithRect(Rect rClip, Rect r)
        {
            Vector2 vUpperLeft = MaxV(rClip.UpperLeft, r.UpperLeft);
            Vector2 vLowerRight = MinV(rClip.LowerRight, r.LowerRight);
            
            // The corners cross only when the rectangles do not overlap on some axis.
            if (vUpperLeft.x > vLowerRight.x || vUpperLeft.y > vLowerRight.y)
            {
                return null;
            }
            
            return new Rect(vUpperLeft, vLowerRight - vUpperLeft);
        }

        /// <summary>
        /// Inside returns the caller's polygon itself, not a copy. Only a bounding box that crosses
        /// the clip edge pays for the full intersection, and that can still return null when the
        /// shapes do not actually meet.
        /// </summary>
        public static Polygon? ClipPolyWithRect(Rect rClip, Polygon poly)
        {
            ERectRelaivePos erp = GetRectRelativePos(GetBoundingBox(poly), rClip);
            switch (erp)
            {
                case ERectRelaivePos.Inside:
                    return poly;
                case ERectRelaivePos.Outside:
                    return null;
                default:
                    return IntersectPolys(poly, PolyFromRect(rClip));
            }
        }

        /// <summary>
        /// Loops over NumPoints, not Points.Count, because a clipper work buffer can hold leftover
        /// points past the count.
        /// </summary>
        public static Rect GetBoundingBox(Polygon poly)
        {
            Debug.Assert(poly.NumPoints >= 3);
            Vector2 vMin = poly.Points[0];
            Vector2 vMax = poly.Points[0];

            // points[0] is already computed
            for (int i = 1; i != poly.NumPoints; i++)
            {
                Vector2 v = poly.Points[i];
                vMin = MinV(vMin, v);
                vMax = MaxV(vMax, v);
            }

            return new Rect(vMin, vMax - vMin);
        }

        public enum ERectRelaivePos
        {
            Inside, Outside, Intersect
        }

        /// <summary>
        /// Comparisons are inclusive: Inside when r1 lies within r2, Intersect when they overlap or
        /// share an edge, Outside otherwise. Inside is tested first, so an enclosed rectangle never
        /// reports Intersect.
        /// </summary>
        public static ERectRelaivePos GetRectRelativePos(Rect r1, Rect r2)
        {
            if (r1.UpperLeft.x >= r2.UpperLeft.x && r1.LowerRight.x <= r2.LowerRight.x &&
                r1.UpperLeft.y >= r2.UpperLeft.y && r1.LowerRight.y <= r2.LowerRight.y)
            {
                return ERectRelaivePos.Inside;
            }
            else if (r1.LowerRight.x >= r2.UpperLeft.x && r1.UpperLeft.x <= r2.LowerRight.x &&
                     r1.LowerRight.y >= r2.UpperLeft.y && r1.UpperLeft.y <= r2.LowerRight.y)
            {
                return ERectRelaivePos.Intersect;
            }
            else
            {
                return ERectRelaivePos.Outside;
            }
        }

        /// <summary>
        /// Clips a line according to the clipping region. s and d contain the clipped coordinates
        /// on return, if the return value is TRUE
        /// </summary>
        /// <param name="r"></param>
        /// <param name="s"></param>
        /// <param name="d"></param>
        public static bool ClipLineWithRect(Rect r, ref Vector2 s, ref Vector2 d)
        {
            Vector2 rs = r.UpperLeft;
            Vector2 rd = r.LowerRight;
            double x1 = Math.Min(s.x, d.x);
            double x2 = Math.Max(s.x, d.x);
            double y1 = Math.Min(s.y, d.y);
            double y2 = Math.Max(s.y, d.y);

            // Tests the segment's bounding box first. A box wholly inside leaves s and d
            // untouched, an overlapping box clips against the rectangle as a polygon, and a box
            // with no overlap rejects the segment. An overlapping box does not prove that the
            // segment crosses the rectangle; IntersectLineWithPoly returns false in that case.
            if (rs.x <= x1 && x2 <= rd.x && rs.y <= y1 && y2 <= rd.y)
            {
                return true; // line fits in rect
            }
            else if (rd.x >= x1 && rs.x <= x2 && rd.y >= y1 && rs.y <= y2)
            {
                return IntersectLineWithPoly(PolyFromRect(r), ref s, ref d);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The point order upper-left, lower-left, lower-right, upper-right, with y growing
        /// downward, makes the normal (line.y, -line.x) of every edge point into the rectangle.
        /// Example: edge (0,0)-&gt;(0,H) has normal (H,0), so points with x &gt; 0 score positive.
        /// </summary>
        private static Polygon PolyFromRect(Rect r)
        {
            Vector2 vUpperLeft = r.UpperLeft;
            Vector2 vLowerRight = r.LowerRight;
            return new Polygon(new Vector2[] { vUpperLeft, V2(vUpperLeft.x, vLowerRight.y),
                                               vLowerRight, V2(vLowerRight.x, vUpperLeft.y) },
                               4);
        }

        private static Vector2 V2(double x, double y)
        {
            return new Vector2(x, y);
        }

        // it is assumed that src dst crosses the given poly
        // On return vStart and vDest contain the clipped coordinates, if the function returns true
        private static bool IntersectLineWithPoly(Polygon poly, ref Vector2 vStart, ref Vector2 vDest)
        {
            // first point as property is expensive
            Vector2 vPolyLast = poly.Points[0];
            // Clips against one edge at a time and feeds the moved endpoints into the next edge,
            // so after the last edge both ends lie inside all of them. A segment with both ends on
            // or outside one edge, at least one of them strictly outside, is rejected at once.
            // Example: rectangle (0,0)-(10,10), segment (-5,5)->(5,5): the left edge moves the
            // start to (0,5).
            for (int i = 0; i != poly.NumPoints; i++)
            {
                // The modulo wraps the last edge back to the first point, closing the polygon.
                Vector2 vPoly = poly.Points[(i + 1) % poly.NumPoints];

                Vector2 vLine = vPoly - vPolyLast;
                Vector2 vN = V2(vLine.y, -vLine.x);
                // The edge line is vN·p = dC; GetSideOfLine returns the sign of vN·p - dC.
                double dC = vN.ScalProd(vPolyLast);
                
                // where is the start and endpoint of our line?
                int iSideStart = GetSideOfLine(vN, dC, vStart);
                int iSideEnd = GetSideOfLine(vN, dC, vDest);

                if (iSideStart < 0 || iSideEnd < 0) // at least one point is out
                {
                    if (iSideStart <= 0 && iSideEnd <= 0) // no point is in
                    {
                        return false;
                    }
                    else
                    {
                        if (iSideStart < 0 && iSideEnd > 0) // start is out, end is in
                        {
                            vStart = IntersectLines(vN, dC, vStart, vDest);
                        }
                        else if (iSideEnd < 0 && iSideStart > 0) // start is in, end is out
                        {
                            vDest = IntersectLines(vN, dC, vStart, vDest);
                        }
                    }
                }

                vPolyLast = vPoly;
            }
            return true;
        }

        /// <summary>
        /// Cuts p1 by the half-plane of each p2 edge in turn, and each pass reads one buffer and
        /// writes the other. p2 must have its inside on the positive side of every edge, as in
        /// PolyFromRect's order. Fewer than three points after any pass means nothing is left, and
        /// null is returned. The result refers to the work buffer, whose length exceeds NumPoints.
        /// </summary>
        public static Polygon? IntersectPolys(Polygon p1, Polygon p2)
        {
            Vector2[][] aMPoints = new Vector2[2][];

            // A concave polygon gains a point for every tooth across an edge. Each source edge adds
            // at most two points, so before a pass the output buffer grows to twice the input count.
            aMPoints[0] = new Vector2[p1.NumPoints + p2.NumPoints];
            aMPoints[1] = new Vector2[p1.NumPoints + p2.NumPoints];
            int iNumInPts = p1.NumPoints;
            int iBufferIn = 0;

            for (int i = 0; i != iNumInPts; i++)
            {
                aMPoints[0][i] = p1.Points[i];
            }

            int iNumPoints2 = p2.NumPoints;
            IList<Vector2> vPoints2 = p2.Points;
            Vector2 vPSource2 = vPoints2[0];
            for (int i = 0; i != iNumPoints2; i++)
            {
                int iEndPointIndex2 = (i + 1) % iNumPoints2;
                Vector2 vDest2 = vPoints2[iEndPointIndex2];
                int iNumOutPts;
                if (aMPoints[1 - iBufferIn].Length < 2 * iNumInPts)
                {
                    aMPoints[1 - iBufferIn] = new Vector2[2 * iNumInPts];
                }

                IntersectWithHalfPlane(vPSource2, vDest2, aMPoints[iBufferIn], iNumInPts, aMPoints[1 - iBufferIn], out iNumOutPts);
                if (iNumOutPts < 3)
                {
                    return null;
                }

                iNumInPts = iNumOutPts;
                // The output of this pass becomes the input of the next.
                iBufferIn = 1 - iBufferIn;
                vPSource2 = vDest2;
            }

            return new Polygon(aMPoints[iBufferIn], iNumInPts);
        }

        /// <summary>
        /// Walks each source edge: keeps its start point when it lies on or inside the line, and
        /// adds the crossing point when the two ends lie strictly on opposite sides. Points exactly
        /// on the line are kept but never create a crossing.
        /// </summary>
        private static void IntersectWithHalfPlane(Vector2 vSource, Vector2 vDest,
                                            Vector2[] polySrc, int iNumPointsSrc,
                                            Vector2[] polyDst, out int iNumPointsDst)
        {
            Debug.Assert(iNumPointsSrc >= 3 && iNumPointsSrc <= polySrc.Length);
            Debug.Assert(polyDst.Length >= iNumPointsSrc + 1);

            Vector2 vLine = vDest - vSource;
            // A zero-length clip edge has no normal, so the polygon passes through unchanged.
            if (vLine.Length() == 0.0)
            {
                Array.Copy(polySrc, polyDst, iNumPointsSrc);
                iNumPointsDst = iNumPointsSrc;
            }
            else
            {
                Vector2 vN = V2(vLine.y, -vLine.x);
                double dC = vN.ScalProd(vSource);
                iNumPointsDst = 0;

                Vector2 vPSource = polySrc[0];
                int iSideSource = GetSideOfLine(vN, dC, vPSource);

                for (int i = 0; i != iNumPointsSrc; i++)
                {
                    int iEndPointIndex = (i + 1) % iNumPointsSrc;
                    Vector2 vPDest = polySrc[iEndPointIndex];
                    int iSideDest = GetSideOfLine(vN, dC, vPDest);

                    if (iSideSource >= 0)
                    {
                        polyDst[iNumPointsDst++] = vPSource;
                    }

                    if (iSideSource * iSideDest < 0)
                    {
                        polyDst[iNumPointsDst++] = IntersectLines(vN, dC, vPSource, vPDest);
                    }

                    vPSource = vPDest;
                    iSideSource = iSideDest;
                }
            }
        }

        /// <summary>
        /// Solves vN·(v1 + λ(v2 - v1)) = dC for λ. Example: vN (1,0), dC 5, v1 (0,0), v2 (10,4)
        /// give λ 0.5 and the point (5,2). Clamping λ to [0,1] keeps the point on the segment
        /// despite rounding. Callers pass only ends on strictly opposite sides, so the divisor is
        /// not zero.
        /// </summary>
        private static Vector2 IntersectLines(Vector2 vN, double dC, Vector2 v1, Vector2 v2)
        {
            Vector2 vLine = v2 - v1;
            double dScalVec = vN.ScalProd(vLine);
            Debug.Assert(dScalVec != 0.0);

            double dLambda = (dC - vN.ScalProd(v1)) / dScalVec;
            return v1 + Math.Max(0.0, Math.Min(1.0, dLambda)) * vLine;
        }


        /// <summary>
        /// Returns -1, 0 or 1 by the sign of vN·v - dC. A result of 0 means exactly on the line,
        /// with no tolerance.
        /// </summary>
        private static int GetSideOfLine(Vector2 vN, double dC, Vector2 v)
        {
            double d = vN.ScalProd(v) - dC;
            if (d < 0.0)
            {
                return -1;
            }
            else if (d > 0.0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }


        private static Vector2 MinV(Vector2 v1, Vector2 v2)
        {
            return new Vector2(Math.Min(v1.x, v2.x), Math.Min(v1.y, v2.y));
        }

        private static Vector2 MaxV(Vector2 v1, Vector2 v2)
        {
            return new Vector2(Math.Max(v1.x, v2.x), Math.Max(v1.y, v2.y));
        }
    }






    /// <summary>
    /// Keeps the given list itself, so later writes to it show through. The count can be smaller
    /// than the list when the list is a clipper work buffer.
    /// </summary>
    public struct Polygon
    {
        int m_iNumPoints;
        IList<Vector2> m_points;

        public Polygon(IList<Vector2> points, int iNumPoints)
        {
            if (points == null)
            {
                throw new ArgumentNullException();
            }
            else if (points.Count < 3)
            {
                throw new ArgumentException("points");
            }
            else if (iNumPoints < 3 || iNumPoints > points.Count)
            {
                throw new ArgumentException("iNumPoints");
            }

            m_iNumPoints = iNumPoints;
            m_points = points;
        }

        public int NumPoints
        {
            get
            {
                return m_iNumPoints;
            }
        }

        public IList<Vector2> Points
        {
            get
            {
                return m_points;
            }
        }
    }
}
