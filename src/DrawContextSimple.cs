/*
 * Renders one drawing pass into the shared FrameBuffer. Lines, rectangles and polygons have their
 * coordinates clamped and clipped to the current clip rectangle, which always lies inside the
 * buffer, and are then written straight into the pixel array, so every index stays within it. Text
 * is not rasterised: DrawText queues a GDI+ call that Dispose runs after copying the buffer out,
 * so text lands above all pixel drawing whatever the call order. Nothing reaches the screen until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PELTELOR.ElreVia.FPlot
{
    internal class DrawContextSimple : IDrawContext
    {
        FrameBuffer m_frameBuffer;
        Graphics m_graphics;
        /// <summary>
        /// Cached from m_frameBuffer; this context and the FrameBuffer share the same array.
        /// </summary>
        uint[] m_pixelData;
        int m_iWidth;
        /// <summary>
        /// Holds inclusive pixel bounds; SetClipRect keeps it within MaxClipRect.
        /// </summary>
        Rect m_rClip;
        
        /// <summary>
        /// Deferred text draws, which Dispose runs in order.
        /// </summary>
        List<Proc> m_postProc;
        /// <summary>
        /// A single brush reused by all deferred text and recoloured before each draw.
        /// </summary>
        private SolidBrush m_brush;

        /// <summary>
        /// A dashed pixel is drawn when its coordinate modulo MOD is below THRESH, so a dash draws
        /// 3 of every 4 pixels and a dot draws every second pixel. The pattern follows the absolute
        /// x or y, not the distance along the line. Example: a dash over x 0..7 draws 0, 1, 2, 4,
        /// 5, 6.
        /// </summary>
        private const int MOD_DASH = 4;
        private const int THRESH_DASH = 3;
        private const int MOD_DOT = 2;
        private const int THRESH_DOT = 1;

        public DrawContextSimple(FrameBuffer frameBuffer, Graphics g)
        {
            m_frameBuffer = frameBuffer;
            m_graphics = g;

            m_pixelData = m_frameBuffer.m_pixelData;
            m_iWidth = m_frameBuffer.Width;
            
            m_rClip = MaxClipRect;

            m_postProc = new List<Proc>();
            m_brush = new SolidBrush(System.Drawing.Color.Black);
        }

        private Rect MaxClipRect
        {
            get
            {
                // The corners are inclusive last pixels: a 100x50 buffer gives (0,0) and (99,49).
                return new Rect(new Vector2(0, 0), new Vector2(m_iWidth - 1, m_frameBuffer.Height - 1));
            }
        }

        public void Dispose()
        {
            // The order matters: the buffer is copied out first so queued text draws over the
            // pixels, and m_brush is disposed only after the queued actions that use it.
            m_frameBuffer.EndDrawing(m_graphics);
            foreach (Proc p in m_postProc)
            {   
                p();
            }
            m_postProc.Clear();
            
            m_brush.Dispose();
        }

        /// <summary>
        /// Fills the whole buffer and ignores the clip rectangle.
        /// </summary>
        public void Clear(Color col)
        {
            uint pixel = (uint)col.ToArgb();
            uint[] pixelData = m_pixelData;
            for (int iLength = pixelData.Length, i = 0; i != iLength; i++)
            {
                pixelData[i] = pixel;
            }
        }

        public void DrawLine(IPen pen, Vector2 src, Vector2 dst)
        {
            // clamp src and dst coordinates. 
            Vector2 vSrc = ClampVec(src);
            // Clamping bounds huge or infinite values before the clipper's arithmetic.
            Vector2 vDst = ClampVec(dst);

            // now, clip the line to the clip rect
            if (Clipping.ClipLineWithRect(m_rClip, ref vSrc, ref vDst))
            {
                // DrawLineI indexes without checks, so it must only get ends that clipping has
                // placed inside the buffer.
                DrawLineI(pen, vSrc, vDst);
            }
        }

        /// <summary>
        /// Truncates the ends to int, picks the major axis and swaps the ends so the loop runs
        /// forward. Horizontal and vertical lines go to the run routines, which cover |dx| or |dy|
        /// pixels from the smaller end and leave out the far end pixel. Slanted lines include both
        /// ends. A zero-length line sets one pixel.
        /// </summary>
        private void DrawLineI(IPen pen, Vector2 vS, Vector2 vD)
        {
            int x1 = (int)vS.x;
            int x2 = (int)vD.x;
            int y1 = (int)vS.y;
            int y2 = (int)vD.y;
            int dx = x2 - x1;
            int dy = y2 - y1;

            if (dx == 0 && dy == 0)
            {
                m_pixelData[x1 + y1 * m_iWidth] = (uint)pen.Color.ToArgb();
                return;
            }

            // When |dx| equals |dy|, the line is drawn x-major.
            if (Math.Abs(dx) >= Math.Abs(dy))
            {
                // there is one or the pixel per x increment
                if (x1 > x2)
                {
                    Swap(ref x1, ref x2);
                    Swap(ref y1, ref y2);
                }
                // dx and dy still hold the signed deltas from before the swap, so only their zero
                // test and their absolute value are used.
                if (dy == 0) // also dx != 0
                {
                    if (pen.Dashing == EDashing.Solid)
                    {
                        DrawHLine(pen, x1, y1, Math.Abs(dx));
                    }
                    else
                    {
                        DrawHLineDashed(pen, x1, y1, Math.Abs(dx));
                    }
                }
                else
                {
                    DrawLineXMajor(pen, x1, y1, x2, y2);
                }

            }
            else
            {
                if (y1 > y2)
                {
                    Swap(ref x1, ref x2);
                    Swap(ref y1, ref y2);
                }
                if (dx == 0) // also dy != 0
                {
                    if (pen.Dashing == EDashing.Solid)
                    {
                        DrawVLine(pen, x1, y1, Math.Abs(dy));
                    }
                    else
                    {
                        DrawVLineDashed(pen, x1, y1, Math.Abs(dy));
                    }
                }
                else
                {
                    DrawLineYMajor(pen, x1, y1, x2, y2);
                }
            }
        }

        /// <summary>
        /// Moves down one row per pixel by adding the width to the index.
        /// </summary>
        private void DrawVLine(IPen pen, int iX1, int iY1, int iDy)
        {
            Debug.Assert(iDy > 0);
            uint pixel = (uint)pen.Color.ToArgb();
            uint[] pixelData = m_pixelData;
            int iWidth = m_iWidth;
            int iInd = iX1 + iY1 * iWidth;
            
            for (int y = iDy; y != 0; y--)
            {
                pixelData[iInd] = pixel;
                iInd += iWidth;
            }
        }

        private void DrawVLineDashed(IPen pen, int iX1, int iY1, int iDy)
        {
            Debug.Assert(iDy > 0);
            int modulo;
            int threshold;
            if (pen.Dashing == EDashing.Dash)
            {
                modulo = MOD_DASH;
                threshold = THRESH_DASH;
            }
            else if (pen.Dashing == EDashing.Dot)
            {
                modulo = MOD_DOT;
                threshold = THRESH_DOT;
            }
            else
            {
                // Any other style draws every pixel, because y % 1 is always 0.
                modulo = 1;
                threshold = 1;
            }

            uint pixel = (uint)pen.Color.ToArgb();
            uint[] pixelData = m_pixelData;
            int iWidth = m_iWidth;
            int iY2 = iY1 + iDy;
            int iInd = iX1 + iY1 * iWidth;
            
            for (int y = iY1; y != iY2; y++)
            {
                if (y % modulo < threshold)
                {
                    pixelData[iInd] = pixel;
                }
                
                iInd += iWidth;
            }
        }


        private void DrawHLine(IPen pen, int iX1, int iY1, int iDx)
        {
            Debug.Assert(iDx > 0);

            uint pixel = (uint)pen.Color.ToArgb();
            uint[] pixelData = m_pixelData;
            int iInd = iX1 + iY1 * m_iWidth;
            
            for (int x = iDx; x != 0; x--)
            {
                pixelData[iInd] = pixel;
                iInd++;
            }
        }

        private void DrawHLineDashed(IPen pen, int iX1, int iY1, int iDx)
        {
            Debug.Assert(iDx > 0);
            int modulo;
            int threshold;
            if (pen.Dashing == EDashing.Dash)
            {
                modulo = MOD_DASH;
                threshold = THRESH_DASH;
            }
            else if (pen.Dashing == EDashing.Dot)
            {
                modulo = MOD_DOT;
                threshold = THRESH_DOT;
            }
            else
            {
                modulo = 1;
                threshold = 1;
            }

            uint pixel = (uint)pen.Color.ToArgb();
            uint[] pixelData = m_pixelData;
            int iX2 = iX1 + iDx;
            int iInd = iX1 + iY1 * m_iWidth;
            for (int x = iX1; x != iX2; x++)
            {
                if (x % modulo < threshold)
                {
                    pixelData[iInd] = pixel;
                }
                iInd++;
            }
        }

        /// <summary>
        /// Steps x one pixel at a time, accumulates the slope in y and truncates it. Example:
        /// (0,0)-&gt;(4,2) has slope 0.5; y sums to 0.5, 1, 1.5 and 2, giving rows 0, 1, 1 and 2.
        /// </summary>
        private void DrawLineXMajor(IPen pen, int iX1, int iY1, int iX2, int iY2)
        {
            Debug.Assert(iX1 < iX2);
            uint pixel = (uint)pen.Color.ToArgb();
            double dm = (double)(iY2 - iY1) / (iX2 - iX1);
            
            Debug.Assert(-1.0 <= dm && dm <= 1.0);
            uint[] pixelData = m_pixelData;
            int iWidth = m_iWidth;
            pixelData[iX1 + iY1 * iWidth] = pixel;

            double dYFilt = iY1;

            for (int x = iX1 + 1; x <= iX2; x++)
            {
                dYFilt += dm;
                int iY = (int)dYFilt;
                pixelData[x + iY * iWidth] = pixel;
            }       
        }

        /// <summary>
        /// The same walk with the axes swapped: x accumulates the inverse slope per row, and yy
        /// holds the index of the row's start.
        /// </summary>
        private void DrawLineYMajor(IPen pen, int iX1, int iY1, int iX2, int iY2)
        {
            Debug.Assert(iY1 < iY2);
            uint pixel = (uint)pen.Color.ToArgb();
            double dm = (double)(iX2 - iX1) / (iY2 - iY1);
            Debug.Assert(-1.0 <= dm && dm <= 1.0);

            uint[] pixelData = m_pixelData;
            int iWidth = m_iWidth;
            int yy = iY1 * iWidth;
            pixelData[iX1 + yy] = pixel;
            yy += iWidth;
            double dXFilt = iX1;

            for (int y = iY1 + 1; y <= iY2; y++)
            {
                dXFilt += dm;
                int iX = (int)dXFilt;
                pixelData[iX + yy] = pixel;
                yy += iWidth;
            }
        }

        private static void Swap<T>(ref T t1, ref T t2)
        {
            T tmp = t1;
            t1 = t2;
            t2 = tmp;
        }

        /// <summary>
        /// Only FontWinForms fonts work, since measuring goes through Graphics. The size is
        /// measured at once, unlike DrawText, which is deferred.
        /// </summary>
        public Vector2 GetTextSize(string stText, IFont font)
        {
            FontWinForms f = font as FontWinForms;
            if (f == null)
            {
                throw new ArgumentException("Invalid font");
            }
            SizeF size = m_graphics.MeasureString(stText, f.GetFontInternal());

            return new Vector2(size.Width, size.Height);
        }

        public void DrawText(string stText, Vector2 p, IFont font, IBrush brush)
        {
            FontWinForms f = font as FontWinForms;
            if (f == null)
            {
                throw new ArgumentException("Invalid font");
            }
            Font fInternal = f.GetFontInternal();

            // The brush colour is read when Dispose runs this action, not now, so changing the
            // brush before then changes the text. The font must stay undisposed until the context
            // is disposed. m_rClip is not applied to text.
            m_postProc.Add(delegate
            {
                m_brush.Color = brush.Color;
                m_graphics.DrawString(stText, fInternal, m_brush, DrawContextWinForms.CvtP(p));
            });
        }

        public void FillRect(IBrush brush, Rect r)
        {
            // clamp r
            Rect cr = ClampRect(r);
            
            Rect? vClipped = Clipping.ClipRectWithRect(m_rClip, cr);
            if (vClipped.HasValue)
            {
                FillRectI(brush.Color, vClipped.Value);
            }
        }

        /// <summary>
        /// Convert.ToUInt32 rounds the corners to whole pixels, half to even. The last row and
        /// column are left out, so corners (2,3) and (5,5) fill rows 3 to 4 and columns 2 to 4. A
        /// zero-width or zero-height rectangle fills nothing.
        /// </summary>
        private void FillRectI(Color col, Rect r)
        {
            Vector2 vUpperLeft = r.UpperLeft;
            Vector2 vLowerRight = r.LowerRight;

            uint dxBegin = Convert.ToUInt32(vUpperLeft.x);
            uint dxEnd = Convert.ToUInt32(vLowerRight.x);
            uint dyBegin = Convert.ToUInt32(vUpperLeft.y);
            uint dyEnd = Convert.ToUInt32(vLowerRight.y);
            Debug.Assert(dxBegin <= dxEnd);
            Debug.Assert(dyBegin <= dyEnd);
            uint pixel = (uint)col.ToArgb();
            uint l = dxEnd - dxBegin;
            uint[] pixelData = m_pixelData;
            uint iWidth = (uint)m_iWidth;
            uint iPos = dyBegin * iWidth + dxBegin;
            
            for (uint y = dyBegin; y < dyEnd; y++)
            {
                uint localIpos = iPos;

                for (uint x = l; x > 0; x--)
                {
                    pixelData[localIpos] = pixel;
                    localIpos++;
                }

                iPos += iWidth;
            }
        }

        public void FillPoly(IBrush brush, IList<Vector2> points)
        {
            // Fewer than three points make the Polygon constructor throw ArgumentException.
            Polygon points2 = ClampPoly(points);
            Polygon? vClipped = Clipping.ClipPolyWithRect(m_rClip, points2);

            if (vClipped.HasValue)
            {
                uint pixel = (uint)brush.Color.ToArgb();
                uint[] pixelData = m_pixelData;
                int iWidth = m_iWidth;
                int[] xStart = m_frameBuffer.m_XStart;
                int[] xEnd = m_frameBuffer.m_XEnd;

                double dYStart;
                double dYEnd;
                RasterPoly(vClipped.Value, xStart, xEnd, out dYStart, out dYEnd);
                int yStart = Convert.ToInt32(dYStart);
                int yEnd = Convert.ToInt32(dYEnd);

                // Only rows strictly between the top and the bottom, and columns strictly between
                // the two edges, are filled, so the outline pixels stay untouched. Rows fill only
                // when walking the points forward from the top point runs down the left side, as
                // in PolyFromRect's order. With the other order xs is not below xe, and the inner
                // loop writes nothing.
                int iIndex = (yStart + 1) * iWidth;
                
                for (int y = yStart + 1; y < yEnd; y++)
                {
                    int xs = xStart[y] + 1;
                    int xe = xEnd[y];
                    int idx = iIndex + xs;
                    for (int x = xs; x < xe; x++)
                    {
                        pixelData[idx] = pixel;
                        idx++;
                    }

                    iIndex += iWidth;
                }
            }
        }

        /// <summary>
        /// Finds the first point with the smallest y and the first with the largest y. It then
        /// walks forward from top to bottom, writing one x per row into xStart, and forward from
        /// the bottom back to the top, writing into xEnd. Wrapping uses NumPoints, not
        /// Points.Count, since a clipped polygon can sit in a longer buffer. Where two edges share
        /// a row, the later edge overwrites it.
        /// </summary>
        private static void RasterPoly(Polygon poly, int[] xStart, int[] xEnd, out double dYMin, out double dYMax)
        {
            IList<Vector2> points = poly.Points;

            Vector2 vMin = points[0];
            Vector2 vMax = vMin;
            int iMinPointIndex = 0;
            int iMaxPointIndex = 0;
            int iNumPoints = poly.NumPoints;
            
            for (int i = 1; i != iNumPoints; i++)
            {
                Vector2 vPoint = points[i];
                if (vPoint.y < vMin.y)
                {
                    vMin = vPoint;
                    iMinPointIndex = i;
                }
                if (vPoint.y > vMax.y)
                {
                    vMax = vPoint;
                    iMaxPointIndex = i;
                }
            }

            dYMin = vMin.y;
            dYMax = vMax.y;

            int iI = iMinPointIndex;
            Vector2 vSPoint = vMin;
            while (iI != iMaxPointIndex)
            {
                int iINext = (iI + 1) % iNumPoints;
                Vector2 vDest = points[iINext];
                RasterLineI(vSPoint, vDest, xStart);
                iI = iINext;
                vSPoint = vDest;
            }

            Debug.Assert(iI == iMaxPointIndex);

            while (iI != iMinPointIndex)
            {
                int iINext = (iI + 1) % iNumPoints;
                Vector2 vDest = points[iINext];
                RasterLineIF(vSPoint, vDest, xEnd);
                iI = iINext;
                vSPoint = vDest;
            }
        }

        /// <summary>
        /// Rounds the ends and writes one x per row from y1 to y2 inclusive. A horizontal edge
        /// writes only x1 at its row.
        /// </summary>
        private static void RasterLineI(Vector2 vStart, Vector2 vDest, int[] xs)
        {
            int x1 = Convert.ToInt32(vStart.x);
            int x2 = Convert.ToInt32(vDest.x);
            int y1 = Convert.ToInt32(vStart.y);
            int y2 = Convert.ToInt32(vDest.y);
            int iDx = x2 - x1;
            int iDy = y2 - y1;

            if (iDy == 0)
            {
                xs[y1] = x1;
                return;
            }

            if (iDx == 0)
            {
                for (int iY = y1; iY <= y2; iY++)
                {
                    xs[iY] = x1;
                }
            }
            else
            {
                // iDir is taken before the swap, so it still gives the original direction of
                // travel in x.
                int iDir = x1 < x2 ? 1 : -1;

                if (y1 > y2)
                {
                    Swap(ref x1, ref x2);
                    Swap(ref y1, ref y2);
                }

                double dSlope = (double)(x2 - x1) / (y2 - y1);
                // Row iy gets x1 + (iy - y1)·slope - iDir·slope/2, rounded. Example: (0,0)->(4,2)
                // has slope 2 and iDir 1, so rows 0, 1 and 2 get 0, 1 and 3.
                double dX = x1 - iDir * dSlope / 2;
                xs[y1] = x1;
                for (int iy = y1 + 1; iy <= y2; iy++)
                {
                    dX = dX + dSlope;
                    xs[iy] = Convert.ToInt32(dX);
                }
            }
        }

        /// <summary>
        /// Works like RasterLineI but steps in 16.16 fixed point and floors with the shift instead
        /// of rounding. Example: (4,2)-&gt;(0,0) swaps to (0,0)-&gt;(4,2) with iDir -1 and slope
        /// 131072, so rows 1 and 2 get 3 and 5.
        /// </summary>
        private static void RasterLineIF(Vector2 vStart, Vector2 vDest, int[] xs)
        {
            int x1 = Convert.ToInt32(vStart.x);
            int x2 = Convert.ToInt32(vDest.x);
            int y1 = Convert.ToInt32(vStart.y);
            int y2 = Convert.ToInt32(vDest.y);
            int iDx = x2 - x1;
            int iDy = y2 - y1;

            if (iDy == 0)
            {
                xs[y1] = x1;
                return;
            }

            if (iDx == 0)
            {
                for (int iY = y1; iY <= y2; iY++)
                {
                    xs[iY] = x1;
                }
            }
            else
            {
                int iDir = x1 < x2 ? 1 : -1;

                if (y1 > y2)
                {
                    Swap(ref x1, ref x2);
                    Swap(ref y1, ref y2);
                }

                // (x2 - x1) << 16 fits an int only while |x2 - x1| < 32768. Clipped points lie
                // inside the buffer, so the buffer width bounds this.
                int iSlope = ((x2 - x1) << 16) / (y2 - y1);
                int iX = (x1 << 16) - iDir * iSlope / 2;
                xs[y1] = x1;
                for (int iy = y1 + 1; iy <= y2; iy++)
                {
                    iX = iX + iSlope;
                    xs[iy] = iX >> 16;
                }
            }
        }

        /// <summary>
        /// Draws the clipped outline, with a closing edge from the last point to the first. Edges
        /// that the clipper added along the clip rectangle are drawn too. The points are already
        /// clipped, so DrawLineI is called directly.
        /// </summary>
        public void DrawPoly(IPen pen, IList<Vector2> points)
        {
            Polygon points2 = ClampPoly(points);
            Polygon? vClipped = Clipping.ClipPolyWithRect(m_rClip, points2);
            if (vClipped.HasValue)
            {
                int iNumPoints = vClipped.Value.NumPoints;
                IList<Vector2> psClipped = vClipped.Value.Points;
                Vector2 vPSource = psClipped[iNumPoints - 1];

                for (int iI = 0; iI != iNumPoints; iI++)
                {
                    Vector2 vDest = psClipped[iI];
                    DrawLineI(pen, vPSource, vDest);
                    vPSource = vDest;
                }
            }
        }

        /// <summary>
        /// A rectangle that misses the buffer entirely resets clipping to the whole buffer rather
        /// than hiding everything.
        /// </summary>
        public void SetClipRect(Rect rClip)
        {
            Rect? vIntersects = Clipping.ClipRectWithRect(rClip, MaxClipRect);
            if (!vIntersects.HasValue)
            {
                m_rClip = MaxClipRect;
            }
            else
            {
                m_rClip = vIntersects.Value;
            }
        }

        public Rect GetClipRect()
        {
            return m_rClip;
        }

        /// <summary>
        /// Bounds each coordinate to ±10,000,000, infinities included.
        /// </summary>
        private static Vector2 ClampVec(Vector2 p)
        {
            double x = Math.Min(10000000, Math.Max(-10000000, p.x));
            double y = Math.Min(10000000, Math.Max(-10000000, p.y));
            return new Vector2(x, y);
        }

        private static Rect ClampRect(Rect r)
        {
            return new Rect(ClampVec(r.UpperLeft), ClampVec(r.Size));
        }

        private static Polygon ClampPoly(IList<Vector2> points)
        {
            // Copies the points into a new array, so the caller's list is never changed.
            Vector2[] rgVPoints = new Vector2[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                rgVPoints[i] = ClampVec(points[i]);
            }
            return new Polygon(rgVPoints, rgVPoints.Length);
        }
    }
}
