using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
  // Contains all displayable objects inside a rect of 'Size'.
  public class PlotSheet : IDisposable
  {
    private Vector2 m_vSize;            // Size of displayable area.
    private List<PlotAxis> m_axes;
    private List<PlotDiagram> m_diagrams;
    private IAxisScaler m_scaler;
    private int m_iSelectedDiagram;
    private bool m_bDisposeMembers;

    public PlotSheet(Vector2 vSize, IAxisScaler scaler, IDisplayDriver driver, bool bDisposeMembers)
    {
      // Plausibility
      if (scaler == null) { throw new ArgumentNullException("Scaler is null"); }
      if (vSize.x <= 0 || vSize.y <= 0) { throw new ArgumentException("Invalid size"); }

      // Init members
      m_vSize         = vSize;
      m_axes          = new List<PlotAxis>();
      m_diagrams      = new List<PlotDiagram>();
      m_scaler        = scaler;
      m_iSelectedDiagram = -1;
      m_bDisposeMembers = bDisposeMembers;
    }

    public void Dispose()
    {
      RemoveAllDiagrams();
      RemoveAllAxes();
    }

    public void Resize(Vector2 vSize)
    {
      if (vSize.x < 0 || vSize.y < 0) { throw new ArgumentException("Invalid size"); }
      m_vSize = vSize;
    }

    public void ChangeScaler(IAxisScaler scaler)
    {
      if (scaler == null) { throw new ArgumentNullException("ChangeScaler"); }
      m_scaler = scaler;
    }

    public void AddAxis(PlotAxis a)
    {
      if (a == null) { throw new ArgumentNullException("AddAxis"); }
      m_axes.Add(a);
    }

    public void AddDiagram(PlotDiagram d)
    {
      if (d == null) { throw new ArgumentNullException("AddDiagram"); }
      m_diagrams.Add(d);

      // Select automatically the first diagram.
      if (m_iSelectedDiagram == -1)
      {
        m_iSelectedDiagram = m_diagrams.Count - 1;
        d.Selected = true;
      }
    }

    public IList<PlotDiagram> Diagrams
    {
      get { return m_diagrams.AsReadOnly(); }
    }

    public void ScaleAxes()
    {
      m_scaler.SetAxisRanges(m_axes, m_diagrams);
    }

    public void Draw(IDrawContext ctx)
    {
      ctx.Clear(Color.White);

      // Since the diagrams may overlap each other we have to:
      // 1. Draw the background of all diagrams
      // 2. Draw the ticks and grid of all axes
      // 3. Draw the arrow heads of all axes (The can lie inside a diagram!)
      // 4. Draw all plots
      // 5. Draw the (hidden) axis description.

      // 1
      foreach(var diag in m_diagrams)
      {
        diag.DrawBackground(ctx);
      }

      // 2
      foreach(var axis in m_axes)
      {
        // Select all diagrams using the axis
        axis.DrawTickMarksAndGrid(ctx, Fun.Filter(diag => UsesAxis(diag, axis), m_diagrams));
      }

      // 3
      foreach(var axis in m_axes)
      {
        axis.DrawAxis(ctx);
      }

      // 4
      var rClip = ctx.GetClipRect();
      foreach (var diag in m_diagrams)
      {
        // Skip invisble.
        if (Clipping.GetRectRelativePos(new Rect(diag.MinCorner, diag.Size), rClip) != Clipping.ERectRelaivePos.Outside)
        {
          diag.DrawPlots(ctx);
        }
      }

      // 5
      foreach (var axis in m_axes)
      {
        axis.DrawDescription(ctx);
      }

    }

    static private Vector2 V2(double x, double y)
    {
      return new Vector2(x, y);
    }

    static private bool UsesAxis(PlotDiagram diag, PlotAxis axis)
    {
      return diag.AxisX == axis || diag.AxisY == axis;
    }

    public void RemoveAllDiagrams()
    {
      if (m_bDisposeMembers)
      {
        foreach (PlotDiagram diag in m_diagrams)
        {
          diag.Dispose();
        }
      }
      m_diagrams.Clear();
      m_iSelectedDiagram = -1;
    }

    public void RemoveAllAxes()  
    {
      if (m_bDisposeMembers)
      {
        foreach (PlotAxis axis in m_axes)
        {
          axis.Dispose();
        }
      }
      m_axes.Clear();
    }

  } // class PlotSheet

  public class YAutoScaler : IAxisScaler
  {
    // The plot sheet takes the plot data for its diagrams, to collect the x range.
    // This can be set by it self or by an external class.
    private Interval m_ivXRange;

    public YAutoScaler(Interval ivXRange)
    {
      SetXRange(ivXRange);
    }

    public void SetXRange(Interval ivXRange)
    {
      Debug.Assert(!ivXRange.IsIdentity());
      m_ivXRange = ivXRange;
    }

    public Interval XRange { get { return m_ivXRange; } }

    public void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags)
    {
      // Axes that will be set automatically.
      PlotAxis xAxis = null;

      // Select x axis.
      foreach (PlotAxis axis in axes)
      {
        if (axis.Type == PlotAxisConfig.EType.Horz)
        {
          xAxis = axis;
          break;
        }
      }

      // Check existence.
      if (xAxis == null)
      {
        return;
      }

      // Set x axis range.
      xAxis.SetRange(m_ivXRange);

      // Find y axes
      foreach (PlotDiagram diag in diags)
      {
        // Find in- and output for y axis.
        Interval ivYRange = Interval.Identity();
        foreach (Plot p in diag.Plots)
        {
          // Set x range to all plots.
          // This is also neccessary when loading a differtent cycle file.
          p.SetXRange(m_ivXRange);

          // Adapt y axis range to all data.
          Interval i = p.ComputeMinMaxY();

          ivYRange = Interval.Union(ivYRange, i);
        }

        if (ivYRange.Length == 0)
        {
          diag.AxisY.SetRange(new Interval(-1, 1));
        }
        else
        {
          // Add some tolerance.
          double dTol = ivYRange.Length * 0.05;
          diag.AxisY.SetRange(new Interval(ivYRange.Min - dTol, ivYRange.Max + dTol));
        }
      }
    }

  } // class YAutoScaler

} // ns PELTELOR.ElreVia.FPlot
