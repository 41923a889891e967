/*
 * Draws a plot as steps between sample points, coloured by warning region. From each drawn point,
 * a horizontal line runs at that point's y to the next point's x, then a vertical line runs to the
 * next point. The horizontal part always keeps the previous colour, and only the vertical part is
 * split where it crosses warning limits. Those crossing points lie at the new point's x and the
 * limits' y values, so no interpolation is needed. Point thinning by PLOT_CONST.MIN_DIST and the
 * way the colour carries from one pass to the next follow the same pattern as the line drawer with
 * limits.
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
    internal class StepPlotDrawerLimits : PlotDrawerBase, IPlotDrawer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="Exception">CreatePen.</exception>
        public StepPlotDrawerLimits(ISamplePointDrawer spd, IDisplayDriver driver)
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
        /// <para>We visualize warning levels by using different colors.</para>
        /// </remarks>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
        {
            int i, iCount = cfg.pd.Count;
            
            if (0 == iCount)
            {
                return;
            }
            
            m_pen.ApplyConfig(cfg.pen);

            Vector2 vLast = cfg.pd.Get(0);
            Vector2 vLastSheet = tAxes.ApplyToPoint(vLast);
            EWarningRegion wrLast = Plot.GetRegion(vLast.y, cfg);
            IPlotData pd = cfg.pd;

            // The pen colour matches wrLast's region at the start of every pass, just as in the
            // line drawer.
            m_pen.Color = Plot.GetCol(wrLast, cfg);
            m_spd.DrawSamplePoint(ctx, vLastSheet, m_pen.Color);

            for (i = 1; i != iCount; ++i)
            {
                Vector2 vCur = pd.Get(i);
                Vector2 vCurSheet = tAxes.ApplyToPoint(vCur);
                    
                // A negated less-than lets a NaN distance through. The final point is always
                // drawn, so the steps reach the last sample.
                if (!((vCurSheet - vLastSheet).Length() < PLOT_CONST.MIN_DIST) || i + 1 >= iCount)
                {
                    EWarningRegion wrCur = Plot.GetRegion(vCur.y, cfg);
                    // The step's corner has the new x and the old sheet y. The horizontal line to
                    // it stays in the old region's colour, since its y has not changed.
                    Vector2 v2Sheet = new Vector2(vCurSheet.x, vLastSheet.y);
                    ctx.DrawLine(m_pen, vLastSheet, v2Sheet);

                    if (wrLast == wrCur)
                    {
                        // Within one region, the vertical line needs no split.
                        ctx.DrawLine(m_pen, v2Sheet, vCurSheet);
                    }
                    else
                    {
                        Vector2 vDest = default(Vector2);

                        if (wrLast == EWarningRegion.Above)
                        {
                            // The limit point is built in data coordinates at the new x and then
                            // mapped, so it lies on the vertical line from v2Sheet to vCurSheet.
                            Vector2 vUpper = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlUpper.dValue));
                            ctx.DrawLine(m_pen, v2Sheet, vUpper);
                            vDest = vUpper;

                            if (wrCur == EWarningRegion.Below)
                            {
                                // From Above to Below, the vertical line passes both limits, and
                                // the piece between them takes the in-range colour.
                                Vector2 vLower = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlLower.dValue));
                                m_pen.Color = Plot.GetCol(EWarningRegion.InRange, cfg);
                                ctx.DrawLine(m_pen, vUpper, vLower);
                                vDest = vLower;
                            }
                        }
                        else if (wrLast == EWarningRegion.InRange)
                        {
                            if (wrCur == EWarningRegion.Above)
                            {
                                Vector2 vUpper = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlUpper.dValue));
                                ctx.DrawLine(m_pen, v2Sheet, vUpper);
                                vDest = vUpper;
                            }
                            else if (wrCur == EWarningRegion.Below)
                            {
                                Vector2 vLower = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlLower.dValue));
                                ctx.DrawLine(m_pen, v2Sheet, vLower);
                                vDest = vLower;
                            }
                        }
                        else if (wrLast == EWarningRegion.Below)
                        {
                            // Leaving Below crosses the lower limit first, still in the old
                            // colour.
                            Vector2 vLower = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlLower.dValue));
                            ctx.DrawLine(m_pen, v2Sheet, vLower);
                            vDest = vLower;

                            if (wrCur == EWarningRegion.Above)
                            {
                                Vector2 vUpper = tAxes.ApplyToPoint(new Vector2(vCur.x, cfg.wlUpper.dValue));
                                m_pen.Color = Plot.GetCol(EWarningRegion.InRange, cfg);
                                ctx.DrawLine(m_pen, vLower, vUpper);
                                vDest = vUpper;
                            }
                        }

                        // The last piece, from the final crossing to the point, takes the new
                        // region's colour, which stays on the pen for the next pass.
                        m_pen.Color = Plot.GetCol(wrCur, cfg);
                        ctx.DrawLine(m_pen, vDest, vCurSheet);
                    }

                    // The sample point is drawn in its own region's colour.
                    m_spd.DrawSamplePoint(ctx, vCurSheet, m_pen.Color);
                    vLast = vCur;
                    vLastSheet = vCurSheet;
                    wrLast = wrCur;
                }
            }
        }
        #endregion
    }
}
