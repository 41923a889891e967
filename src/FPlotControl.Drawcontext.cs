/*
 * Implements the drawing interface on top of a System.Drawing Graphics object, and also provides a
 * variant that does nothing. Each call in DrawContextWinForms first downcasts the abstract pen,
 * brush or font to its WinForms type and throws ArgumentException for any other implementation. It
 * then converts double-precision Vector2 and Rect values to single-precision PointF and RectangleF
 * through CvtP and CvtR before calling Graphics. DrawContextDummy accepts every call, draws
 * nothing and reports zero sizes and an empty clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

namespace PELTELOR.ElreVia.FPlot
{
	//-------------------------------------------------------------------------
	// DrawContextWinForms

	public class DrawContextWinForms : IDrawContext
	{
		// construction
		public DrawContextWinForms(Graphics g)
		{
			// The Graphics is held but not owned, because Dispose below leaves it untouched and
			// the caller remains responsible for it.
			Debug.Assert(g != null);
			m_g = g;
		}

		// ------- IDrawContext impl. ---------
		public void Dispose()
		{
		}

		public void Clear(Color col)
		{
			m_g.Clear(col);
		}

		public void DrawLine(IPen pen, Vector2 src, Vector2 dst)
		{
			// Only PenWinForms instances work here, so a pen created by another driver fails this
			// cast and raises ArgumentException.
			PenWinForms penWF = pen as PenWinForms;
			if (penWF == null)
				throw new ArgumentException("Invalid pen");

			m_g.DrawLine(penWF.GetPenInternal(), CvtP(src), CvtP(dst));
		}

		public Vector2 GetTextSize(string stText, IFont font)
		{
			FontWinForms fontWF = font as FontWinForms;
			if (fontWF == null)
				throw new ArgumentException("Invalid font");

			SizeF s = m_g.MeasureString(stText, fontWF.GetFontInternal());
			return new Vector2(s.Width, s.Height);
		}

		public void DrawText(string stText, Vector2 p, IFont font, IBrush brush)
		{
			BrushWinForms brushWF = brush as BrushWinForms;
			if (brushWF == null)
				throw new ArgumentException("Invalid brush");

			FontWinForms fontWF = font as FontWinForms;
			if (fontWF == null)
				throw new ArgumentException("Invalid font");

			m_g.DrawString(stText, fontWF.GetFontInternal(), brushWF.GetBrushInternal(), CvtP(p));
		}

		public void FillRect(IBrush brush, Rect r)
		{
			BrushWinForms brushWF = brush as BrushWinForms;
			if (brushWF == null)
				throw new ArgumentException("Invalid brush");

			m_g.FillRectangle(brushWF.GetBrushInternal(), CvtR(r));
		}

		public void FillPoly(IBrush brush, IList<Vector2> points)
		{
			BrushWinForms brushWF = brush as BrushWinForms;
			if (brushWF == null)
				throw new ArgumentException("Invalid brush");

			// The list is copied into an array because Graphics takes PointF[], and each point is
			// clamped by CvtP on the way in.
			PointF[] pts = new PointF[points.Count];
			int i = 0;
			foreach (Vector2 v in points)
			{
				pts[i] = CvtP(v);
				++i;
			}

			m_g.FillPolygon(brushWF.GetBrushInternal(), pts);
		}

		public void DrawPoly(IPen pen, IList<Vector2> points)
		{
			PenWinForms penWF = pen as PenWinForms;
			if (penWF == null)
				throw new ArgumentException("Invalid pen");

			PointF[] pts = new PointF[points.Count];
			int i = 0;
			foreach (Vector2 v in points)
			{
				pts[i] = CvtP(v);
				++i;
			}

			m_g.DrawPolygon(penWF.GetPenInternal(), pts);
		}

		public void SetClipRect(Rect rClip)
		{
			m_g.SetClip(CvtR(rClip));
		}

		public Rect GetClipRect()
		{
			// ClipBounds is in float coordinates, and it is turned back into a Rect made of the
			// upper-left corner and the size.
			RectangleF r = m_g.ClipBounds;
			return new Rect(new Vector2(r.Left, r.Top), new Vector2(r.Width, r.Height));
		}

		private static RectangleF CvtR(Rect r)
		{
			// The size also passes through CvtP, so width and height are clamped to 5e8 just like
			// the corner.
			return new RectangleF(CvtP(r.UpperLeft), new SizeF(CvtP(r.Size)));
		}

		// converts a Vector2 to System.Drawing.PointF
		// needed a lot of time: PointF's factors are only single (not double) float precision,
		// so a lot of points do not get absolutely perfect straight lines
		public static PointF CvtP(Vector2 p)
		{
			double x = p.x;
			double y = p.y;
			// Both coordinates are clamped to ±5e8 before the float cast, so extreme values never
			// reach Graphics; for example, x = 1e12 becomes 5e8, while x = -3.5 passes through
			// unchanged.
			const double MAX_INT = 5e8;
			double mx = Math.Min(MAX_INT, Math.Max(-MAX_INT, x));
			double my = Math.Min(MAX_INT, Math.Max(-MAX_INT, y));

			return new PointF((float)mx, (float)my);
		}

		private Graphics m_g;
	}

	//-------------------------------------------------------------------------
	// DrawContextDummy

	internal class DrawContextDummy : IDrawContext
	{
		public void Clear(Color col)
		{
		}

		public void DrawLine(IPen pen, Vector2 src, Vector2 dst)
		{
		}

		public Vector2 GetTextSize(string stText, IFont font)
		{
			// Any text measures as zero size, so layout that depends on label extents sees no
			// space taken.
			return new Vector2(0.0, 0.0);
		}

		public void DrawText(string stText, Vector2 p, IFont font, IBrush brush)
		{
		}

		public void FillRect(IBrush brush, Rect r)
		{
		}

		public void FillPoly(IBrush brush, IList<Vector2> points)
		{
		}

		public void DrawPoly(IPen pen, IList<Vector2> points)
		{
		}

		public void SetClipRect(Rect rClip)
		{
		}

		public Rect GetClipRect()
		{
			return new Rect(new Vector2(0.0, 0.0), new Vector2(0.0, 0.0));
		}

		public void Dispose()
		{
		}
	}
}
