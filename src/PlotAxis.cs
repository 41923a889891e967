using PELTELOR.ElreVia.FPlot;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

using System.Linq;

namespace PELTELOR.ElreVia.FPlot
{
  // Wrapper class for PlotAxisConfig.
  // This classes define a diagram axis w.r.t its visual representation, scaling values etc.
  // (The range in computer system or math. sense are determined in the plot sheet)
  // It hold device context resources such as pens, brushes and fonts.
  public class PlotAxis : IDisposable
  {
    // this config holds all application specific parameter for the axes,
    // the PlotAxis class holds all (display) runtime data and resources.
    private PlotAxisConfig m_cfg;

    // Axes are defined in the object-coords.
    // Start position and length are given by two 2dim vectors in the object-coords.
    public Vector2 m_vPos;
    public double m_dLength;

    // display system
    private IDisplayDriver m_driver;

    private double m_tMin;
    private double m_tMax;

    // display objects
    private IPen m_penAxis;  // pen to draw lines between minor tick marks
    private IPen m_penMajor; // pen to draw tick marks
    private IPen m_penGridMajor;
    private IPen m_penMinor;  // pen to draw minor tick marks
    private IPen m_penGridMinor;

    private IBrush m_brushLabel; // text color for tick marks and description
    private IFont m_font;        // text font for tick marks and description

    bool m_bTickMarkFixedDistance;

    public PlotAxis(PlotAxisConfig cfg, Vector2 vPos, double dLength, IDisplayDriver driver)
    { 
      if (dLength <= 0) 
      { 
        throw new ArgumentException("PlotAxis"); 
      }

      m_cfg = cfg;
      m_vPos = vPos;
      m_dLength = dLength;
      m_driver = driver;
      m_tMin = 0;
      m_tMax = 0;

      // Just temporarily, as placeholders
      PenConfig penConfig = new PenConfig(System.Drawing.Color.Black, EDashing.Solid);
      m_penAxis      = m_driver.CreatePen(penConfig);
      m_penMajor     = m_driver.CreatePen(penConfig);
      m_penGridMajor = m_driver.CreatePen(penConfig);
      m_penMinor     = m_driver.CreatePen(penConfig);
      m_penGridMinor = m_driver.CreatePen(penConfig);
      m_brushLabel   = m_driver.CreateSolidBrush(System.Drawing.Color.Black);
      m_font = null;

      m_bTickMarkFixedDistance = false;

      // Apply actual settings.
      SetConfig(cfg);
    }

    // Cleaning up resources
    public void Dispose()
    {
      DisposeIfNonZero(ref m_penAxis);
      DisposeIfNonZero(ref m_penMajor);
      DisposeIfNonZero(ref m_penGridMajor);
      DisposeIfNonZero(ref m_penMinor);
      DisposeIfNonZero(ref m_penGridMinor);
      DisposeIfNonZero(ref m_brushLabel);
      DisposeIfNonZero(ref m_font);
    }

    // Disposes non-zero pointer d to 0
    private static void DisposeIfNonZero<T>(ref T d) where T : IDisposable
    {
      if (d != null)
      {
        d.Dispose();
        d = default(T);
      }
    }

    // Property accessors
    public PlotAxisConfig.EType Type { get { return m_cfg.etType; } }
    public Vector2 Pos           { get { return m_vPos; } }

    // Convention: x-axis to the right, y-axis to the bottom.
    private Vector2 Dir
    {
      get
      {
        return (Type == PlotAxisConfig.EType.Horz) ? new Vector2(1, 0) : new Vector2(0, -1);
      }
    }
    public Vector2  Delta        { get { return m_dLength * Dir; } }

    public double   Length       { get { return m_dLength; } }
    public double   Range        { get { return m_tMax - m_tMin; } }
    public double   MinVal       { get { return m_tMin; } }
    public double   MaxVal       { get { return m_tMax; } }
    public Vector2  Origin
    {
      get
      {
        double dDenom = m_tMin - m_tMax;
        double dT = (dDenom == 0) ? 0 : m_tMin / dDenom;
        return Pos + Delta * dT;
      }
    }
    public PlotAxisConfig Config { get { return m_cfg; } }

