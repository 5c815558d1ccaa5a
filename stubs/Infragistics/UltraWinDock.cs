// Stand-in for Infragistics.Win.UltraWinDock (the commercial Infragistics docking panes), which cannot be
// had here. Only the members that 003_PhoneCtlDesigner calls. EndInit lays out each docked area: the
// first pane fills the area, the others sit below it behind a splitter; a tab group pane becomes a
// TabControl with one page per control pane, a control pane a panel with its caption. Floating areas,
// pinning and auto-hide are not drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
	public enum DockedLocation { DockedLeft, DockedRight, DockedTop, DockedBottom, Floating }
	public enum CaptionStyle { VSNet }
	public enum ChildPaneStyle { TabGroup }

	public class DockablePaneBase
	{
		public Size Size { get; set; }
	}

	public class PanesCollection
	{
		internal List<DockablePaneBase> m_aPanes = new List<DockablePaneBase>();
		public void AddRange(DockablePaneBase[] pi_aPanes) { m_aPanes.AddRange(pi_aPanes); }
	}

	public class DockableControlPane : DockablePaneBase
	{
		public DockableControlPane(Guid pi_oId, Guid pi_oFloatingId, int pi_iFloatingIndex, Guid pi_oDockedId, int pi_iDockedIndex) { }
		public Control Control { get; set; }
		public Rectangle OriginalControlBounds { get; set; }
		public string Text { get; set; }
	}

	public class DockableGroupPane : DockablePaneBase
	{
		public DockableGroupPane(Guid pi_oId, Guid pi_oFloatingId, int pi_iFloatingIndex, Guid pi_oDockedId, int pi_iDockedIndex) { }
		public ChildPaneStyle ChildPaneStyle { get; set; }
		public PanesCollection Panes { get; } = new PanesCollection();
	}

	public class DockAreaPane : DockablePaneBase
	{
		private DockedLocation m_iLocation;
		public DockAreaPane(DockedLocation pi_iLocation, Guid pi_oId) { m_iLocation = pi_iLocation; }
		public DockedLocation DockedLocation { get { return m_iLocation; } }
		public Guid DockedBefore { get; set; }
		public PanesCollection Panes { get; } = new PanesCollection();
		public int SelectedTabIndex { get; set; }
		public Point FloatingLocation { get; set; }
	}

	public class DockAreasCollection
	{
		internal List<DockAreaPane> m_aAreas = new List<DockAreaPane>();
		public void AddRange(DockAreaPane[] pi_aAreas) { m_aAreas.AddRange(pi_aAreas); }
	}

	/// <summary>
	/// Base of the manager's controls: a panel that knows its manager.
	/// </summary>
	public class DockControlBase : Panel
	{
		public UltraDockManager Owner { get; set; }
	}

	public class UnpinnedTabArea : DockControlBase { }
	/// <summary>
	/// Shows an unpinned pane; panes are not unpinned here, so it stays hidden.
	/// </summary>
	public class AutoHideControl : DockControlBase
	{
		public AutoHideControl() { Visible = false; }
	}
	public class DockableWindow : DockControlBase { }
	public class WindowDockingArea : DockControlBase { }

	public class UltraDockManager : Component, ISupportInitialize
	{
		public UltraDockManager(IContainer pi_oContainer) { pi_oContainer.Add(this); }

		public UIElementButtonStyle CaptionButtonStyle { get; set; }
		public CaptionStyle CaptionStyle { get; set; }
		public DockAreasCollection DockAreas { get; } = new DockAreasCollection();
		public Control HostControl { get; set; }
		public bool ShowCloseButton { get; set; }
		public bool ShowPinButton { get; set; }
		public int SplitterBarWidth { get; set; }

		public void BeginInit() { }

		/// <summary>
		/// Lays out every docked area inside the docking area that holds its controls.
		/// </summary>
		public void EndInit()
		{
			foreach (DockAreaPane l_oArea in DockAreas.m_aAreas)
			{
				if (l_oArea.DockedLocation == DockedLocation.Floating || l_oArea.Panes.m_aPanes.Count == 0)
					continue;
				DockablePaneBase l_oFirst = l_oArea.Panes.m_aPanes[0];
				while (l_oFirst is DockableGroupPane)
					l_oFirst = ((DockableGroupPane)l_oFirst).Panes.m_aPanes[0];
				Control l_oHost = ((DockableControlPane)l_oFirst).Control.Parent.Parent;
				List<Control> l_aPanes = new List<Control>();
				foreach (DockablePaneBase l_oPane in l_oArea.Panes.m_aPanes)
					l_aPanes.Add(MakePane(l_oPane));
				l_oHost.Controls.Clear();
				for (int l_iPane = 0; l_iPane < l_aPanes.Count; l_iPane++)
				{
					if (l_iPane > 0)
					{
						l_aPanes[l_iPane].Dock = DockStyle.Bottom;
						l_oHost.Controls.Add(new Splitter() { Dock = DockStyle.Bottom, Height = SplitterBarWidth });
					}
					l_oHost.Controls.Add(l_aPanes[l_iPane]);
				}
			}
		}

		/// <summary>
		/// Builds the control for one pane.
		/// </summary>
		private Control MakePane(DockablePaneBase pi_oPane)
		{
			if (pi_oPane is DockableGroupPane)
			{
				TabControl l_oTabs = new TabControl() { Dock = DockStyle.Fill };
				foreach (DockableControlPane l_oPane in ((DockableGroupPane)pi_oPane).Panes.m_aPanes)
				{
					TabPage l_oPage = new TabPage(l_oPane.Text);
					l_oPane.Control.Dock = DockStyle.Fill;
					l_oPage.Controls.Add(l_oPane.Control);
					l_oTabs.TabPages.Add(l_oPage);
				}
				return l_oTabs;
			}
			DockableControlPane l_oControlPane = (DockableControlPane)pi_oPane;
			Panel l_oPanel = new Panel() { Dock = DockStyle.Fill, Height = pi_oPane.Size.Height };
			l_oControlPane.Control.Dock = DockStyle.Fill;
			l_oPanel.Controls.Add(l_oControlPane.Control);
			l_oPanel.Controls.Add(new Label() { Text = l_oControlPane.Text, Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText });
			return l_oPanel;
		}
	}
}
