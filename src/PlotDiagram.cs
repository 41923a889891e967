/*
 * Defines a diagram's background colours, and a diagram that pairs a horizontal and a vertical
 * PlotAxis with a list of plots. The diagram fills its rectangle in the normal or the selected
 * colour and draws every plot through a transform built from the two axes. Plots are drawn inside
 * a ClipRect, which narrows the draw context's clip region for its lifetime and restores the
 * previous one when disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
  public class PlotDiagramConfig
  {
    public Color colBg;
    public Color colBgSel;

    public PlotDiagramConfig()
    {
      colBg    = Color.White;
      colBgSel = Color.Beige;
    }

    public PlotDiagramConfig(Color colBg_, Color colBgSel_)
    {
      colBg = colBg_;
      colBgSel = colBgSel_;
    }

    /// <summary>
    /// Used by SetConfig, so a diagram keeps its own copy and later changes to the caller's object
    /// do not reach it.
    /// </summary>
    public PlotDiagramConfig(PlotDiagramConfig cfg)
    {
      colBg    = cfg.colBg;
      colBgSel = cfg.colBgSel;
    }
  } // class PlotDiagramConfig

  // A diagram is the rectangle beetween 2 axes containing the plots.
  public class PlotDiagram : IDisposable
  {
    // var
    private PlotDiagramConfig m_cfg;
    private PlotAxis m_aX; // horizontal axis given in global coords
    private PlotAxis m_aY; // vertical axis given in global coords
    private List<Plot> m_plots;
    private bool m_bSelected;
    /// <summary>
    /// When true, RemoveAllPlots, which Dispose also runs, disposes each plot before clearing the
    /// list; the axes are never disposed here.
    /// </summary>
    private bool m_bDisposeMembers;

    // display stuff
    private IDisplayDriver m_driver;
    private IBrush m_brush;

    public PlotDiagram(PlotDiagramConfig cfg, PlotAxis aX, PlotAxis aY, IDisplayDriver driver, bool bDisposeMembers)
    {
      // check params
      if (cfg == null || aX == null || aY == null) 
      { 
        throw new ArgumentNullException("PlotDiagram"); 
      }

      // MinCorner and Size take x values from m_aX and y values from m_aY, so swapped axes would
      // give a wrong rectangle.
      if (aX.Type != PlotAxisConfig.EType.Horz || aY.Type != PlotAxisConfig.EType.Vert)
      {
        throw new ArgumentException("Axes types are invalid");
      }

      // set members
      m_cfg    = cfg;
      m_aX     = aX;
      m_aY     = aY;
      m_plots  = new List<Plot>();
      m_bSelected = false;
      m_bDisposeMembers = bDisposeMembers;
  
      m_driver = driver;
      m_brush  = m_driver.CreateSolidBrush(Color.Black);
    }

    public void Dispose()
    {
      RemoveAllPlots();
      if (m_brush != null)
      {
        m_brush.Dispose();
        m_brush = null;
      }
    }

    public bool Selected 
    { 
      get  
      { 
        return m_bSelected; 
      } 
      set 
      {
        m_bSelected = value;
      }
    }

    // get rect of this diagram
    public Vector2 MinCorner { get { return new Vector2(Math.Min(m_aX.Pos.x, m_aX.Pos.x + m_aX.Delta.x), Math.Min(m_aY.Pos.y, m_aY.Pos.y + m_aY.Delta.y)); } } // point of the diagram closest to the origin
    /// <summary>
    /// Width is the x axis length and height the y axis length.
    /// </summary>
    public Vector2 Size      { get { return new Vector2(m_aX.Length,m_aY.Length); } }

    public PlotAxis AxisX { get { return m_aX; } }
    public PlotAxis AxisY { get { return m_aY; } }

    public void AddPlot(PlotConfig pc)
    {
      if (pc == null)
      {
        throw new ArgumentNullException("AddPlot");
      }
      m_plots.Add(new Plot(pc, m_driver));
    }

    public void RemoveAllPlots()
    {
      if (m_bDisposeMembers)
      {
        foreach (Plot pl in m_plots)
        {
          pl.Dispose();
        }
      }
      m_plots.Clear();
    }

    public void SetConfig(PlotDiagramConfig pdc)
    {
      m_cfg = new PlotDiagramConfig(pdc);
    }

    internal PlotDiagramConfig Config
    {
      get { return m_cfg; }
      set { SetConfig(value); }
    }

    public IEnumerable<Plot>Plots { get { return m_plots; }}

    public void DrawBackground(IDrawContext ctx)
    {
      // A zero-length axis gives an empty rectangle, so nothing is filled.
      if (AxisX.Length == 0 || AxisY.Length == 0)
      {
        return;
      }

      // Set on every draw because DrawPlots reuses this brush and turns it black for error text.
      m_brush.Color = m_bSelected ? m_cfg.colBgSel : m_cfg.colBg;

      // Draw background.
      ctx.FillRect(m_brush, new Rect(MinCorner, Size));
    }

    public void DrawPlots(IDrawContext ctx)
    {
      if (AxisX.Length == 0 || AxisY.Length == 0)
      {
        return;
      }


      using (new ClipRect(ctx, new Rect(MinCorner, Size)))
      {
        // Finds the global point of data value (0,0). For example, with x origin (100,300), y
        // origin (50,200) and AxisY.Delta (0,-L), s is 100/L and the result is (100,200).
        Vector2 vOnX = IntersectOrth(AxisX.Origin, AxisY.Delta, AxisY.Origin, AxisX.Delta);
        // Each column is the global step for one data unit along its axis, and vOnX is the offset.
        CSTransform2D tAxes = new CSTransform2D(new Matrix2(AxisX.Delta / AxisX.Range, AxisY.Delta / AxisY.Range), vOnX);
        foreach (Plot p in m_plots)
        {
          p.Draw(ctx, tAxes);
        }

        // Print error text if any occured while drawing.
        foreach (Plot p in m_plots)
        {
          string error = p.GetErrorText();
          // Only the first plot that reports an error has its text drawn, at the diagram's centre.
          if (error != "")
          {
            Vector2 vMid = MinCorner + Size / 2;
            m_brush.Color = Color.Black;
            ctx.DrawText(error, vMid, AxisX.Font, m_brush);
            break;
          }
        }
      }
    }

    // Intersects two orthogonal lines.
    private static Vector2 IntersectOrth(Vector2 p0, Vector2 d0, Vector2 p1, Vector2 d1)
    {
      // The projection is only correct for perpendicular lines, and s divides by d0·d0, which must
      // be nonzero.
      Debug.Assert(Math.Abs(d0.ScalProd(d1)) < 1e-14);
      Debug.Assert(d0.Length() != 0d);

      double s = d0.ScalProd(p1 - p0) / d0.ScalProd(d0);
      return p0 + s * d0;
    }

  } // class PlotDiagram

  // Push/Popping clip rect type.
  // Clip from construction up to disposal.
  // Use "using" or "finally" to ensure resource release.
  class ClipRect : IDisposable
  {
    IDrawContext m_ctx;
    Rect rClipO;

    public ClipRect(IDrawContext ctx, Rect rClip)
    {
      m_ctx = ctx;

      // Saved so Dispose can restore it.
      rClipO = m_ctx.GetClipRect();
      // When the two rectangles do not overlap, a zero-size clip is set, so nothing is drawn until
      // disposal.
      Rect? rClipN = Clipping.ClipRectWithRect(rClip, rClipO);
      if (rClipN.HasValue)
      {
        m_ctx.SetClipRect(rClipN.Value);
      }
      else
      {
        // Empty quad.
        m_ctx.SetClipRect(new Rect(new Vector2(0, 0), new Vector2(0, 0)));
      }
    }

    public void Dispose()
    {
      m_ctx.SetClipRect(rClipO);
    }
  }

} // ns PELTELOR.ElreVia.FPlot
