/*
 * Provides the double-precision geometry used by the plotting code. It covers a 2D vector, a 2×2
 * matrix stored row-major in a four-element array, and an axis-aligned rectangle given by its
 * upper-left corner and non-negative size. CSTransform2D combines a matrix with a translation,
 * applying A·v + t to points and only A to directions. Composing two transforms with * gives one
 * that applies the right operand first. Matrix2 factories build identity, rotation and positive
 * scaling matrices, and Inverse divides the adjugate by the determinant, throwing on a singular
 * matrix.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.FPlot
{
	//-------------------------------------------------------------------------
	// Rect (implements System.Drawing.Rectangle generically)

	public struct Rect
	{
		public Rect(Vector2 p, Vector2 size)
		{
			// A negative width or height throws, so LowerRight is never smaller than UpperLeft in
			// either coordinate, while a zero size is allowed.
			if (size.x < 0.0 || size.y < 0.0)
			{
				throw new ArgumentException("Rect");
			}

			m_p = p;
			m_s = size;
		}

		public Vector2 UpperLeft
		{
			get
			{
				return m_p;
			}
		}

		public Vector2 Size
		{
			get
			{
				return m_s;
			}
		}

		public Vector2 LowerRight
		{
			get
			{
				// The corner plus the size: for example, (10,20) with size (30,5) gives (40,25).
				return m_p + m_s;
			}
		}

		// ------------------------------------------------------------------------
		// implementation

		private Vector2 m_p;
		private Vector2 m_s;
	}

	//-------------------------------------------------------------------------
	// CSTransform2D

	public sealed class CSTransform2D
	{
		// construction
		public CSTransform2D()
			: this(Matrix2.Identity(), new Vector2(0.0, 0.0))
		{
		}

		public CSTransform2D(Vector2 vT)
			: this(Matrix2.Identity(), vT)
		{
		}

		public CSTransform2D(Matrix2 A)
			: this(A, new Vector2(0.0, 0.0))
		{
		}

		public CSTransform2D(Matrix2 A, Vector2 vT)
		{
			m_A = A;
			m_vT = vT;
		}

		// ------------------------------------------------------------------------
		// Calculations

		public Vector2 ApplyToPoint(Vector2 v)
		{
			// Points receive the translation, whereas ApplyToVec below skips it because offsets do
			// not affect differences between points.
			return m_A * v + m_vT;
		}

		public Vector2 ApplyToVec(Vector2 v)
		{
			return m_A * v;
		}

		public static CSTransform2D operator*(CSTransform2D lhs, CSTransform2D rhs)
		{
			// Composition works as (lhs*rhs)(v) = lhs.A(rhs.A v + rhs.t) + lhs.t, which gives the
			// matrix lhs.A·rhs.A and the offset lhs.A·rhs.t + lhs.t.
			return new CSTransform2D(lhs.m_A * rhs.m_A, lhs.m_A * rhs.m_vT + lhs.m_vT);
		}

		public static CSTransform2D operator*(CSTransform2D lhs, Matrix2 rhs)
		{
			// A matrix on the right is applied before this transform, so the offset stays
			// unchanged.
			return new CSTransform2D(lhs.m_A * rhs, lhs.m_vT);
		}

		public static CSTransform2D operator*(CSTransform2D lhs, Vector2 rhs)
		{
			// A vector on the right prepends a translation by rhs, which is passed through A; for
			// example, with A = 2·identity, t = (1,0) and rhs = (3,3), the new offset is (6,6) +
			// (1,0) = (7,6).
			return new CSTransform2D(lhs.m_A, lhs.m_A * rhs + lhs.m_vT);
		}

		// ------------------------------------------------------------------------
		// properties

		public Matrix2 Matrix
		{
			get { return m_A; }
		}

		public Vector2 Offset
		{
			get { return m_vT; }
		}

		public static CSTransform2D Identity
		{
			get { return new CSTransform2D(Matrix2.Identity(), new Vector2(0.0, 0.0)); }
		}

		// ------------------------------------------------------------------------
		// implementation

		Matrix2 m_A;
		Vector2 m_vT;
	}

	//-------------------------------------------------------------------------
	// Vector2

	[DebuggerDisplay("({x},{y})")]
	public struct Vector2
	{
		// construction
		public Vector2(double a, double b)
		{
			m_x = a;
			m_y = b;
		}

		public Vector2(Vector2 v)
			: this(v.x, v.y)
		{

		}

		// ------------------------------------------------------------------------
		// operators

		public static Vector2 operator+(Vector2 vLhs, Vector2 vRhs)
		{
			return new Vector2(vLhs.x + vRhs.x, vLhs.y + vRhs.y);
		}

		public static Vector2 operator-(Vector2 vLhs, Vector2 vRhs)
		{
			return new Vector2(vLhs.x - vRhs.x, vLhs.y - vRhs.y);
		}

		public static Vector2 operator*(Vector2 vLhs, double s)
		{
			return new Vector2(vLhs.x * s, vLhs.y * s);
		}

		public static Vector2 operator*(double s, Vector2 vLhs)
		{
			return vLhs * s;
		}

		public static Vector2 operator/(Vector2 vLhs, double s)
		{
			return new Vector2(vLhs.x / s, vLhs.y / s);
		}

		public static Vector2 operator-(Vector2 v)
		{
			return new Vector2(-v.x, -v.y);
		}

		// ------------------------------------------------------------------------
		// functions

		public double ScalProd(Vector2 v)
		{
			return m_x * v.x + m_y * v.y;
		}

		public double Length()
		{
			return Math.Sqrt(m_x * m_x + m_y * m_y);
		}

		// ------------------------------------------------------------------------
		// properties

		public double x
		{
			get
			{
				return m_x;
			}
		}

		public double y
		{
			get
			{
				return m_y;
			}
		}

		public static Vector2 Normalized(Vector2 v)
		{
			// A zero vector fails the assertion only in debug builds, and in release builds
			// dividing by a zero length yields NaN components.
			Debug.Assert(v.Length() != 0.0);
			return v / v.Length();
		}

		// ------------------------------------------------------------------------
		// implementation

		private double m_x;
		private double m_y;
	}

	//-------------------------------------------------------------------------
	// Matrix2

	[DebuggerDisplay("({this[0,0]},{this[0,1]};{this[1,0]},{this[1,1]})")]
	public sealed class Matrix2
	{
		// construction
		public Matrix2()
		{
			m_p = new double[4];
		}

		public Matrix2(double p00, double p01, double p10, double p11)
			: this()
		{
			// The layout is row-major with index r*2+c, so p01 is row 0, column 1 and p10 is row
			// 1, column 0.
			m_p[0] = p00;
			m_p[1] = p01;
			m_p[2] = p10;
			m_p[3] = p11;
		}

		public Matrix2(Matrix2 m)
			: this(m.m_p[0], m.m_p[1], m.m_p[2], m.m_p[3])
		{

		}

		/// <summary>
		/// The two vectors become the columns, so the matrix maps (1,0) to vx and (0,1) to vy.
		/// </summary>
		public Matrix2(Vector2 vx, Vector2 vy)
			: this(vx.x, vy.x, vx.y, vy.y)
		{
		}

		// ------------------------------------------------------------------------
		// calculations

		public double this[int r, int c]
		{
			get
			{
				// Only 0 and 1 are valid for both the row and the column, and any other index
				// throws ArgumentException.
				if (r < 0 || r > 1 || c < 0 || c > 1)
				{
					throw new ArgumentException("Vector2.Get");
				}

				return m_p[r * 2 + c];
			}
		}

		public Vector2 Times(Vector2 v)
		{
			return new Vector2(
				m_p[0] * v.x + m_p[1] * v.y,
				m_p[2] * v.x + m_p[3] * v.y);
		}

		public static Vector2 operator*(Matrix2 m, Vector2 v)
		{
			return m.Times(v);
		}

		public static Matrix2 operator*(Matrix2 m1, Matrix2 m2)
		{
			return new Matrix2(
				m1[0, 0] * m2[0, 0] + m1[0, 1] * m2[1, 0],
				m1[0, 0] * m2[0, 1] + m1[0, 1] * m2[1, 1],
				m1[1, 0] * m2[0, 0] + m1[1, 1] * m2[1, 0],
				m1[1, 0] * m2[0, 1] + m1[1, 1] * m2[1, 1]);
		}

		public static Matrix2 operator*(Matrix2 m, double d)
		{
			return new Matrix2(
				m[0, 0] * d, m[0, 1] * d,
				m[1, 0] * d, m[1, 1] * d);
		}

		public static Matrix2 operator*(double d, Matrix2 m)
		{
			return m * d;
		}

		public static Matrix2 operator/(Matrix2 m, double d)
		{
			// Division multiplies by the reciprocal, so a d of zero yields infinite or NaN entries
			// instead of an exception.
			return (1.0 / d) * m;
		}

		public Matrix2 Transpose()
		{
			return new Matrix2(this[0, 0], this[1, 0], this[0, 1], this[1, 1]);
		}

		public static Matrix2 Identity()
		{
			return new Matrix2(1.0, 0.0, 0.0, 1.0);
		}

		public static Matrix2 Rotation(double dRad)
		{
			double dC = Math.Cos(dRad);
			double dS = Math.Sin(dRad);
			// Rotates counter-clockwise in a y-up frame: with dRad = π/2, cos is 0 and sin is 1,
			// so (1,0) maps to (0,1).
			return new Matrix2(dC, -dS, dS, dC);
		}

		public static Matrix2 Scale(double d)
		{
			// Zero and negative factors are rejected, so the scaling matrices built here are
			// always invertible and never mirror.
			if (d <= 0.0)
			{
				throw new ArgumentException("Scale");
			}

			return Identity() * d;
		}

		public static Matrix2 ScaleX(double d)
		{
			if (d <= 0.0)
			{
				throw new ArgumentException("ScaleX");
			}

			return new Matrix2(d, 0.0, 0.0, 1.0);
		}

		public static Matrix2 ScaleY(double d)
		{
			if (d <= 0.0)
			{
				throw new ArgumentException("ScaleY");
			}

			return new Matrix2(1.0, 0.0, 0.0, d);
		}

		public static Matrix2 Inverse(Matrix2 m)
		{
			// The determinant is ad − bc; an exact zero throws, but a nearly singular matrix
			// passes and can produce huge entries.
			double dDet = m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0];

			if (dDet == 0.0)
			{
				throw new ArgumentException("Singular matrix");
			}

			// The result is the adjugate divided by the determinant: for (2,0;0,4) the determinant
			// is 8, giving (4,0;0,2)/8 = (0.5,0;0,0.25).
			return new Matrix2(m[1, 1], -m[0, 1], -m[1, 0], m[0, 0]) / dDet;
		}

		// ------------------------------------------------------------------------
		// implementation

		private double[] m_p;
	}
}
