using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
  // Drawing driver interface ==========================================

  // Abstraction for a device context object (pen, brush, etc.)
  public interface IDisplayDriver : IDisposable
  {
    IDrawContext BeginDrawing(Int32 iWidth, Int32 iHeight, Graphics g);

    IPen        CreatePen(PenConfig pc);
    IBrush      CreateSolidBrush(Color col);
    IFont       CreateFont(FontConfig fc);
  } // interface IDisplayDriver

  // Describes line drawing parameters.
  public interface IPen : IDisposable, ICloneable
  {
    Color Color { get; set; }
    EDashing Dashing { get; set; }
    IBrush GetBrush();
    void ApplyConfig(PenConfig penConfig);
  } // interface IPen

  // Describes area filling parameters.
  public interface IBrush : IDisposable, ICloneable
  {
    Color Color { get; set; }
  } // interface IBrush

  // Handle to a font resource.
  // Explicit parameter access is neccessary rather than using pure System.Drawing.Font.
  public interface IFont : IDisposable, ICloneable
  {
    String    Name  { get; }
    Single    Size  { get; }
    FontStyleFlags Flags { get; }
  } // interface IFont

  // Abstraction of a device context. Could also be device independend 
  // (e.g. a scalable vector preview).
  public interface IDrawContext : IDisposable
  {
    void Clear(Color col);
    void DrawLine(IPen pen, Vector2 src, Vector2 dst);
    Vector2 GetTextSize(String stText, IFont font);
    void DrawText(String stText, Vector2 p, IFont font, IBrush brush);

    void FillRect(IBrush brush, Rect r);
    void FillPoly(IBrush brush, IList<Vector2>points);
    void DrawPoly(IPen pen, IList<Vector2> points);

    void SetClipRect(Rect rClip);
    Rect GetClipRect();
  }

  // Plot data user interface ==========================================

  public interface IPlotData
  {
    Int32 Count { get; }
    Vector2 Get(int idx);
    void SetXRange(Interval iXRange);
    Interval ComputeMinMaxY();
    string GetErrorText();
  } // interface IPlotData

  interface IPlotDrawer : IDisposable
  {
    void Draw(IDrawContext ctx, CSTransform2D tAxes, PlotConfig cfg);
  }

  interface ISamplePointDrawer : IDisposable
  {
    void DrawSamplePoint(IDrawContext ctx, Vector2 vCurSheet, Color col);
  }

  // Every plot diagram has at least one y axis.
  public interface IAxisScaler
  {
    void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags);
  }

  // Enums =============================================================

  public enum EDashing { Solid, Dash, Dot };

  [Flags]
  public enum FontStyleFlags : ushort
  {
    Regular = 0,
    Bold = 1,
    Italic = 2,
    Underline = 4,
    StrikeOut = 8
  }

  enum EWarningRegion { Above, InRange, Below }

  static class PLOT_CONST
  {
    public const double MIN_DIST = 4;
  }

  public delegate void Proc();

  public delegate String TValueToStr(double dT, double dTickDist);
}