    // Change the display properties
    public void SetConfig(PlotAxisConfig ac)
    {
      if (m_cfg.etType != ac.etType)
      {
        throw new ArgumentException("Type must be equal");
      }
      
      m_cfg = ac;
      
      // Apply changed display properties 
      m_brushLabel.Color = m_cfg.colLabel;
      
      PenConfig penConfig = new PenConfig(m_cfg.colLabel, EDashing.Solid);
      
      m_penAxis.ApplyConfig(penConfig);
      
      if (m_cfg.sclMajor != null)
      {
        m_penMajor.ApplyConfig(m_cfg.sclMajor.pen);
        m_penGridMajor.ApplyConfig(m_cfg.sclMajor.penGrid);
      }

      if (m_cfg.sclMinor != null)
      {
        m_penMinor.ApplyConfig(m_cfg.sclMinor.pen);
        m_penGridMinor.ApplyConfig(m_cfg.sclMinor.penGrid);
      }

      if (m_cfg.fntLabel != null)
      {
        DisposeIfNonZero(ref m_font);
        m_font = m_driver.CreateFont(m_cfg.fntLabel);
      }
    }

    public void SetPos(Vector2 vPos)
    {
      m_vPos = vPos;
    }

    public void SetLength(double dLen)
    {
      Debug.Assert(dLen >= 0);
      m_dLength = dLen;
    }

    public void SetRange(Interval iv)
    {
      if (iv.IsIdentity()) { throw new ArgumentException("SetRange: invalid range"); }
      m_tMin = iv.Min;
      m_tMax = iv.Max;
    }

    public void SetUseTickMarkFixedDistance(bool bTickMarkFixedDistance)
    {
      m_bTickMarkFixedDistance = bTickMarkFixedDistance;
    }

    // Conversion from global vector coords
    public double GlobalToAxis(Vector2 vGlobal)
    {
      double dRaw = Dir.ScalProd(vGlobal - Pos);
      return Range / Length * dRaw + m_tMin;
    }

    // Conversion to global vector coords
    public Vector2 AxisToGlobal(double dT)
    {
      return Pos + (dT - m_tMin) / Range * Delta;
    }

    public IFont Font
    {
      get
      {
        return m_font;
      }
    }

    // Drawing

    public void DrawAxis(IDrawContext ctx)
    {
      DrawArrow(ctx, m_penAxis, Pos, Pos + Delta, 10.0 /*headLen*/, Math.PI / 7.0 /*Angle*/);
    }

    public void DrawTickMarksAndGrid(IDrawContext ctx, IEnumerable<PlotDiagram> diagrams)
    {
      DrawTickMarks(ctx, diagrams);
    }

    public void DrawDescription(IDrawContext ctx)
    {
      if (m_cfg.bDrawDescription)
      {
        Vector2 vRef = Pos + Delta;
        Vector2 vLabel = LabelPos(ctx, m_cfg.stDescription, vRef, 3, m_font, Type, -1, AxisToGlobal(MaxVal));
        ctx.DrawText(m_cfg.stDescription, vLabel, m_font, m_brushLabel);
      }
    }

