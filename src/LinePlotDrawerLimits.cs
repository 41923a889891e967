/*
 * Draws a plot as straight lines between its sample points and colours each part by its warning
 * region, splitting a segment where it crosses a warning limit. Draw walks the data once. It keeps
 * the last drawn point in both data and sheet coordinates, together with that point's region. A
 * point closer than PLOT_CONST.MIN_DIST on the sheet to the last drawn point is skipped, unless it
 * is the final one. CutHoriz finds where a segment meets a limit's y value in data coordinates,
 * and that point is then mapped to the sheet. The pen and the sample point drawer are inherited
 * fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A visitor interface on <see cref="PlotConfig.ELineType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class LinePlotDrawerLimits : PlotDrawerBase, IPlotDrawer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="Exception">CreatePen.</exception>
        public LinePlotDrawerLimits(ISamplePointDrawer spd, IDisplayDriver driver)
            : base(spd, driver)
        {
        }
        
        #region IPlotDrawer Members

        /// <summary>
        /// Draw this plot.
        /// </summary>
        /// <exception cref="Exception">
        /// From CreatePen and methods on drawing objects.
        /// </exception>
        /// <remarks>
        /// <para>We do not draw line parts that are too short.</para>
        /// <para>
        /// The lines can be thicker or thinner than intended, if the display resolution is
        /// different from 72 DPI.
        /// </para>
        /// <para>We visualize warning levels by using different colors.</para>
        /// </remarks>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
        {
            int i, iCount = cfg.pd.Count;
            
            // With no data nothing is drawn, and the pen is not configured either.
            if (0 == iCount)
            {
                return;
            }

            m_pen.ApplyConfig(cfg.pen);

            IPlotData pd = cfg.pd;
            // vLast stays in data coordinates because CutHoriz needs data y values; vLastSheet is
            // its mapped copy, used for drawing and distance checks.
            Vector2 vLast = pd.Get(0);
            Vector2 vLastSheet = tAxes.ApplyToPoint(vLast);
            EWarningRegion wrLast = Plot.GetRegion(vLast.y, cfg);

            // From here on, the pen colour at the top of each pass is the colour of wrLast. It is
            // left unchanged when the region stays the same, and it is reset to the new region's
            // colour after a crossing.
            m_pen.Color = Plot.GetCol(wrLast, cfg);
            m_spd.DrawSamplePoint(ctx, vLastSheet, m_pen.Color);

            for (i = 1; i != iCount; ++i)
            {
                Vector2 vCur = pd.Get(i);
                Vector2 vCurSheet = tAxes.ApplyToPoint(vCur);
                    
                // The test is written as a negated less-than, so a NaN distance also counts as far
                // enough to draw. Skipped points never become vLast, so the next segment starts at
                // the last drawn point and the skipped points' regions are not checked.
                if (!((vCurSheet - vLastSheet).Length() < PLOT_CONST.MIN_DIST) || i + 1 >= iCount)
                {
                    EWarningRegion wrCur = Plot.GetRegion(vCur.y, cfg);

                    if (wrLast == wrCur)
                    {
                        ctx.DrawLine(m_pen, vLastSheet, vCurSheet);
                    }
                    else
                    {
                        // vDest is where the final piece, drawn in the new region's colour,
                        // begins.
                        Vector2 vDest = default(Vector2);

                        if (EWarningRegion.Above == wrLast)
                        {
                            // Leaving Above always crosses the upper limit first, and the piece up
                            // to that limit keeps the old colour.
                            Vector2 vCut = CutHoriz(vLast, vCur, cfg.wlUpper.dValue);
                            Vector2 v = tAxes.ApplyToPoint(vCut);
                            ctx.DrawLine(m_pen, vLastSheet, v);
                            vDest = v;

                            if (wrCur == EWarningRegion.Below)
                            {
                                // From Above to Below, the second cut starts at the first cut
                                // point, so it lies on the same segment. The middle piece between
                                // the two limits is drawn in the in-range colour.
                                Vector2 vCut2 = CutHoriz(vCut, vCur, cfg.wlLower.dValue);
                                Vector2 v2 = tAxes.ApplyToPoint(vCut2);
                                m_pen.Color = Plot.GetCol(EWarningRegion.InRange, cfg);
                                ctx.DrawLine(m_pen, v, v2);
                                vDest = v2;
                            }
                        }
                        else if (wrLast == EWarningRegion.InRange)
                        {
                            if (wrCur == EWarningRegion.Above)
                            {
                                Vector2 vCut = CutHoriz(vLast, vCur, cfg.wlUpper.dValue);
                                Vector2 v = tAxes.ApplyToPoint(vCut);
                                ctx.DrawLine(m_pen, vLastSheet, v);
                                vDest = v;
                            }
                            else if (wrCur == EWarningRegion.Below)
                            {
                                // From in range, only the one limit in the direction of the new
                                // point is crossed, so there is one split and no in-range middle
                                // piece.
                                Vector2 vCut = CutHoriz(vLast, vCur, cfg.wlLower.dValue);
                                Vector2 v = tAxes.ApplyToPoint(vCut);
                                ctx.DrawLine(m_pen, vLastSheet, v);
                                vDest = v;
                            }
                        }
                        else if (wrLast == EWarningRegion.Below)
                        {
                            Vector2 vCut = CutHoriz(vLast, vCur, cfg.wlLower.dValue);
                            Vector2 v = tAxes.ApplyToPoint(vCut);
                            ctx.DrawLine(m_pen, vLastSheet, v);
                            vDest = v;

                            if (wrCur == EWarningRegion.Above)
                            {
                                Vector2 vCut2 = CutHoriz(vCut, vCur, cfg.wlUpper.dValue);
                                Vector2 v2 = tAxes.ApplyToPoint(vCut2);
                                m_pen.Color = Plot.GetCol(EWarningRegion.InRange, cfg);
                                ctx.DrawLine(m_pen, v, v2);
                                vDest = v2;
                            }
                        }

                        // The pen takes the new region's colour, which also colours the sample
                        // point and carries into the next pass.
                        m_pen.Color = Plot.GetCol(wrCur, cfg);
                        ctx.DrawLine(m_pen, vDest, vCurSheet);
                    }
                    
                    // The point is drawn in the pen's current colour, which is its own region's
                    // colour.
                    m_spd.DrawSamplePoint(ctx, vCurSheet, m_pen.Color);
                    // Only a drawn point replaces the last point, in both coordinate systems and
                    // region.
                    vLast = vCur;
                    vLastSheet = vCurSheet;
                    wrLast = wrCur;
                }
            }
        }

        /// <summary>
        /// Linear interpolation along the segment to height dY. For example, with vStart (0, 0),
        /// vDest (2, 2) and dY 0.7, dFact is 0.35 and the result is (0.7, 0.7). Callers pass only
        /// segments whose ends lie in different regions.
        /// </summary>
        static Vector2 CutHoriz(Vector2 vStart, Vector2 vDest, double dY)
        {
            Vector2 vDelta = vDest - vStart;
            double dFact = (dY - vStart.y) / vDelta.y;
            return vStart + dFact * vDelta;
        }

        #endregion
    }
}
