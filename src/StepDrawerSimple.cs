/*
 * Draws a step plot through the points of cfg.pd, with a filled dot on every point, in two
 * variants. From each point, the plot goes horizontally at the old height to the new x and then
 * vertically to the new point. StepDrawerSimple draws everything with cfg.pen. StepDrawerLimits
 * colours the pieces by the warning region from Plot.GetRegion, and it splits only the vertical
 * leg where it crosses cfg.wlUpper or cfg.wlLower.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
	/// <summary>
	/// Logik zur Darstellung eines "Step"-Plots ohne Limits - Plot
	/// </summary>
	internal class StepDrawerSimple:IPlotDrawer
	{
		/// <summary>
		/// Each point gets two segments, horizontal and then vertical, followed by a dot; the dot
		/// box is centred on the point because its size is twice the radius 1 plus pen width.
		/// </summary>
		public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
		{
			int iSize=cfg.pd.Count;
			if(iSize==0) return; // Wenn der Plotpuffer leer ist, dann nichts zeichen!
			Vector2 vEllRad=new Vector2(1+cfg.pen.Width, 1+cfg.pen.Width);
			Vector2 vEllSize=new Vector2(2+(float)2*cfg.pen.Width, 2+(float)2*cfg.pen.Width);

			Vector2 vPrevPd=tAxes.ApplyToPoint(cfg.pd.Get(0));

			ctx.FillEllipse(cfg.pen.Brush, vPrevPd-vEllRad, vEllSize);
			for(int i=1; i!=iSize; ++i)
			{
				Vector2 vCurrPd=tAxes.ApplyToPoint(cfg.pd.Get(i));

				// The corner point takes the x of the current point and the y of the previous one,
				// both in pixel coordinates.
				Vector2 vCutPd=new Vector2(vCurrPd.x, vPrevPd.y);

				ctx.DrawLine(cfg.pen, vPrevPd, vCutPd);
				ctx.DrawLine(cfg.pen, vCutPd, vCurrPd);
				ctx.FillEllipse(cfg.pen.Brush, vCurrPd-vEllRad, vEllSize);
				vPrevPd=vCurrPd;
			}
		}
	}

	/// <summary>
	/// Logik zur Darstellung eines "Step"-Plots mit Limits - Plot
	/// </summary>
	internal class StepDrawerLimits:IPlotDrawer
	{
		/// <summary>
		/// Like StepDrawerSimple, but it colours by region; tempPen keeps the previous region's
		/// colour at the start of each pass.
		/// </summary>
		public void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg)
		{
			int iSize=cfg.pd.Count;
			if(iSize==0) return; // Wenn der Plotpuffer leer ist, dann nichts zeichen!
			Vector2 vEllRad=new Vector2(1+cfg.pen.Width, 1+cfg.pen.Width);
			Vector2 vEllSize=new Vector2(2+(float)2*cfg.pen.Width, 2+(float)2*cfg.pen.Width);

			using (Pen tempPen=new Pen(cfg.pen.Color, cfg.pen.Width))
			{
				Vector2 vPrev=cfg.pd.Get(0);
				Vector2 vPrevPd=tAxes.ApplyToPoint(vPrev);

				EWarningRegion enPrevWr=Plot.GetRegion(vPrev.y, cfg);

				tempPen.Color=Plot.GetCol(enPrevWr, cfg);

				ctx.FillEllipse(tempPen.Brush, vPrevPd-vEllRad, vEllSize);
				for(int i=1; i!=iSize; ++i)
				{
					Vector2 vCurr=cfg.pd.Get(i);
					Vector2 vCurrPd=tAxes.ApplyToPoint(vCurr);

					EWarningRegion enWr=Plot.GetRegion(vCurr.y, cfg);

					Vector2 vCutPd=new Vector2(vCurrPd.x, vPrevPd.y);

					// The horizontal leg stays at the previous y value, so it is always drawn in
					// the previous region's colour.
					ctx.DrawLine(tempPen, vPrevPd, vCutPd);

					if(enPrevWr==enWr)
					{
						ctx.DrawLine(tempPen, vCutPd, vCurrPd);
						ctx.FillEllipse(tempPen.Brush, vCurrPd-vEllRad, vEllSize);
					}
					else
					{
						// Only the vertical leg can cross a limit, and it does so at the current
						// x, so the crossings are built directly as (vCurr.x, limit) without
						// interpolation. For example, prev (0,5), curr (1,1), upper 4 and lower 2
						// give the pieces 5→4 in the Above colour, 4→2 in the InRange colour, and
						// 2→1 in the Below colour.
						Vector2 vCutPdExtra=new Vector2();
						switch(enPrevWr)
						{
							case EWarningRegion.Above:
								{
									Vector2 vCutAbove=new Vector2(vCurr.x, cfg.wlUpper.dValue);
									Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

									ctx.DrawLine(tempPen, vCutPd, vCutAbovePd);
									vCutPdExtra=vCutAbovePd;

									switch(enWr)
									{
										case EWarningRegion.Below:
											{
												Vector2 vCutBelow=new Vector2(vCurr.x, cfg.wlLower.dValue);
												Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

												tempPen.Color=Plot.GetCol(EWarningRegion.InRange, cfg);
												ctx.DrawLine(tempPen, vCutAbovePd, vCutBelowPd);
												vCutPdExtra=vCutBelowPd;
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
												Vector2 vCutAbove=new Vector2(vCurr.x, cfg.wlUpper.dValue);
												Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

												ctx.DrawLine(tempPen, vCutPd, vCutAbovePd);
												vCutPdExtra=vCutAbovePd;
												break;
											}
										case EWarningRegion.Below:
											{
												Vector2 vCutBelow=new Vector2(vCurr.x, cfg.wlLower.dValue);
												Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

												ctx.DrawLine(tempPen, vCutPd, vCutBelowPd);
												vCutPdExtra=vCutBelowPd;
												break;
											}
									}
									break;
								}
							case EWarningRegion.Below:
								{
									Vector2 vCutBelow=new Vector2(vCurr.x, cfg.wlLower.dValue);
									Vector2 vCutBelowPd=tAxes.ApplyToPoint(vCutBelow);

									ctx.DrawLine(tempPen, vCutPd, vCutBelowPd);
									vCutPdExtra=vCutBelowPd;

									switch(enWr)
									{
										case EWarningRegion.Above:
											{
												Vector2 vCutAbove=new Vector2(vCurr.x, cfg.wlUpper.dValue);
												Vector2 vCutAbovePd=tAxes.ApplyToPoint(vCutAbove);

												tempPen.Color=Plot.GetCol(EWarningRegion.InRange, cfg);
												ctx.DrawLine(tempPen, vCutBelowPd, vCutAbovePd);
												vCutPdExtra=vCutAbovePd;
												break;
											}
									}
									break;
								}
						}

						// The last piece, from the final crossing to the current point, switches
						// tempPen to the current region's colour, and that colour carries over to
						// the next pass.
						tempPen.Color=Plot.GetCol(enWr, cfg);
						ctx.DrawLine(tempPen, vCutPdExtra, vCurrPd);
						ctx.FillEllipse(tempPen.Brush, vCurrPd-vEllRad, vEllSize);
					}
					vPrev=vCurr;
					vPrevPd=vCurrPd;
					enPrevWr=enWr;
				}
			}
		}
	}
}