    // displays tick marks along the axis
    private void DrawTickMarks(IDrawContext ctx, IEnumerable<PlotDiagram> diagrams)
    {
      var dRange  = Range;
      var sclMajor = m_cfg.sclMajor;
      var sclMinor = m_cfg.sclMinor;

      // Dont draw if the tick dist would be to small
      if (Length == 0 || dRange <= 0 || m_cfg.dTickMarkBaseDistance <= 0 || sclMajor == null)
      { 
        return; 
      }

      // distance vector between two parallel axes: 1 time distance unit in global coords.
      var vDelta = Delta / dRange;
      uint uiRatioMinorToMajorTick = (uint)m_cfg.iTickMarkFixedSubdivisions;
      double dTickDist = m_cfg.dTickMarkFixedDistance;
      if (!m_bTickMarkFixedDistance)
      {
        dTickDist = ComputeTickMarkDistance(dRange, Length, m_cfg, out uiRatioMinorToMajorTick);
      }

      // Determine the number of major tick marks
      int ticks = 1 + (int)Math.Max(-1, Math.Min(100, Math.Floor(MaxVal / dTickDist) - Math.Ceiling(MinVal / dTickDist)));

      // smallest multiple of dTickDist greater than the minimal value
      double t0 = Math.Ceiling(MinVal / dTickDist) * dTickDist;

      // axis in global coords (our axes are either vertical or horizontal)
      var vTickDir = (Type == PlotAxisConfig.EType.Horz)  ? new Vector2(0, 1) : new Vector2(-1, 0);

      double dMinorTickDist = dTickDist / uiRatioMinorToMajorTick;
      if (ticks == 0)
      {
        // at the moment theres no major tick mark on the axis, but maybe some minor ones
        if (sclMinor != null)
        {
          var minors = (int)Math.Max(0, Math.Min(100, 1 + Math.Floor(MaxVal / dMinorTickDist) - Math.Ceiling(MinVal / dMinorTickDist)));
          if (minors > 0)
          {
            // one step below the first minor mark in range, as DrawMinorMarks starts one step on
            double tStart = (Math.Ceiling(MinVal / dMinorTickDist) - 1) * dMinorTickDist;
            DrawMinorMarks(ctx, tStart, dMinorTickDist, minors, vDelta, vTickDir, diagrams);
          }
        }
      }
      else
      {
        // draw minor ticks before first major tick
        if (sclMinor != null)
        {
          var iMinor = (int)Math.Floor((t0 - MinVal) / dMinorTickDist);
          DrawMinorMarks(ctx, t0, -dMinorTickDist, iMinor, vDelta, vTickDir, diagrams);
        }

        // major tick marks and their labels
        double dTMark = t0;
        for (int i = 0; i != ticks; i++)
        {
          dTMark = t0 + i * dTickDist;
          var mark = this.Pos + (dTMark - MinVal) * vDelta;

          if (sclMajor.bGrid)
          {
            DrawGridLine(ctx, m_penGridMajor, mark, diagrams);
          }
          ctx.DrawLine(m_penMajor, mark, mark + sclMajor.dTickMarkLength * vTickDir);

          if (sclMinor != null && i + 1 != ticks)
          {
            // draw minor ticks after each major tick EXCEPT the last one
            DrawMinorMarks(ctx, dTMark, dMinorTickDist, (int)uiRatioMinorToMajorTick - 1, vDelta, vTickDir, diagrams);
          }

          if (m_cfg.bLabelMajorTickMarks)
          {
            // label major tick mark
            string st = m_cfg.tValueToStr(dTMark, dTickDist);
            DrawLabel(ctx, st, mark);
          }
        }

        // draw minor marks after last major tick
        if (sclMinor != null)
        {
          int iMinor = (int)Math.Floor(Math.Min(100, Math.Max(0, MaxVal - dTMark) / dMinorTickDist));
          DrawMinorMarks(ctx, dTMark, dMinorTickDist, iMinor, vDelta, vTickDir, diagrams);
        }
      }
    }

    private static double ComputeTickMarkDistance(double dRange, double dLength, PlotAxisConfig cfg, out uint uiRatioMinorToMajorTickMarks)
    {
      // start with base distance, result depends on base distance !
      double dMajTickDist  = cfg.dTickMarkBaseDistance;
      double dCurNumTicks = 1.0 + Math.Floor(dRange / dMajTickDist); // that's the current number of major ticks
      var lstGrowFactors = new List<uint>(); // for shrinking.

      var GrowFactorEnumerator = cfg.eTickMarkGrowFactors.GetEnumerator();
      GrowFactorEnumerator.MoveNext();
      double m = 1;

      double dMinDistMajor = (cfg.etType == PlotAxisConfig.EType.Horz) ? 150.0 : 50.0; // Pixel distance between major tick marks to avoid overlaps.

      while(dCurNumTicks > Math.Min(11d, Math.Max(3d, dLength / dMinDistMajor)) && (m <= double.MaxValue / (GrowFactorEnumerator.Current * dMajTickDist)))
      {
        lstGrowFactors.Add(GrowFactorEnumerator.Current);
        m *= GrowFactorEnumerator.Current;

        // Multiplying the tick distance by the growfactor reduces the number of ticks by a factor.
        dCurNumTicks = 1.0 + Math.Floor(dRange / (dMajTickDist * m));

        GrowFactorEnumerator.MoveNext();
      }

      // Continue with the grow factors in reverse order, followed by the shrink divisors.
      GrowFactorEnumerator = Fun.Join(Fun.Reversed(lstGrowFactors), cfg.eTickMarkShrinkDivisors).GetEnumerator();
      GrowFactorEnumerator.MoveNext();
      double k = 1;
      while (dCurNumTicks < 3 && k <= double.MaxValue / GrowFactorEnumerator.Current)
      {
        k *= GrowFactorEnumerator.Current;
        dCurNumTicks = 1.0 + Math.Floor(dRange / (dMajTickDist * (m / k))); // Dividing the tick distance by the growfactor raises the number of ticks by a factor.
          GrowFactorEnumerator.MoveNext();
      }

      uiRatioMinorToMajorTickMarks = Math.Max(2, GrowFactorEnumerator.Current);
      return (m / k) * dMajTickDist;
    }

