/*
 * Direct GDI+ back-end factory: each BeginDrawing wraps g in a new DrawContextWinForms and ignores
 * the size, and pens, brushes and fonts wrap GDI+ objects. There is no buffer, so Dispose has
 * nothing to free.
 */
using System;

namespace PELTELOR.ElreVia.FPlot
{
    public class DisplayDriverWinForms : IDisplayDriver
    {
        #region IDisplayDriver Members

        public IDrawContext BeginDrawing(int iWidth, int iHeight, System.Drawing.Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            return new DrawContextWinForms(g);
        }

        public void Dispose() { }

        public IPen CreatePen(PenConfig pc)
        {
            return new PenWinForms(pc);
        }

        public IBrush CreateSolidBrush(System.Drawing.Color col)
        {
            return new BrushWinForms(col);
        }

        public IFont CreateFont(FontConfig fc)
        {
            return new FontWinForms(fc);
        }

        #endregion
    }
}
