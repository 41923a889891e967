using System;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
  /// <summary>
  /// Markierung in der Darstellung
  /// </summary>
  public class FCursor
  {
    internal const int ARROW_SIZE = 8; // Pfeil der Cursormarkierung

    //============================================================================
    public FCursor(int iXCoordinate, PlotAxis aX, Proc redraw)
    {
      Debug.Assert(aX != null && redraw != null );

      m_aX = aX;
      // Must come after m_aX is set, because clamping reads the axis position and length; no
      // redraw is triggered during construction.
      SetCursor( iXCoordinate );
      m_redraw = redraw;
      m_bInDrag = false;
      m_bSelected = false;
    }

    //---<Operations>---------------------------------------------------------------
    public double GetXValue()
    {
      // The y component is irrelevant here; only the x pixel is mapped to an axis value.
      return m_aX.GlobalToAxis( new Vector2( m_iXCoordinate, 0 ) );
    }

    /// <summary>
    /// Bewegt den Cursor auf die neue Position. Falls erforderlich, wird ein
    /// Neuzeichnen dieses Plots angestossen.
    /// </summary>
    /// <param name="iXCoordinate">Neue X-Koordinaten der Position. Der Parameter
    /// bezieht sich auf die PlotAxis, die diesem Cursor zugeordnet ist,</param>
    public void MoveCursor( int iXCoordinate )
    {
      SetCursor( iXCoordinate );
      m_redraw();
    }

    /// <summary>
    /// Hit test covers only the triangle's bounding box, 2*ARROW_SIZE wide and ARROW_SIZE tall, at
    /// the top edge; the vertical line is not hit-testable.
    /// </summary>
    public bool Contains( int iX, int iY )
    {
      return 0 <= iY && iY <= ARROW_SIZE
        && m_iXCoordinate - ARROW_SIZE <= iX && iX <= m_iXCoordinate + ARROW_SIZE;
    }

    /// <summary>
    /// Clamps the pixel position into the axis span, rounding inward so the cursor never sits
    /// outside it. Example: Pos.x 10.4, Length 100 gives range 11..110, so 5 becomes 11 and 200
    /// becomes 110.
    /// </summary>
    private void SetCursor( int iXCoordinate )
    {
      int xLow, xHigh;

      xLow = (int)Math.Ceiling( m_aX.Pos.x );
      xHigh = (int)Math.Floor( m_aX.Pos.x + m_aX.Length );
      m_iXCoordinate = Math.Min( Math.Max( iXCoordinate, xLow ), xHigh );
    }

    public int GetXCoord()
    {
      return m_iXCoordinate;
    }

    //---<Selected>-----------------------------------------------------------------
    public bool Selected
    {
      get { return m_bSelected; }
    }

    public void SetSelected( bool bSelected )
    {
      m_bSelected = bSelected;
    }

    //---<InDrag>-----------------------------------------------------------------
    public bool InDrag
    {
      get { return m_bInDrag; }
    }

    /// <summary>
    /// Drag state changes the line's dashing, so a redraw is requested.
    /// </summary>
    public void StartDrag()
    {
      m_bInDrag = true;
      m_redraw();
    }

    public void StopDrag()
    {
      m_bInDrag = false;
      m_redraw();
    }

    //---<Draw>---------------------------------------------------------------------
    public void Draw( IDrawContext ctx, IPen pen )
    {
      pen.Dashing = InDrag ? EDashing.Dash : EDashing.Solid;
      // Line starts below the triangle tip and runs down to the axis.
      ctx.DrawLine( pen, new Vector2( GetXCoord(), ARROW_SIZE), new Vector2( GetXCoord(), m_aX.Pos.y ) );
      
      // The pen is shared with the caller, so its colour is restored after the triangle; the
      // dashing set above is left changed.
      Color cSave = pen.Color;
      pen.Color = Selected ? Color.Black : Color.DarkGray;
      DrawTriangle( ctx, pen.GetBrush(),
        new Vector2( GetXCoord()+ARROW_SIZE, 0 ),
        new Vector2( GetXCoord()-ARROW_SIZE, 0 ),
        new Vector2( GetXCoord(), ARROW_SIZE ) );
      pen.Color = cSave;
    }

    private static void DrawTriangle( IDrawContext ctx, IBrush brush, Vector2 v1, Vector2 v2, Vector2 v3 )
    {
      Vector2[] points = { v1, v2, v3 };
      ctx.FillPoly( brush, points );
    }

    //---<Members>------------------------------------------------------------------
    private PlotAxis m_aX; // X-Achse, auf der sich die Markierung befindet
    private int m_iXCoordinate; // X-Koordinate der Markierung
    private Proc m_redraw; // das Zeichnen anstossen

    private bool m_bInDrag; // Cursor wird mit der Maus verschoben
    private bool m_bSelected; // dieser Cursor ist umgebender Grafik ausgewählt
  }
}
