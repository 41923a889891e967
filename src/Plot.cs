using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// Describes the appearance of a single plot: line type, point type, pens, etc.
    /// </summary>
    public class PlotConfig
    {
        /// <summary>
        /// Style of lines connecting the data points.
        /// </summary>
        public enum ELineType
        {
            /// <summary>
            /// No lines connecting data points.
            /// </summary>
            None,

            /// <summary>
            /// Interpolate straight lines between data points.
            /// </summary>
            Line,

            /// <summary>
            /// Display data as step function.
            /// </summary>
            Step,
        }

        /// <summary>
        /// Shape of the marker drawn at data points.
        /// </summary>
        public enum EPointType
        {
            /// <summary>
            /// No symbol at data points.
            /// </summary>
            None,

            /// <summary>
            /// A small dot.
            /// </summary>
            Dot,

            /// <summary>
            /// Small cross.
            /// </summary>
            Cross,
        }

        /// <summary>
        /// The data to plot. The <see cref="PlotConfig"/> class itself does not modify
        /// this <see cref="IPlotData"/>, but the <see cref="Plot"/> class does, because
        /// it displays this <see cref="IPlotData"/> in a scale-, offset- and time-dependant
        /// part of a diagram.
        /// </summary>
        public IPlotData pd;

        /// <summary>
        /// How the lines of this plot are painted.
        /// </summary>
        public PenConfig pen;

        /// <summary>
        /// How data points are connected.
        /// </summary>
        public ELineType lineType;

        /// <summary>
        /// Marker shape at data points.
        /// </summary>
        public EPointType pointType;

        /// <summary>
        /// Upper warning limit.
        /// </summary>
        public WarningLimit wlUpper;

        /// <summary>
        /// Lower warning limit.
        /// </summary>
        public WarningLimit wlLower;

        /// <summary>
        /// Tag field for users of this class.
        /// </summary>
        public object tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PlotConfig(
            IPlotData pd_, PenConfig pen_, ELineType lt, EPointType pt,
            WarningLimit ul, WarningLimit ll, object tag_)
        {
            pd = pd_;
            pen = pen_;
            lineType = lt;
            pointType = pt;
            wlUpper = ul;
            wlLower = ll;
            tag = tag_;
        }
    }

    /// <summary>
    /// Warning limits with configurable color.
    /// </summary>
    public class WarningLimit
    {
        /// <summary>
        /// Switches limit on or off.
        /// </summary>
        public bool bEnabled;

        /// <summary>
        /// Warning value.
        /// </summary>
        public double dValue;

        /// <summary>
        /// Color of measure values which cross this warning limit.
        /// </summary>
        public Color color;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WarningLimit(bool bEn, double dVal, Color c)
        {
            bEnabled = bEn;
            dValue = dVal;
            color = c;
        }
    }

    /// <summary>
    /// Represents a diagram of one data set.
    /// </summary>
    public class Plot : IDisposable
    {
        /// <summary>
        /// The configuration with which this class was initialized.
        /// </summary>
        PlotConfig m_cfg;

        /// <summary>
        /// Polymorphic drawer of this plot.
        /// </summary>
        IPlotDrawer m_drw;

        /// <summary>
        /// Initializes the instance of this class.
        /// </summary>
        public Plot(PlotConfig pc, IDisplayDriver driver)
        {
            if (null == pc || null == pc.pd || null == pc.pen)
            {
                throw new ArgumentNullException("Plot");
            }

            m_cfg = pc;
            m_drw = CreateDrawer(m_cfg, driver);
        }

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            if (null != m_drw)
            {
                m_drw.Dispose();
                m_drw = null;
            }
        }

        /// <summary>
        /// This property gives you access to the configuration of this <see cref="Plot"/>.
        /// </summary>
        public PlotConfig Config
        {
            get { return m_cfg; }
        }

        /// <summary>
        /// Selects the appropriate drawer object from the given configuration.
        /// </summary>
        static IPlotDrawer CreateDrawer(PlotConfig pc, IDisplayDriver driver)
        {
            if (PlotConfig.ELineType.None == pc.lineType &&
                PlotConfig.EPointType.None == pc.pointType)
            {
                return new NoPlotDrawer();
            }

            ISamplePointDrawer spd = null;

            switch (pc.pointType)
            {
            case PlotConfig.EPointType.None:
                spd = new NoPointDrawer();
                break;

            case PlotConfig.EPointType.Dot:
            default:
                spd = new DotDrawer(pc, driver);
                break;

            case PlotConfig.EPointType.Cross:
                spd = new CrossDrawer(pc, driver);
                break;
            }

            switch (pc.lineType)
            {
            case PlotConfig.ELineType.None:
                return new NoLinePlotDrawer(spd);

            case PlotConfig.ELineType.Line:
                if (LimitsConfigured(pc))
                {
                    return new LinePlotDrawerLimits(spd, driver);
                }
                else
                {
                    return new LinePlotDrawerSimple(spd, driver);
                }

            case PlotConfig.ELineType.Step:
                if (LimitsConfigured(pc))
                {
                    return new StepPlotDrawerLimits(spd, driver);
                }
                else
                {
                    return new StepPlotDrawerSimple(spd, driver);
                }
                
            default:
                Debug.Fail("Internal error");
                return null;
            }
        }

        static bool LimitsConfigured(PlotConfig pc)
        {
            if (pc.wlLower.bEnabled && pc.wlUpper.bEnabled)
            {
                return pc.wlLower.dValue <= pc.wlUpper.dValue;
            }
            else
            {
                return pc.wlLower.bEnabled || pc.wlUpper.bEnabled;
            }
        }

        /// <summary>
        /// Draws this plot.
        /// </summary>
        public void Draw(IDrawContext ctx, CSTransform2D tAxes)
        {
            m_drw.Draw(ctx, tAxes, m_cfg);
        }

        /// <summary>
        /// Sets the x range of the plot for drawing.
        /// </summary>
        public void SetXRange(Interval iXRange)
        {
            m_cfg.pd.SetXRange(iXRange);
        }

        /// <summary>
        /// Computes the mimimum and the maximum y value of this plot in its current x
        /// range.
        /// </summary>
        /// <returns>
        /// The minimum belongs to coordinate X, the maximum to the coordinate Y. If there
        /// is no data, it returns <see cref="Interval.Identity"/>.
        /// </returns>
        public Interval ComputeMinMaxY()
        {
            return m_cfg.pd.ComputeMinMaxY();
        }

        /// <summary>
        /// Gets a text representation of the last available error.
        /// </summary>
        /// <returns>Empty, or at least not a <c>null</c> string.</returns>
        public string GetErrorText()
        {
            return m_cfg.pd.GetErrorText();
        }

        /// <summary>
        /// Select the color for a sample point depending on its part of the given <see
        /// cref="PlotConfig">configuration</see> and the y value.
        /// </summary>
        internal static Color GetCol(double dY, PlotConfig cfg)
        {
            return GetCol(GetRegion(dY, cfg), cfg);
        }
        
        /// <summary>
        /// Select the color for a sample point depending on its part of the given <see
        /// cref="PlotConfig">configuration</see> and the <see cref="EWarningRegion">region
        /// constant</see>.
        /// </summary>
        internal static Color GetCol(EWarningRegion wr, PlotConfig cfg)
        {
            switch (wr)
            {
            case EWarningRegion.Above:
                return cfg.wlUpper.color;

            case EWarningRegion.Below:
                return cfg.wlLower.color;
        
            default:
                return cfg.pen.Color;
            }
        }

        /// <summary>
        /// Get the part of line y=dY with respect to warning levels configured in plot
        /// configuration.
        /// </summary>
        internal static EWarningRegion GetRegion(double dY, PlotConfig cfg)
        {
            if (cfg.wlUpper.bEnabled && dY >= cfg.wlUpper.dValue)
            {
                return EWarningRegion.Above;
            }
            else if (cfg.wlLower.bEnabled && dY <= cfg.wlLower.dValue)
            {
                return EWarningRegion.Below;
            }
            else
            {
                return EWarningRegion.InRange;
            }
        }
    }

    /// <summary>
    /// A visitor on type <see cref="PlotConfig.EPointType"/>.
    /// </summary>
    /// <remarks>
    /// Could be a member of class <see cref="Plot"/>, if Plot was a partial class.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal class NoPointDrawer : ISamplePointDrawer
    {
        #region ISamplePointDrawer Members

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Draw a symbol at the given location.
        /// </summary>
        public void DrawSamplePoint(IDrawContext ctx, Vector2 vCurSheet, Color col)
        {
        }

        #endregion
    }
}
