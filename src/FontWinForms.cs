/*
 * Wraps a GDI+ Font built from a FontConfig; the name, size and style are read back from that
 * Font.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    internal class FontWinForms : IFont
    {
        Font m_font;
        public FontWinForms(FontConfig fc)
        {
            // Flags are cast straight to FontStyle, so their bits must match FontStyle's values;
            // the Flags property converts back the same way.
            FontStyle style = (FontStyle)fc.Flags;
            m_font = new Font(fc.Name, fc.Size, style);
        }

        public object Clone()
        {
            return new FontWinForms(new FontConfig(Name, Size, Flags));
        }

        public void Dispose()
        {
            if (m_font != null)
            {
                m_font.Dispose();
                m_font = null;
            }
        }


        public string Name
        {
            get
            {
                return m_font.Name;
            }
        }

        public float Size
        {
            get
            {
                return m_font.Size;
            }
        }

        internal Font GetFontInternal()
        {
            // Returns the Font itself. DrawContextSimple keeps it for deferred text, so it must
            // stay undisposed until that context is disposed.
            return m_font;
        }

        public FontStyleFlags Flags
        {
            get
            {
                return (FontStyleFlags)m_font.Style;
            }
        }
    }
}
