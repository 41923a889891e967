/*
 * Draws a line plot as a polyline through the points of cfg.pd, with a filled dot on every point,
 * in two variants. LineDrawerSimple uses cfg.pen for everything. LineDrawerLimits colours each
 * piece by the warning region its y value falls in, relative to cfg.wlUpper and cfg.wlLower. Where
 * a segment crosses a limit, it splits the segment at the crossing point that CutHoriz computes,
 * and it colours each piece by its own region.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
	/// <summary>
	/// Logik zur Darstellung eines "Line"-Plots ohne Limits - Plot
	/// </summary>
	internal class LineDrawerSimple:IPlotDrawer
	{
		/// <summary>
		/// Draws each segment from the previous point to the current one and then a dot on the
		/// current point, all with cfg.pen.
		/// </summary>
		public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
		{
			int iSize=cfg.pd.Count;
			if(iSize==0) return; // Wenn der Plotpuffer leer ist, dann nichts zeichen!

			// The dot radius is 1 plus the pen width and the size is twice that, so the box is
			// centred on the point; with width 2 the radius is 3, the size is 6, and the box
			// starts 3 pixels up and left of the point.
			Vector2 vEllRad=new Vector2(1+cfg.pen.Width, 1+cfg.pen.Width);
			Vector2 vEllSize=new Vector2(2+(float)2*cfg.pen.Width, 2+(float)2*cfg.pen.Width);

			// The transformed previous point is carried through the loop, so each data point is
			// transformed only once.
			Vector2 vPrevPd=tAxes.ApplyToPoint(cfg.pd.Get(0));

			ctx.FillEllipse(cfg.pen.Brush, vPrevPd-vEllRad, vEllSize);
			for(int i=1; i!=iSize; ++i)
			{
				Vector2 vCurr=cfg.pd.Get(i);
				Vector2 vCurrPd=tAxes.ApplyToPoint(vCurr);

				ctx.DrawLine(cfg.pen, vPrevPd, vCurrPd);
				ctx.FillEllipse(cfg.pen.Brush, vCurrPd-vEllRad, vEllSize);
				vPrevPd=vCurrPd;
			}
		}
	}

	/// <summary>
	/// Logik zur Darstellung eines "Line"-Plots mit Limits - Plot
	/// </summary>
	internal class LineDrawerLimits:IPlotDrawer
	{
		/// <summary>
		/// Works like LineDrawerSimple, but it classifies each point with Plot.GetRegion and
		/// colours segments by region.
		/// </summary>
		public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
		{
			int iSize=cfg.pd.Count;
			if(iSize==0) return; // Wenn der Plotpuffer leer ist, dann nichts zeichen!
			Vector2 vEllRad=new Vector2(1+cfg.pen.Width, 1+cfg.pen.Width);
			Vector2 vEllSize=new Vector2(2+(float)2*cfg.pen.Width, 2+(float)2*cfg.pen.Width);

			// A separate pen is used so the colour changes below never alter cfg.pen; the using
			// block disposes it.
			using (Pen tempPen=new Pen(cfg.pen.Color, cfg.pen.Width))
			{
				Vector2 vPrev=cfg.pd.Get(0);
				Vector2 vPrevPd=tAxes.ApplyToPoint(vPrev);

				EWarningRegion enPrevWr=Plot.GetRegion(vPrev.y, cfg);

				// At the start of every loop pass, tempPen holds the colour of enPrevWr; the
				// same-region branch depends on this because it does not set the colour itself.
				tempPen.Color=Plot.GetCol(enPrevWr, cfg);

				ctx.FillEllipse(tempPen.Brush, vPrevPd-vEllRad, vEllSize);
				for(int i=1; i!=iSize; ++i)
				{
					Vector2 vCurr=cfg.pd.Get(i);
					Vector2 vCurrPd=tAxes.ApplyToPoint(vCurr);

					EWarningRegion enWr=Plot.GetRegion(vCurr.y, cfg);

					if(enPrevWr==enWr)
					{
						ctx.DrawLine(tempPen, vPrevPd, vCurrPd);
						ctx.FillEllipse(tempPen.Brush, vCurrPd-vEllRad, vEllSize);
					}
					else
					{
						// When the region changes, the part up to the first limit crossing keeps
						// the previous region's colour (tempPen is not yet switched), and the rest
						// is drawn in the current region's colour.
						Vector2 vCutPd=new Vector2();
						switch(enPrevWr)
						{
							case EWarningRegion.Above:
							{
								Vector2 vCutAbove=CutHoriz(vPrev, vCurr, cfg.wlUpper.dValue);
								Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

								ctx.DrawLine(tempPen, vPrevPd, vCutAbovePd);
								vCutPd=vCutAbovePd;

								switch(enWr)
								{
									case EWarningRegion.Below:
									{
										// A jump from above to below crosses both limits, so the
										// middle piece gets the InRange colour; vCutAbove lies on
										// the same line as vPrev, so the cut is the same as when
										// starting from vPrev.
										Vector2 vCutBelow=CutHoriz(vCutAbove, vCurr, cfg.wlLower.dValue);
										Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

										tempPen.Color=Plot.GetCol(EWarningRegion.InRange, cfg);
										ctx.DrawLine(tempPen, vCutAbovePd, vCutBelowPd);
										vCutPd=vCutBelowPd;
										break;
									}
								}
								break;
							}
							case EWarningRegion.InRange:
							{
								switch(enWr)
								{
									case EWarningRegion.Above:
									{
										Vector2 vCutAbove=CutHoriz(vPrev, vCurr, cfg.wlUpper.dValue);
										Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

										ctx.DrawLine(tempPen, vPrevPd, vCutAbovePd);
										vCutPd=vCutAbovePd;
										break;
									}
									case EWarningRegion.Below:
									{
										Vector2 vCutBelow=CutHoriz(vPrev, vCurr, cfg.wlLower.dValue);
										Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

										ctx.DrawLine(tempPen, vPrevPd, vCutBelowPd);
										vCutPd=vCutBelowPd;
										break;
									}
								}
								break;
							}
							case EWarningRegion.Below:
							{
								Vector2 vCutBelow=CutHoriz(vPrev, vCurr, cfg.wlLower.dValue);
								Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

								ctx.DrawLine(tempPen, vPrevPd, vCutBelowPd);
								vCutPd=vCutBelowPd;

								switch(enWr)
								{
									case EWarningRegion.Above:
									{
										Vector2 vCutAbove=CutHoriz(vCutBelow, vCurr, cfg.wlUpper.dValue);
										Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

										tempPen.Color=Plot.GetCol(EWarningRegion.InRange, cfg);
										ctx.DrawLine(tempPen, vCutBelowPd, vCutAbovePd);
										vCutPd=vCutAbovePd;
										break;
									}
								}
								break;
							}
						}

						// This final piece from the last cut to the current point also leaves
						// tempPen in the current region's colour for the next pass.
						tempPen.Color=Plot.GetCol(enWr, cfg);
						ctx.DrawLine(tempPen, vCutPd, vCurrPd);
						ctx.FillEllipse(tempPen.Brush, vCurrPd-vEllRad, vEllSize);
					}
					vPrev=vCurr;
					vPrevPd=vCurrPd;
					enPrevWr=enWr;
				}
			}
		}

		/// <summary>
		/// Returns the point where the line through vStart and vDest reaches height dY, in data
		/// coordinates; for start (0,0), dest (2,4) and dY 2, the factor is 0.5 and the result is
		/// (1,2).
		/// </summary>
		private static Vector2 CutHoriz(Vector2 vStart, Vector2 vDest, double dY)
		{
			Vector2 vDir=vDest-vStart;

			double dFactor=(dY-vStart.y)/vDir.y;

			return vStart+dFactor*vDir;
		}
	}
}
