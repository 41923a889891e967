using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
	//-------------------------------------------------------------------------
	// FPlotControl

	public class FPlotControl : UserControl
	{
		// construction/destruction
		public FPlotControl()
		{
			m_scaler = new YAutoScaler(new Interval(0, 1));
			m_driver = new DisplayDriverSimple();
			m_ps = new PlotSheet(new Vector2(100, 100), m_scaler, m_driver, false);
			m_bDuringUpdate = false;

			m_aX = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Horz), new Vector2(0, 0), 1, m_driver);
			m_aYCommon = new PlotAxis(new PlotAxisConfig(PlotAxisConfig.EType.Vert), new Vector2(0, 0), 1, m_driver);
			m_aYs = new List<PlotAxis>();
			m_plotConfigs = new List<PlotConfig>();
			m_plotDiagConfigs = new List<PlotDiagramConfig>();
			m_diagCommon = new PlotDiagram(new PlotDiagramConfig(), m_aX, m_aYCommon, m_driver, false);

			m_ps.AddDiagram(m_diagCommon);
			m_ps.AddAxis(m_aX);
			m_ps.AddAxis(m_aYCommon);

			m_mode = ChannelMode.Single;
			m_iBorderLeft = 70;
			m_sw = new Stopwatch();
			m_dFPS = 0.0;

			InitializeComponent();
		}

		// "Clean Up All Resources Being Used"
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_diagCommon.Dispose();
				m_aX.Dispose();
				m_aYCommon.Dispose();

				foreach (PlotAxis a in m_aYs)
				{
					a.Dispose();
				}
				m_aYs.Clear();

				m_plotConfigs.Clear();
				m_driver.Dispose();

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		// disables/enables automatic scaling of axes and layout of the control
		// (automatic scaling takes place in method EndUpdate);
		// Use this methods together in case that you have performance problems
		// and want to make a lot of updates to the control in a row,
		// in example while you are initializing it
		public void BeginUpdate()
		{
			m_bDuringUpdate = true;
		}

		public void EndUpdate()
		{
			m_bDuringUpdate = false;
			UpdateLayout();
			ScaleAxes();
		}

		// ChannelMode

		public bool MultiChannel
		{
			get
			{
				return m_mode == ChannelMode.Multi;
			}
			set
			{
				if (value != MultiChannel)
				{
					ChangeChannelMode(value ? ChannelMode.Multi : ChannelMode.Single);
				}
			}
		}

		public bool MixedChannel
		{
			get
			{
				return m_mode == ChannelMode.Mixed;
			}
			set
			{
				if (value != MixedChannel)
				{
					ChangeChannelMode(value ? ChannelMode.Mixed : ChannelMode.Single);
				}
			}
		}


		// Layout

		// set size of space at the left of control: For aligning vert. axes and vert. lines produced
		// with DrawVLine with different instances of FPlotControl
		public void SetLeftBorder(int iBorder)
		{
			if (iBorder < 0)
			{
				throw new ArgumentException("Negative space");
			}

			m_iBorderLeft = iBorder;
		}




		//-------------
		// change between ChannelModes: The user gets the same content
		// in the FPlotControl as before, only in a different layout;
		// the functions for switching between the modes are
		// called from ChangeChannelMode only.

		private void ChangeChannelMode(ChannelMode newMode)
		{
			if (newMode == m_mode)
			{
				return;
			}

			switch (m_mode)
			{
				case ChannelMode.Single:
					{
						if (newMode == ChannelMode.Multi)
							SingleToMultiChannel();
						else if (newMode == ChannelMode.Mixed)
							SingleToMultiChannel();
						break;
					}

				case ChannelMode.Multi:
					{
						if (newMode == ChannelMode.Single)
							MultiToSingleChannel();
						break;
					}

				case ChannelMode.Mixed:
					{
						if (newMode == ChannelMode.Single)
							MixedToSingleChannel();
						else if (newMode == ChannelMode.Multi)
							MixedToMultiChannel();
						break;
					}
			}

			m_mode = newMode;
			UpdateLayout();
			ScaleAxes();
		}

		// Those functions only rebuild the content of FPlotControl
		// from one ChannelMode to another, but only if the content
		// was correct before switching.

		// (SingleToMixed equals SingleToMulti)
		private void SingleToMultiChannel()
		{
			// old content: All plots in one single diagram (m_diagCommon).
			// new content: Its moved to the multidiagram;
			//              Number of diagrams: Number of diagrams in m_plotDiagConfigs.
			// Precondition: Number of diagrams == number of PlotConfigs

			m_ps.RemoveAllDiagrams();
			m_ps.RemoveAllAxes();
			m_ps.AddAxis(m_aX);

			m_diagCommon.RemoveAllPlots();

			Debug.Assert(m_aYs.Count == m_plotConfigs.Count);

			for (int i = 0; i != m_aYs.Count; ++i)
			{
				m_ps.AddAxis(m_aYs[i]);
				var pdNew = new PlotDiagram(m_plotDiagConfigs[i], m_aX, m_aYs[i], m_driver, false);
				pdNew.AddPlot(m_plotConfigs[i]);
				m_ps.AddDiagram(pdNew);
			}
		}

		// (MixedToSingle goes through MixedToMulti to MultiToSingle)
		private void MultiToSingleChannel()
		{
			// old content: Several diagrams, one for each channel.
			// new content: One diagram with various plots.

			m_ps.RemoveAllDiagrams();
			m_ps.RemoveAllAxes();
			m_ps.AddAxis(m_aX);
			m_ps.AddAxis(m_aYCommon);
			foreach (var pc in m_plotConfigs)
			{
				m_diagCommon.AddPlot(pc);
			}
			m_ps.AddDiagram(m_diagCommon);
		}

		private void MixedToSingleChannel()
		{
			MixedToMultiChannel();
			MultiToSingleChannel();
		}

		private void MixedToMultiChannel()
		{
			// old content: 1..n diagrams with 0..n plots each.
			// new content: Each plot in its own diagram.


			// extract plot configs
			LList<Tuple<PlotConfig, PlotAxis, PlotDiagramConfig>> a = new LList<Tuple<PlotConfig, PlotAxis, PlotDiagramConfig>>();
			foreach (PlotDiagram pdOld in m_ps.Diagrams)
			{
				foreach (Plot p in pdOld.Plots)
				{
					a.Add(new Tuple<PlotConfig, PlotAxis, PlotDiagramConfig>(p.Config, pdOld.AxisY, pdOld.Config));
				}
			}

			m_ps.RemoveAllDiagrams();
			m_ps.RemoveAllAxes();
			m_ps.AddAxis(m_aX);

			foreach (PlotAxis aOld in m_aYs)
			{
				aOld.Dispose();
			}
			m_aYs.Clear();
			m_plotConfigs.Clear();
			m_plotDiagConfigs.Clear();

			// build new axes and plots from extracted plot configs and axis configs
			foreach (var t in a)
			{
				PlotAxis aNew = new PlotAxis(t.Item2.Config, new Vector2(0.0, 0.0), 1.0, m_driver);
				m_aYs.Add(aNew);
				m_plotConfigs.Add(t.Item1);
				m_plotDiagConfigs.Add(t.Item3);
				m_ps.AddAxis(aNew);
				PlotDiagram pdNew = new PlotDiagram(t.Item3, m_aX, aNew, m_driver, false);
				pdNew.AddPlot(t.Item1);
				m_ps.AddDiagram(pdNew);
			}
		}

		// changes the scaler of the sheet, updates the plot layout
		public void ScaleAxes()
		{
			if (m_bDuringUpdate)
			{
				return;
			}

			m_ps.ScaleAxes();
			Invalidate();
		}

		// X-AXIS CONFIG

		// common X-axis config (used in single/mixed channel mode)
		public void SetCommonXAxisConfig(PlotAxisConfig ac)
		{
			m_aX.SetConfig(ac);
			Invalidate();
		}

		// Y-AXIS CONFIG

		// common Y-axis config (used in single/mixed channel mode)
		public void SetCommonYAxisConfig(PlotAxisConfig ac)
		{
			m_aYCommon.SetConfig(ac);
			Invalidate();
		}

		// PLOT (AND DIAGRAM) CONFIG

		// sets the common diagram config
		public void SetCommonDiagramConfig(PlotDiagramConfig pdc)
		{
			m_diagCommon.SetConfig(pdc);
			Invalidate();
		}

		// sets the scaler for all plots
		public void ChangeScaler(IAxisScaler scaler)
		{
			m_ps.ChangeScaler(scaler);
			if (!m_bDuringUpdate)
			{
				ScaleAxes();
			}
		}

		// PLOTS

		// deletes all plots in the FPlotControl
		public void RemoveAllPlots()
		{
			m_ps.RemoveAllDiagrams();
			m_ps.RemoveAllAxes();
			m_diagCommon.RemoveAllPlots();

			foreach (PlotAxis a in m_aYs)
			{
				a.Dispose();
			}
			m_aYs.Clear();

			m_plotConfigs.Clear();
			m_plotDiagConfigs.Clear();
			m_ps.AddAxis(m_aX);

			if (!UsingSeveralChannels)
			{
				m_ps.AddAxis(m_aYCommon);
				m_ps.AddDiagram(m_diagCommon);
			}

			UpdateLayout();
		}

		// adds a plot to the FPlotControl (single or multi channel mode)
		public int AddPlot(PlotAxisConfig ac, PlotConfig pc, PlotDiagramConfig pdc)
		{
			if (ac == null || pc == null || pc.pd == null || pc.pen == null)
			{
				throw new ArgumentNullException("AddPlot");
			}

			if (ac.etType != PlotAxisConfig.EType.Vert)
			{
				throw new ArgumentException("Expected a vertical axis");
			}

			if (MixedChannel)
			{
				throw new InvalidOperationException("This method is not supported in MixedChannelMode.");
			}

			PlotAxis a = new PlotAxis(ac, new Vector2(0.0, 0.0), 1.0, m_driver);
			m_aYs.Add(a);

			if (MultiChannel)
			{
				PlotDiagram d = new PlotDiagram(pdc, m_aX, a, m_driver, false);
				d.AddPlot(pc);
				m_ps.AddAxis(a);
				m_ps.AddDiagram(d);
			}
			else
			{
				m_diagCommon.AddPlot(pc);
			}

			// store configs for easier control when switching modes
			m_plotConfigs.Add(pc);
			m_plotDiagConfigs.Add(pdc);

			UpdateLayout();
			ScaleAxes();
			return m_plotConfigs.Count - 1;
		}

		// adds a diagram (mixed channel mode plus empty plot) to the FPlotControl
		public int AddDiagram(PlotAxisConfig ac, PlotDiagramConfig pdc)
		{
			if (ac == null)
			{
				throw new ArgumentNullException("AddDiagram");
			}

			if (ac.etType != PlotAxisConfig.EType.Vert)
			{
				throw new ArgumentException("Expected a vertical axis");
			}

			if (!MixedChannel)
			{
				throw new InvalidOperationException("This method is only supported in MixedChannelMode.");
			}

			PlotAxis a = new PlotAxis(ac, new Vector2(0.0, 0.0), 1.0, m_driver);
			m_aYs.Add(a);

			PlotDiagram d = new PlotDiagram(pdc, m_aX, a, m_driver, false);
			m_ps.AddAxis(a);
			m_ps.AddDiagram(d);

			// store configs for easier control when switching modes
			m_plotDiagConfigs.Add(pdc);

			UpdateLayout();
			ScaleAxes();
			return m_ps.Diagrams.Count - 1;
		}

		// adds a plot to an existing diagram
		public int AddPlot(PlotConfig pc, int diagramIndex)
		{
			if (pc == null || pc.pd == null || pc.pen == null)
			{
				throw new ArgumentNullException("AddPlot");
			}

			if (!MixedChannel)
			{
				throw new InvalidOperationException("This method is only supported in MixedChannelMode.");
			}

			if (diagramIndex < 0 || diagramIndex >= m_ps.Diagrams.Count)
			{
				throw new ArgumentOutOfRangeException("diagramIndex");
			}

			m_ps.Diagrams[diagramIndex].AddPlot(pc);
			m_plotConfigs.Add(pc);

			UpdateLayout();
			ScaleAxes();
			return m_plotConfigs.Count - 1;
		}



		public int NumPlots
		{
			get
			{
				return m_plotConfigs.Count;
			}
		}

		public int NumDiagrams
		{
			get { return m_ps.Diagrams.Count; }
		}

		public PlotDiagram GetDiagram(int index)
		{
			return m_ps.Diagrams[index];
		}

		#region plot selection management

		// gets/sets the index of the selected plot
		// -1 is returned if no plot is selected
		// Only 1 plot is selected at a time
		public int GetSelectedPlot()
		{
			int iDiag = GetSelectedDiagram();
			if (iDiag < 0)
			{
				return iDiag;
			}
			return FirstPlotIndexInDiagram(iDiag);
		}

		public int GetSelectedDiagram()
		{
			IList<PlotDiagram> lD = m_ps.Diagrams;
			for (int i = 0; i != lD.Count; ++i)
			{
				if (lD[i].Selected)
				{
					return i;
				}
			}

			return -1;
		}

		public void SelectDiagram(int iDiagram)
		{
			IList<PlotDiagram> lD = m_ps.Diagrams;
			for (int i = 0; i != lD.Count; ++i)
			{
				lD[i].Selected = (i == iDiagram);
			}
			Invalidate(); // calls OnPaint
		}

		public void SelectPlot(int iPlot)
		{
			int i = 0;
			for (int d = 0; d < m_ps.Diagrams.Count; d++)
			{
				i += m_ps.Diagrams[d].Plots.Count();
				if (i > iPlot)
				{
					SelectDiagram(d);
					return; 
				}
			}
		}

		#endregion // #region plot selection management


		// -1, if no diagram available
		public int GetDiagramAt(int x, int y)
		{

			IList<PlotDiagram> lD = m_ps.Diagrams;
			for (int i = 0; i != lD.Count; ++i)
			{
				if (IsIn(lD[i], new Vector2(x, y)))
				{
					return i;
				}
			}
			return -1;
		}

		// -1, if no plot available
		public int GetPlotAt(int x, int y)
		{
			int i = GetDiagramAt(x, y);
			if (i < 0)
			{
				return -1;
			}

			return FirstPlotIndexInDiagram(i);
		}

		private static bool IsIn(PlotDiagram diag, Vector2 v)
		{
			Vector2 p1 = diag.MinCorner;
			Vector2 p2 = p1 + diag.Size;
			return p1.x <= v.x && v.x < p2.x &&
			       p1.y <= v.y && v.y < p2.y;
		}

		// X- and Y-AXES

		public PlotAxis XAxis
		{
			get
			{
				return m_aX;
			}
		}

		public PlotAxis YAxisCommon
		{
			get
			{
				return m_aYCommon;
			}
		}

		// the y axis of the diagram that holds the plot; plots count in diagram order, as in SelectPlot
		public PlotAxis GetYAxis(int iPlot)
		{
			int i = 0;
			foreach (PlotDiagram d in m_ps.Diagrams)
			{
				i += d.Plots.Count();
				if (i > iPlot)
				{
					return d.AxisY;
				}
			}
			throw new ArgumentOutOfRangeException("iPlot");
		}

		// DRAWING

		// draws a vertical line using the coordinates of m_aX;
		// suitable to visualize the bias of cursors
		public void DrawVLine(System.Drawing.Graphics g, Pen pen, double dX)
		{
			DrawVLine(g, 0, m_aX, pen, dX);
		}

		// generic version of the same function,
		// may be used with two or more instances of FPlotControl
		// in this case, the value iBorderTop is the top of
		// the first FPlotControl
		public static void DrawVLine(System.Drawing.Graphics g, int iBorderTop, PlotAxis aX, Pen pen, double dX)
		{
			if (aX.MinVal <= dX && dX <= aX.MaxVal)
			{
				Vector2 v = aX.AxisToGlobal(dX);

				int iX = (int)Math.Round(v.x);
				g.DrawLine(pen, iX, iBorderTop, iX, (int)aX.Pos.y);
			}
		}

		protected override void OnResize(EventArgs ea)
		{
			base.OnResize(ea);

			int iW = ClientSize.Width;
			int iH = ClientSize.Height;

			m_ps.Resize(new Vector2(iW, iH));
			UpdateLayout();
		}


		private void UpdateLayout()
		{
			if (m_bDuringUpdate)
			{
				return;
			}

			int iN = m_aYs.Count;
			// no layout if using several channels, but none is available (timing problem)
			if (UsingSeveralChannels && iN == 0)
			{
				return;
			}


			int iW = this.ClientSize.Width;
			int iH = this.ClientSize.Height;

			// timing problem: also no layout, if plot wouldn't be visible at all
			if (iW <= m_iBorderLeft)
			{
				return;
			}

			int iYTop = iH - BORDER_BOTTOM;

			if (UsingSeveralChannels)
			{
				int iDHght = (iYTop - (iN - 1) * SPACE_BETWEEN_DIAGRAMS) / iN;
				iDHght = Math.Max(MIN_DIAGRAM_HEIGHT, iDHght);

				int iY = 0;
				int i = 0;

				// layout for visible diagrams
				for (; i != iN; ++i)
				{
					if (iY + iDHght + BORDER_BOTTOM > iH)
					{
						break;
					}

					int iY2 = iY + iDHght;
					m_aYs[i].SetPos(new Vector2(m_iBorderLeft, iY2));
					m_aYs[i].SetLength(iDHght - 1);
					if (i + 1 != iN)
					{
						iY2 += SPACE_BETWEEN_DIAGRAMS;
					}
					iY = iY2;
				}

				// plots can't be drawn -> disable them
				for (; i != iN; ++i)
				{
					m_aYs[i].SetPos(new Vector2(0, 0));
					m_aYs[i].SetLength(0);
				}
			}
			else
			{
				m_aYCommon.SetPos(new Vector2(m_iBorderLeft, iYTop));
				m_aYCommon.SetLength(Math.Max(0, iYTop - 1));
			}

			// x-axis: also used in single channel mode
			m_aX.SetPos(new Vector2(m_iBorderLeft, iH - BORDER_BOTTOM));
			m_aX.SetLength(Math.Max(0, iW - (m_iBorderLeft + 1))); // workaround: +1 so that the axis ends inside the control

			Invalidate(); // OnPaint(...)
		}

		public int MinimumHeight
		{
			get
			{
				if (UsingSeveralChannels)
				{
					int iN = m_aYs.Count;
					return iN * MIN_DIAGRAM_HEIGHT + Math.Max(0, iN - 1) * SPACE_BETWEEN_DIAGRAMS + BORDER_BOTTOM;
				}
				return MIN_DIAGRAM_HEIGHT + BORDER_BOTTOM;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!m_bDuringUpdate)
			{
				m_sw.Restart();

				using (IDrawContext dc = m_driver.BeginDrawing(ClientSize.Width, ClientSize.Height, e.Graphics))
				{
					dc.SetClipRect(FromRectangle(e.ClipRectangle));
					m_ps.Draw(dc);
				}

				base.OnPaint(e);

				m_sw.Stop();
				double dSecs = m_sw.ElapsedMilliseconds / 1000.0;
				double dFPS = (dSecs == 0.0 ? 0.0 : 1.0 / dSecs);
				m_dFPS = (m_dFPS * 0.9) + (dFPS * 0.1);
			}
		}

		private static Rect FromRectangle(Rectangle r)
		{
			return new Rect(new Vector2(r.X, r.Y), new Vector2(r.Width, r.Height));
		}

		public double FPS
		{
			get { return m_dFPS; }
		}

		protected override bool IsInputKey(Keys key)
		{
			return true;
		}

		// ------------------------------------------------------------------------
		// helper

		private bool UsingSeveralChannels
		{
			get { return m_mode != ChannelMode.Single; }
		}

		private int FirstPlotIndexInDiagram(int diag)
		{
			Debug.Assert(diag < m_ps.Diagrams.Count, "diag < m_ps.Diagrams.Count");
			int retVal = 0;
			for (int i = 0; i < diag; i++)
			{
				retVal += m_ps.Diagrams[i].Plots.Count();
			}
			return retVal;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "FPlotControl";
			this.Size = new System.Drawing.Size(533, 505);
			this.ResumeLayout(false);
		}

		// ------------------------------------------------------------------------
		// implementation

		private enum ChannelMode
		{
			Single = 0,
			Multi = 1,
			Mixed = 2,
		}

		private PlotSheet m_ps;
		private IDisplayDriver m_driver;
		private YAutoScaler m_scaler;
		private bool m_bDuringUpdate;
		private PlotAxis m_aX;
		private PlotAxis m_aYCommon;
		private PlotDiagram m_diagCommon;
		private List<PlotAxis> m_aYs;
		private List<PlotConfig> m_plotConfigs;
		private List<PlotDiagramConfig> m_plotDiagConfigs;
		private ChannelMode m_mode;
		private int m_iBorderLeft;
		private Stopwatch m_sw;
		private double m_dFPS;

		private const int BORDER_TOP = 0;
		private const int BORDER_RIGHT = 0;
		private const int BORDER_BOTTOM = 30;
		private const int SPACE_BETWEEN_DIAGRAMS = 10;
		private const int MIN_DIAGRAM_HEIGHT = 80;

		private IContainer components;
	}
}
