using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A one-dimensional interval of the real numbers.
    /// </summary>
    public struct Interval
    {
        double m_dMin;
        double m_dMax;

        /// <summary>
        /// Initializes a closed interval.
        /// </summary>
        /// <param name="dMin">The minimum.</param>
        /// <param name="dMax">The maximum.</param>
        /// <exception cref="ArgumentException">Finite bounds that are strictly descending.</exception>
        public Interval(double dMin, double dMax)
        {
            if (dMin > dMax && !double.IsInfinity(dMin) && !double.IsInfinity(dMax))
            {
                throw new ArgumentException("Invalid interval");
            }

            m_dMin = dMin;
            m_dMax = dMax;
        }

        /// <summary>
        /// Returns the minimum of this interval. If <see cref="IsIdentity"/>, it returns
        /// <see cref="Double.PositiveInfinity"/>.
        /// </summary>
        public double Min
        {
            get { return m_dMin; }
        }

        /// <summary>
        /// Returns the maximum of this interval. If <see cref="IsIdentity"/>, it returns
        /// <see cref="Double.NegativeInfinity"/>.
        /// </summary>
        public double Max
        {
            get { return m_dMax; }
        }

        /// <summary>
        /// Returns <see cref="Max"/> - <see cref="Min"/> or, if <see cref="IsIdentity"/>, 0.
        /// </summary>
        public double Length
        {
            get { return IsIdentity() ? 0.0 : m_dMax - m_dMin; }
        }

        /// <summary>
        /// This is true if the interval is
        /// <see cref="Double.PositiveInfinity"/> to <see cref="Double.NegativeInfinity"/>.
        /// </summary>
        public bool IsIdentity()
        {
            return Double.IsPositiveInfinity(m_dMin) && Double.IsNegativeInfinity(m_dMax);
        }

        /// <summary>
        /// Converts to a string representation.
        /// </summary>
        public override string ToString()
        {
            return IsIdentity()
                ? "Identity"
                : String.Format(NumberFormatInfo.InvariantInfo, "[{0:g}, {1:g}]", Min, Max);
        }

        /// <summary>
        /// Returns the identity.
        /// </summary>
        public static Interval Identity()
        {
            return new Interval(Double.PositiveInfinity, Double.NegativeInfinity);
        }

        /// <summary>
        /// Returns a new interval containing the union of <paramref name="i1"/> and
        /// <paramref name="i2"/>.
        /// </summary>
        public static Interval Union(Interval i1, Interval i2)
        {
            return new Interval(Math.Min(i1.Min, i2.Min), Math.Max(i1.Max, i2.Max));
        }

        /// <summary>
        /// Returns if the two given intervals intersect.
        /// </summary>
        public static bool Intersects(Interval i1, Interval i2)
        {
            return i2.Max >= i1.Min && i2.Min <= i1.Max;
        }
    }
}
