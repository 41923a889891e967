/*
 * Immutable value holders that describe how to stroke lines and how to render text. PenConfig
 * pairs a color with a dashing style and defaults to solid black. FontConfig pairs a font name and
 * size with style flags. Neither class checks its input, so a null name or a non-positive size is
 * stored as given.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
	//-------------------------------------------------------------------------
	// PenConfig

	public class PenConfig
	{
		// construction
		public PenConfig()
			: this(Color.Black, EDashing.Solid)
		{
		}

		/// <summary>
		/// The values are set only here, and no member changes them afterwards.
		/// </summary>
		public PenConfig(Color col, EDashing dashing)
		{
			m_col = col;
			m_dashing = dashing;
		}

		// ------------------------------------------------------------------------
		// implementation

		public Color Color { get { return m_col; } }

		public EDashing Dashing { get { return m_dashing; } }

		private Color m_col;
		private EDashing m_dashing;
	}

	//-------------------------------------------------------------------------
	// FontConfig

	public class FontConfig
	{
		public FontConfig(string stName, float fSize, FontStyleFlags flags)
		{
			m_stName = stName;
			m_fSize = fSize;
			m_flags = flags;
		}

		// ------------------------------------------------------------------------
		// implementation

		public string Name { get { return m_stName; } }

		public float Size { get { return m_fSize; } }

		public FontStyleFlags Flags { get { return m_flags; } }

		private string m_stName;
		private float m_fSize;
		private FontStyleFlags m_flags;
	}
}
