// Stand-in for Infragistics.Win.UltraWinToolbars (the commercial Infragistics toolbars and menus), which
// cannot be had here. It draws the toolbars with WinForms ToolStrips: the main menu bar as a MenuStrip,
// the other toolbars as ToolStrips in the top dock area, popup tools as drop-down menus. Only the
// members that 003_PhoneCtlDesigner calls.
// Tools are declared twice, as in the real component: once as instances on the toolbars and popups, once
// as root tools in UltraToolbarsManager.Tools that carry the shared props (caption, image, shortcut,
// enabled). EndInit joins each instance to the root tool of its key, so all tools of one key share one
// SharedProps; Caption, Enabled and Checked changes show on every instance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum ToolbarStyle { OfficeXP }
	public enum MenuAnimationStyle { Slide }
	public enum StateButtonMenuDisplayStyle { DisplayToolImage }
	public enum ToolDisplayStyle { Default, TextOnlyAlways, ImageAndText }
	public enum DropDownArrowStyle { Standard, Segmented }
	public enum DockedPosition { Left, Right, Top, Bottom }

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		private ToolBase m_oTool;
		public ToolClickEventArgs(ToolBase pi_oTool) { m_oTool = pi_oTool; }
		public ToolBase Tool { get { return m_oTool; } }
	}

	public class AppearancesSmall
	{
		public Appearance Appearance { get; set; }
	}

	/// <summary>
	/// Props shared by all tools of one key; every change is shown on the items drawn for them.
	/// </summary>
	public class SharedProps
	{
		internal List<ToolStripItem> m_aItems = new List<ToolStripItem>();
		private string m_sCaption;
		private bool m_fEnabled = true;
		private bool m_fChecked;

		public string Caption
		{
			get { return m_sCaption; }
			set { m_sCaption = value; foreach (ToolStripItem l_oItem in m_aItems) l_oItem.Text = value; }
		}
		public bool Enabled
		{
			get { return m_fEnabled; }
			set { m_fEnabled = value; foreach (ToolStripItem l_oItem in m_aItems) l_oItem.Enabled = value; }
		}
		internal bool Checked
		{
			get { return m_fChecked; }
			set
			{
				m_fChecked = value;
				foreach (ToolStripItem l_oItem in m_aItems)
				{
					if (l_oItem is ToolStripMenuItem) ((ToolStripMenuItem)l_oItem).Checked = value;
					if (l_oItem is ToolStripButton) ((ToolStripButton)l_oItem).Checked = value;
				}
			}
		}
		public AppearancesSmall AppearancesSmall { get; } = new AppearancesSmall();
		public Shortcut Shortcut { get; set; }
		public ToolDisplayStyle DisplayStyle { get; set; }
		public string ToolTipText { get; set; }
		public bool ShowInCustomizer { get; set; }
	}

	public class InstanceProps
	{
		public bool IsFirstInGroup { get; set; }
		public bool RecentlyUsed { get; set; }
		public DefaultableBoolean Visible { get; set; }
		public ToolDisplayStyle DisplayStyle { get; set; }
	}

	public abstract class ToolBase
	{
		internal SharedProps m_oShared = new SharedProps();
		private InstanceProps m_oInstance = new InstanceProps();
		private string m_sKey;

		protected ToolBase(string pi_sKey) { m_sKey = pi_sKey; }
		public string Key { get { return m_sKey; } }
		public SharedProps SharedProps { get { return m_oShared; } }
		public InstanceProps InstanceProps { get { return m_oInstance; } }
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string pi_sKey) : base(pi_sKey) { }
	}

	/// <summary>
	/// A tool that toggles Checked when clicked, before ToolClick is raised.
	/// </summary>
	public class StateButtonTool : ToolBase
	{
		public StateButtonTool(string pi_sKey, string pi_sOptionSet) : base(pi_sKey) { }
		public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }
		public bool Checked
		{
			get { return m_oShared.Checked; }
			set { m_oShared.Checked = value; }
		}
	}

	public class PopupMenuTool : ToolBase
	{
		private ToolsCollection m_oTools = new ToolsCollection();
		public PopupMenuTool(string pi_sKey) : base(pi_sKey) { }
		public ToolsCollection Tools { get { return m_oTools; } }
		public DropDownArrowStyle DropDownArrowStyle { get; set; }
	}

	public class ToolsCollection : IEnumerable
	{
		internal List<ToolBase> m_aTools = new List<ToolBase>();

		public ToolBase this[string pi_sKey]
		{
			get
			{
				foreach (ToolBase l_oTool in m_aTools)
					if (l_oTool.Key == pi_sKey) return l_oTool;
				throw new KeyNotFoundException(pi_sKey);
			}
		}
		public void AddRange(ToolBase[] pi_aTools) { m_aTools.AddRange(pi_aTools); }
		public IEnumerator GetEnumerator() { return m_aTools.GetEnumerator(); }
	}

	public class ToolbarSettings
	{
		public TextPlacement CaptionPlacement { get; set; }
	}

	public class UltraToolbar
	{
		internal ToolStrip m_oStrip;
		private ToolsCollection m_oTools = new ToolsCollection();
		private bool m_fVisible = true;
		private string m_sKey;

		public UltraToolbar(string pi_sKey) { m_sKey = pi_sKey; }
		public string Key { get { return m_sKey; } }
		public int DockedColumn { get; set; }
		public int DockedRow { get; set; }
		public bool IsMainMenuBar { get; set; }
		public string Text { get; set; }
		public Size FloatingSize { get; set; }
		public ToolbarSettings Settings { get; } = new ToolbarSettings();
		public ToolsCollection Tools { get { return m_oTools; } }
		public bool Visible
		{
			get { return m_fVisible; }
			set { m_fVisible = value; if (m_oStrip != null) { m_oStrip.Visible = value; m_oStrip.Parent.Parent.PerformLayout(); } }
		}
	}

	public class ToolbarsCollection : IEnumerable
	{
		internal List<UltraToolbar> m_aToolbars = new List<UltraToolbar>();

		public UltraToolbar this[string pi_sKey]
		{
			get
			{
				foreach (UltraToolbar l_oToolbar in m_aToolbars)
					if (l_oToolbar.Key == pi_sKey) return l_oToolbar;
				throw new KeyNotFoundException(pi_sKey);
			}
		}
		public void AddRange(UltraToolbar[] pi_aToolbars) { m_aToolbars.AddRange(pi_aToolbars); }
		public IEnumerator GetEnumerator() { return m_aToolbars.GetEnumerator(); }
	}

	/// <summary>
	/// The area of the form where toolbars dock, one row under the other.
	/// </summary>
	public class UltraToolbarsDockArea : Control
	{
		private DockedPosition m_iPosition;
		private UltraToolbarsManager m_oManager;

		public DockedPosition DockedPosition
		{
			get { return m_iPosition; }
			set { m_iPosition = value; Dock = (DockStyle)Enum.Parse(typeof(DockStyle), value.ToString()); }
		}
		public UltraToolbarsManager ToolbarsManager
		{
			get { return m_oManager; }
			set { m_oManager = value; value.m_aDockAreas.Add(this); }
		}

		/// <summary>
		/// Takes the height of the rows (one ToolStripPanel each) that show a toolbar.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int l_iHeight = 0;
			foreach (Control l_oRow in Controls)
			{
				bool l_fShown = false;
				foreach (ToolStrip l_oStrip in l_oRow.Controls)
					l_fShown |= ((UltraToolbar)l_oStrip.Tag).Visible;
				l_oRow.Visible = l_fShown;
				l_iHeight += l_fShown ? l_oRow.Height : 0;
			}
			Height = l_iHeight;
		}
	}

	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		internal List<UltraToolbarsDockArea> m_aDockAreas = new List<UltraToolbarsDockArea>();
		private ToolbarsCollection m_oToolbars = new ToolbarsCollection();
		private ToolsCollection m_oTools = new ToolsCollection();
		private Dictionary<Control, string> m_aContextMenus = new Dictionary<Control, string>();
		private MenuStrip m_oMenuStrip;

		public UltraToolbarsManager(IContainer pi_oContainer) { pi_oContainer.Add(this); }

		public event ToolClickEventHandler ToolClick;

		public Control DockWithinContainer { get; set; }
		public ImageList ImageListSmall { get; set; }
		public MenuAnimationStyle MenuAnimationStyle { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }
		public ToolbarsCollection Toolbars { get { return m_oToolbars; } }
		public ToolsCollection Tools { get { return m_oTools; } }

		/// <summary>
		/// Gives the control a context menu built from the popup tool of that key (at EndInit).
		/// </summary>
		public void SetContextMenuUltra(Control pi_oControl, string pi_sPopupKey)
		{
			m_aContextMenus[pi_oControl] = pi_sPopupKey;
		}

		public void BeginInit() { }

		/// <summary>
		/// Draws the toolbars, ordered by row and column, into the top dock area, and the context menus.
		/// </summary>
		public void EndInit()
		{
			List<UltraToolbar> l_aToolbars = new List<UltraToolbar>(m_oToolbars.m_aToolbars);
			l_aToolbars.Sort((a, b) => a.DockedRow != b.DockedRow ? b.DockedRow - a.DockedRow : a.DockedColumn - b.DockedColumn);
			UltraToolbarsDockArea l_oArea = m_aDockAreas.Find(a => a.DockedPosition == DockedPosition.Top);
			Dictionary<int, ToolStripPanel> l_aRows = new Dictionary<int, ToolStripPanel>();
			foreach (UltraToolbar l_oToolbar in l_aToolbars)
			{
				l_oToolbar.m_oStrip = l_oToolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
				l_oToolbar.m_oStrip.Tag = l_oToolbar;
				l_oToolbar.m_oStrip.Text = l_oToolbar.Text;
				l_oToolbar.m_oStrip.Visible = l_oToolbar.Visible;
				if (l_oToolbar.IsMainMenuBar) m_oMenuStrip = (MenuStrip)l_oToolbar.m_oStrip;
				foreach (ToolBase l_oTool in l_oToolbar.Tools)
					AddItem(l_oToolbar.m_oStrip.Items, l_oTool, l_oToolbar.IsMainMenuBar);
				// The last row is added first, as docking puts the control added last on top.
				if (!l_aRows.ContainsKey(l_oToolbar.DockedRow))
				{
					l_aRows.Add(l_oToolbar.DockedRow, new ToolStripPanel() { Dock = DockStyle.Top });
					l_oArea.Controls.Add(l_aRows[l_oToolbar.DockedRow]);
				}
				l_aRows[l_oToolbar.DockedRow].Join(l_oToolbar.m_oStrip);
			}
			// Shortcuts: one hidden menu item per shortcut tool, which WinForms fires on its key.
			foreach (ToolBase l_oTool in m_oTools)
				if (l_oTool.SharedProps.Shortcut != Shortcut.None && m_oMenuStrip != null)
				{
					ToolStripMenuItem l_oItem = new ToolStripMenuItem();
					l_oItem.Visible = false;
					l_oItem.ShortcutKeys = (Keys)l_oTool.SharedProps.Shortcut;
					l_oItem.Enabled = l_oTool.SharedProps.Enabled;
					l_oTool.SharedProps.m_aItems.Add(l_oItem);
					ToolBase l_oClicked = l_oTool;
					l_oItem.Click += delegate { OnToolClick(l_oClicked); };
					m_oMenuStrip.Items.Add(l_oItem);
				}
			foreach (KeyValuePair<Control, string> l_oPair in m_aContextMenus)
			{
				ContextMenuStrip l_oMenu = new ContextMenuStrip();
				foreach (ToolBase l_oTool in ((PopupMenuTool)m_oTools[l_oPair.Value]).Tools)
					AddItem(l_oMenu.Items, l_oTool, true);
				l_oPair.Key.ContextMenuStrip = l_oMenu;
			}
		}

		/// <summary>
		/// Draws one tool instance (with a separator before it if it starts a group) and joins it to
		/// the root tool of its key.
		/// </summary>
		private void AddItem(ToolStripItemCollection pi_oItems, ToolBase pi_oTool, bool pi_fMenu)
		{
			ToolBase l_oRoot = pi_oTool;
			foreach (ToolBase l_oTool in m_oTools)
				if (l_oTool.Key == pi_oTool.Key) l_oRoot = l_oTool;
			pi_oTool.m_oShared = l_oRoot.m_oShared;
			if (pi_oTool.InstanceProps.Visible == DefaultableBoolean.False)
				return;
			if (pi_oTool.InstanceProps.IsFirstInGroup && pi_oItems.Count > 0)
				pi_oItems.Add(new ToolStripSeparator());

			SharedProps l_oProps = l_oRoot.m_oShared;
			ToolStripItem l_oItem;
			if (l_oRoot is PopupMenuTool)
			{
				ToolStripDropDownItem l_oDropDown;
				if (pi_fMenu)
					l_oDropDown = new ToolStripMenuItem();
				else if (((PopupMenuTool)l_oRoot).DropDownArrowStyle == DropDownArrowStyle.Segmented)
				{
					l_oDropDown = new ToolStripSplitButton();
					((ToolStripSplitButton)l_oDropDown).ButtonClick += delegate { OnToolClick(pi_oTool); };
				}
				else
					l_oDropDown = new ToolStripDropDownButton();
				foreach (ToolBase l_oTool in ((PopupMenuTool)l_oRoot).Tools)
					AddItem(l_oDropDown.DropDownItems, l_oTool, true);
				l_oItem = l_oDropDown;
			}
			else
			{
				l_oItem = pi_fMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
				l_oItem.Click += delegate { OnToolClick(pi_oTool); };
			}
			if (pi_fMenu && l_oProps.Shortcut != Shortcut.None)
				((ToolStripMenuItem)l_oItem).ShortcutKeyDisplayString = new KeysConverter().ConvertToString((Keys)l_oProps.Shortcut);

			object l_oImage = l_oProps.AppearancesSmall.Appearance == null ? null : l_oProps.AppearancesSmall.Appearance.Image;
			if (l_oImage is int && ImageListSmall != null && (int)l_oImage < ImageListSmall.Images.Count)
				l_oItem.Image = ImageListSmall.Images[(int)l_oImage];
			else
				l_oItem.Image = l_oImage as Image;
			l_oItem.Text = l_oProps.Caption == null ? pi_oTool.Key : l_oProps.Caption;
			l_oItem.ToolTipText = l_oProps.ToolTipText;
			l_oItem.Enabled = l_oProps.Enabled;
			if (!pi_fMenu)
			{
				if (l_oProps.DisplayStyle == ToolDisplayStyle.TextOnlyAlways)
					l_oItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
				else if (pi_oTool.InstanceProps.DisplayStyle != ToolDisplayStyle.ImageAndText && l_oItem.Image != null)
					l_oItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			}
			l_oProps.m_aItems.Add(l_oItem);
			l_oProps.Checked = l_oProps.Checked;
			pi_oItems.Add(l_oItem);
		}

		/// <summary>
		/// Raises ToolClick for an enabled tool; a state button toggles Checked first.
		/// </summary>
		private void OnToolClick(ToolBase pi_oTool)
		{
			if (!pi_oTool.SharedProps.Enabled)
				return;
			if (pi_oTool is StateButtonTool)
				((StateButtonTool)pi_oTool).Checked = !((StateButtonTool)pi_oTool).Checked;
			if (ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(pi_oTool));
		}
	}
}