    private void DrawMinorMarks(IDrawContext ctx, double dTMark, double dDistMinor, int iNumMarks, 
      Vector2 vDelta, Vector2 vTickDir, IEnumerable<PlotDiagram> diagrams)
    {
      // Length of a minor tick mark.
      double dMinorLength = m_cfg.sclMinor.dTickMarkLength;

      // only draw minor if distance is big enough on the screen
      const double dMinDrawDist = 6.0;
      if (Math.Abs(dDistMinor) * vDelta.Length() < dMinDrawDist || iNumMarks <= 0)
      {
        return;
      }

      for (int i = 0; i != iNumMarks; i++)
      {
        // Absolute distance on the axis
        double dMark = dTMark + (i + 1) * dDistMinor;

        Vector2 vMark = Pos + (dMark - MinVal) * vDelta;

        if (m_cfg.sclMinor.bGrid)
        {
          DrawGridLine(ctx, m_penGridMinor, vMark, diagrams);
        }
        
        ctx.DrawLine(m_penMinor, vMark, vMark + dMinorLength * vTickDir);
      }
    }

    // Draws vertical / horizontal (depends on axis type) lines through the marks up to the remote end of the diagram
    private void DrawGridLine(IDrawContext ctx, IPen pen, Vector2 vMarkGlobal, IEnumerable<PlotDiagram> diagrams)
    {
      foreach (PlotDiagram diag in diagrams)
      {
        if (Type == PlotAxisConfig.EType.Horz)
        {
          ctx.DrawLine(pen, new Vector2(vMarkGlobal.x, diag.MinCorner.y), new Vector2(vMarkGlobal.x, diag.MinCorner.y + diag.Size.y - 1));
        }
        else
        {
          ctx.DrawLine(pen, new Vector2(diag.MinCorner.x, vMarkGlobal.y), new Vector2(diag.MinCorner.x + diag.Size.x - 1, vMarkGlobal.y));
        }
      }
    }

    // dDir - is -1 iff st shall be left of vRef (or else bottom of vRef)
    private static Vector2 LabelPos(IDrawContext ctx, string st, Vector2 vRef, double dDist, 
      IFont font, PlotAxisConfig.EType axisType, double dDir, Vector2 vMax)
    {
      Vector2 szText = ctx.GetTextSize(st, font);
      Vector2 vLabelPos;
      if (axisType == PlotAxisConfig.EType.Vert)
      {
        double y = Math.Min(vRef.y - vMax.y, 0.5 * szText.y);
        vLabelPos = new Vector2(dDir * dDist + ((dDir > 0) ? szText.x : 0), y);
      }
      else // Horz
      {
        double x = Math.Max(vRef.x - (vMax.x - szText.x), 0.5 * szText.x);
        vLabelPos = new Vector2(x, -(dDir * dDist + ((dDir < 0) ? szText.y : 0)));
      }
      // take vRef as middle of string: shift vRef-vLabelPos to left and up by half of size of string
      return vRef - vLabelPos;
    }

    // Draws a label towards the side where there is more space
    private void DrawLabel(IDrawContext ctx, string st, Vector2 vMarkGlobal)
    {
      Vector2 vLabelPos = LabelPos(ctx, st, vMarkGlobal, m_cfg.sclMajor.dTickMarkLength, m_font, m_cfg.etType, 1, AxisToGlobal(MaxVal));
      ctx.DrawText(st, vLabelPos, m_font, m_brushLabel);
    }

    // draw line of the axis
    private static void DrawArrow(IDrawContext ctx, IPen pen, Vector2 vStart, Vector2 vDest, double dHeadLen, double dHeadAngleRad)
    {
      ctx.DrawLine(pen, vStart, vDest);

      Vector2 delta = vDest - vStart;
      Vector2 backHead = -delta * dHeadLen / delta.Length();

      Matrix2 rotLeft = Matrix2.Rotation(dHeadAngleRad);
      Matrix2 rotRight = Matrix2.Rotation(-dHeadAngleRad);

      Vector2[] arrow = new[] { vDest, vDest + rotLeft * backHead, vDest + rotRight * backHead };
      ctx.FillPoly(pen.GetBrush(), arrow);
    }
  } // class PlotAxis

  public static class Util
  {
    public static IEnumerable<UInt32> CyclicEnum(params UInt32[] uis)
    {
      while(true)
      {
        foreach (var ui in uis)
        {
          yield return ui;
        }
      }
    }
  }

} // ns PELTELOR.ElreVia.FPlot
