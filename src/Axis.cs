using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A thing you draw a scale on.
    /// </summary>
    public class PlotAxisConfig
    {
        /// <summary>
        /// Kind of axis: horizontal or vertical. Will be used to find out the correct
        /// direction for drawing long things like the axis and grids
        /// </summary>
        public enum EType
        {
            /// <summary>
            /// In device coordinates this one is parallel to X.
            /// </summary>
            Horz,

            /// <summary>
            /// In device coordinates this one is parallel to Y.
            /// </summary>
            Vert
        }

        /// <summary>
        /// Horizontal or vertical.
        /// </summary>
        public EType etType;

        /// <summary>
        /// The major scale.
        /// </summary>
        public AxisScaleConfig sclMajor;

        /// <summary>
        /// The minor scale.
        /// </summary>
        public AxisScaleConfig sclMinor;

        /// <summary>
        /// While this value is copied into <see cref="AxisScaleConfig.dTickMarkLength"/>
        /// of <see cref="sclMajor"/>, the length distances of the minor ticks is computed
        /// from <see cref="eTickMarkGrowFactors"/> and <see cref="eTickMarkShrinkDivisors"/>.
        /// </summary>
        public double dTickMarkBaseDistance;

        /// <summary>
        /// Sequence of integer factors for computing consecutive tick mark distances.
        /// </summary>
        /// <remarks>
        /// Defaults to <c>5, 2, 5, 2...</c>.
        /// </remarks>
        public IEnumerable<uint> eTickMarkGrowFactors;

        /// <summary>
        /// Sequence of integer factors for computing consecutive tick mark distances.
        /// </summary>
        /// <remarks>
        /// Defaults to <c>2, 5, 2, 5...</c>.
        /// </remarks>
        public IEnumerable<uint> eTickMarkShrinkDivisors;

        /// <summary>
        /// Initialized to <c>0</c>. If this value is not <c>0</c>, drawing the axes code
        /// skips all computations but draws the tick marks at the indicated distance.
        /// </summary>
        public double dTickMarkFixedDistance;

        /// <summary>
        /// Initialized to <c>0</c>.
        /// </summary>
        public int iTickMarkFixedSubdivisions;

        /// <summary>
        /// Default is <c>false</c>. Switches labels on the major tick marks.
        /// </summary>
        public bool bLabelMajorTickMarks;

        /// <summary>
        /// Converts values to labels.
        /// </summary>
        public TValueToStr tValueToStr;

        /// <summary>
        /// Which font to use for drawing the scale ticks labels.
        /// </summary>
        public FontConfig fntLabel;

        /// <summary>
        /// The color of the scale ticks labels.
        /// </summary>
        public Color colLabel;

        /// <summary>
        /// A textual label you can put above the axis.
        /// </summary>
        public string stDescription;
        
        /// <summary>
        /// Flag for the <see cref="stDescription"/>.
        /// </summary>
        public bool bDrawDescription;

        /// <summary>
        /// Tag for users.
        /// </summary>
        public object tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PlotAxisConfig(EType type)
        {
            etType = type;
            sclMajor = null;
            sclMinor = null;
            dTickMarkBaseDistance = 1;
            eTickMarkGrowFactors = Util.CyclicEnum(5u, 2u);
            eTickMarkShrinkDivisors = Util.CyclicEnum(2u, 5u);
            bLabelMajorTickMarks = false;
            tValueToStr = null;
            fntLabel = null;
            colLabel = Color.Black;
            stDescription = "";
            bDrawDescription = false;
            tag = null;
        }
    }

    /// <summary>
    /// Describes an axis scale.
    /// </summary>
    public class AxisScaleConfig
    {
        /// <summary>
        /// Pen for drawing this scale.
        /// </summary>
        public PenConfig pen;

        /// <summary>
        /// 0.0 is a valid input.
        /// </summary>
        public double dTickMarkLength;
        
        /// <summary>
        /// Default: <c>false</c>.
        /// </summary>
        public bool bGrid;

        /// <summary>
        /// Pen to draw grid lines if they are on.
        /// </summary>
        public PenConfig penGrid;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisScaleConfig()
        {
            pen = null;
            dTickMarkLength = 0.0;
            bGrid = false;
            penGrid = null;
        }
    }
}
