using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Infragistics.Win.UltraWinToolbars;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Builds toolbars, menus and dock panes; entries share captions and images with same-keyed
		/// ultbMain.Tools entries.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Menu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("View");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Tools");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Bring2front");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send2back");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align center");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Scale window");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TabIndex");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar3 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("View");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool3 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool4 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool5 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar4 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Standard");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Screenshot");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool6 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool7 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool8 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align center");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Bring2front");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send2back");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool47 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool48 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool49 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool8 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool9 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool53 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool55 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool10 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool61 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool62 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool64 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool65 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool66 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool67 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool69 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool70 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool11 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("View");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool11 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool12 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool13 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool14 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool72 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool73 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool12 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool74 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Button");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Panel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool76 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Listbox");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool77 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Label");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool78 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Image");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool79 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Slider");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool80 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Button");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool81 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Panel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool82 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Listbox");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool83 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Label");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool84 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Image");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool85 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool86 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool13 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool87 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool88 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool89 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool90 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool91 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool92 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool93 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool94 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Scale window");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool95 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Screenshot");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool96 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool15 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool97 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TabIndex");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool98 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool99 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Slider");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool100 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("c8207a8e-8ee8-4349-86d3-d6e86f754ce9"));
            Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane1 = new Infragistics.Win.UltraWinDock.DockableGroupPane(new System.Guid("d519a00f-aad6-475b-84e9-94ac8b25480a"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("c8207a8e-8ee8-4349-86d3-d6e86f754ce9"), -1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("cfff9db5-a0c9-495e-b854-9ee4f375a5a9"), new System.Guid("3dfa49f3-cb4c-4e14-9d86-dd5e31d705a1"), -1, new System.Guid("d519a00f-aad6-475b-84e9-94ac8b25480a"), 1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("173161f2-ff82-4fb8-93ad-2790c31ee0ec"), new System.Guid("6eed78ce-49fa-45a3-b6d5-1ac46310a919"), -1, new System.Guid("d519a00f-aad6-475b-84e9-94ac8b25480a"), 1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("bd29b29a-d621-432b-b95f-27ffba385b49"), new System.Guid("0bff0d68-0f2d-47f6-918e-67c592bffab0"), -1, new System.Guid("c8207a8e-8ee8-4349-86d3-d6e86f754ce9"), 0);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("0bff0d68-0f2d-47f6-918e-67c592bffab0"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane3 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("3dfa49f3-cb4c-4e14-9d86-dd5e31d705a1"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane4 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("6eed78ce-49fa-45a3-b6d5-1ac46310a919"));
            this.lstControls = new System.Windows.Forms.CheckedListBox();
            this.grdProps = new System.Windows.Forms.PropertyGrid();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.pnlWindow = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.stbMain = new System.Windows.Forms.StatusBar();
            this.pnlStack = new System.Windows.Forms.StatusBarPanel();
            this.pnlFilename = new System.Windows.Forms.StatusBarPanel();
            this.pnlSaving = new System.Windows.Forms.StatusBarPanel();
            this.pnlMode = new System.Windows.Forms.StatusBarPanel();
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            this.ultbMain = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.imlToolbar = new System.Windows.Forms.ImageList(this.components);
            this._frmMain_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmMain_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmMain_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmMain_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.dockMain = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._frmMainUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._frmMainUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._frmMainUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._frmMainUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._frmMainAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea4 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea5 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.pnlPreview.SuspendLayout();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlFilename)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlSaving)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultbMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockMain)).BeginInit();
            this.dockableWindow3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.SuspendLayout();
            //
            // lstControls
            //
            this.lstControls.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ultbMain.SetContextMenuUltra(this.lstControls, "View");
            this.lstControls.IntegralHeight = false;
            this.lstControls.Location = new System.Drawing.Point(0, 18);
            this.lstControls.Name = "lstControls";
            this.lstControls.Size = new System.Drawing.Size(231, 421);
            this.lstControls.Sorted = true;
            this.lstControls.TabIndex = 16;
            this.lstControls.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstControls_ItemCheck);
            this.lstControls.SelectedIndexChanged += new System.EventHandler(this.lstControls_SelectedIndexChanged);
            //
            // grdProps
            //
            this.grdProps.BackColor = System.Drawing.Color.WhiteSmoke;
            this.grdProps.CommandsBackColor = System.Drawing.Color.WhiteSmoke;
            this.grdProps.CommandsVisibleIfAvailable = true;
            this.ultbMain.SetContextMenuUltra(this.grdProps, "View");
            this.grdProps.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.grdProps.LargeButtons = false;
            this.grdProps.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.grdProps.Location = new System.Drawing.Point(0, 18);
            this.grdProps.Name = "grdProps";
            this.grdProps.Size = new System.Drawing.Size(231, 421);
            this.grdProps.TabIndex = 18;
            this.grdProps.Text = "Properties";
            this.grdProps.ViewBackColor = System.Drawing.SystemColors.Window;
            this.grdProps.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.grdProps.Leave += new System.EventHandler(this.grdProps_Leave);
            this.grdProps.Enter += new System.EventHandler(this.grdProps_Enter);
            this.grdProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.grdProps_PropertyValueChanged);
            //
            // pnlPreview
            //
            this.pnlPreview.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.ultbMain.SetContextMenuUltra(this.pnlPreview, "View");
            this.pnlPreview.Controls.Add(this.picPreview);
            this.pnlPreview.Location = new System.Drawing.Point(0, 18);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(231, 140);
            this.pnlPreview.TabIndex = 18;
            this.pnlPreview.Visible = false;
            this.pnlPreview.Resize += new System.EventHandler(this.pnlPreview_Resize);
            //
            // picPreview
            //
            this.picPreview.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.picPreview.Location = new System.Drawing.Point(20, 8);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(198, 125);
            this.picPreview.TabIndex = 1;
            this.picPreview.TabStop = false;
            //
            // pnlWindow
            //
            this.pnlWindow.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlWindow.Location = new System.Drawing.Point(8, 8);
            this.pnlWindow.Name = "pnlWindow";
            this.pnlWindow.Size = new System.Drawing.Size(800, 600);
            this.pnlWindow.TabIndex = 0;
            this.pnlWindow.TabStop = true;
            this.pnlWindow.BackgroundImageChanged += new System.EventHandler(this.pnlWindow_BackgroundImageChanged);
            this.pnlWindow.Click += new System.EventHandler(this.pnlWindow_Click);
            this.pnlWindow.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlWindow_Paint);
            this.pnlWindow.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlWindow_MouseMove);
            this.pnlWindow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlWindow_MouseDown);
            this.pnlWindow.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlWindow_MouseUp);
            this.pnlWindow.Resize += new System.EventHandler(this.pnlWindow_Resize);
            this.pnlWindow.Enter += new System.EventHandler(this.pnlWindow_Enter);
            //
            // pnlMain
            //
            this.pnlMain.AutoScroll = true;
            this.pnlMain.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMain.Controls.Add(this.pnlWindow);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 79);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(827, 625);
            this.pnlMain.TabIndex = 4;
            //
            // stbMain
            //
            this.stbMain.Location = new System.Drawing.Point(0, 704);
            this.stbMain.Name = "stbMain";
            this.stbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.pnlStack,
            this.pnlFilename,
            this.pnlSaving,
            this.pnlMode});
            this.stbMain.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.stbMain_DrawItem);
            this.stbMain.ShowPanels = true;
            this.stbMain.Size = new System.Drawing.Size(1064, 22);
            this.stbMain.TabIndex = 1;
            this.stbMain.Text = "Ready.";
            //
            // pnlStack
            //
            this.pnlStack.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.pnlStack.Text = "Ready.";
            this.pnlStack.Width = 50;
            //
            // pnlFilename
            //
            this.pnlFilename.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.pnlFilename.Text = "No file loaded.";
            this.pnlFilename.ToolTipText = "Currently edited Design file";
            this.pnlFilename.Width = 859;
            //
            // pnlSaving
            //
            this.pnlSaving.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.pnlSaving.Width = 30;
            //
            // pnlMode
            //
            this.pnlMode.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.pnlMode.MinWidth = 60;
            this.pnlMode.Text = "PhoneControl.NET";
            this.pnlMode.ToolTipText = "Current design mode";
            this.pnlMode.Width = 109;
            //
            // ultbMain
            //
            this.ultbMain.DockWithinContainer = this;
            this.ultbMain.ImageListSmall = this.imlToolbar;
            this.ultbMain.MenuAnimationStyle = Infragistics.Win.UltraWinToolbars.MenuAnimationStyle.Slide;
            this.ultbMain.ShowFullMenusDelay = 500;
            this.ultbMain.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.Text = "Menu";
            ultraToolbar1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            popupMenuTool2,
            popupMenuTool3,
            popupMenuTool4,
            popupMenuTool5});
            ultraToolbar2.DockedColumn = 1;
            ultraToolbar2.DockedRow = 1;
            ultraToolbar2.Text = "Tools";
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            buttonTool4.InstanceProps.IsFirstInGroup = true;
            buttonTool6.InstanceProps.IsFirstInGroup = true;
            buttonTool10.InstanceProps.IsFirstInGroup = true;
            buttonTool13.InstanceProps.IsFirstInGroup = true;
            buttonTool16.InstanceProps.IsFirstInGroup = true;
            buttonTool17.InstanceProps.IsFirstInGroup = true;
            ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18});
            ultraToolbar3.DockedColumn = 0;
            ultraToolbar3.DockedRow = 2;
            ultraToolbar3.FloatingSize = new System.Drawing.Size(296, 22);
            ultraToolbar3.Text = "View";
            stateButtonTool1.InstanceProps.RecentlyUsed = false;
            stateButtonTool1.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool2.InstanceProps.IsFirstInGroup = true;
            stateButtonTool2.InstanceProps.RecentlyUsed = false;
            stateButtonTool2.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool3.InstanceProps.IsFirstInGroup = true;
            stateButtonTool3.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool4.InstanceProps.IsFirstInGroup = true;
            stateButtonTool4.InstanceProps.RecentlyUsed = false;
            stateButtonTool4.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool5.InstanceProps.IsFirstInGroup = true;
            stateButtonTool5.InstanceProps.RecentlyUsed = false;
            stateButtonTool5.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            ultraToolbar3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool1,
            stateButtonTool2,
            stateButtonTool3,
            stateButtonTool4,
            stateButtonTool5});
            ultraToolbar4.DockedColumn = 0;
            ultraToolbar4.DockedRow = 1;
            ultraToolbar4.Settings.CaptionPlacement = Infragistics.Win.TextPlacement.RightOfImage;
            ultraToolbar4.Text = "Standard";
            popupMenuTool6.InstanceProps.IsFirstInGroup = true;
            buttonTool22.InstanceProps.IsFirstInGroup = true;
            buttonTool24.InstanceProps.IsFirstInGroup = true;
            buttonTool25.InstanceProps.IsFirstInGroup = true;
            buttonTool26.InstanceProps.IsFirstInGroup = true;
            buttonTool29.InstanceProps.IsFirstInGroup = true;
            buttonTool30.InstanceProps.Visible = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool6,
            buttonTool19,
            buttonTool20,
            buttonTool21,
            buttonTool22,
            buttonTool23,
            buttonTool24,
            buttonTool25,
            buttonTool26,
            buttonTool27,
            buttonTool28,
            buttonTool29,
            buttonTool30});
            this.ultbMain.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2,
            ultraToolbar3,
            ultraToolbar4});
            appearance1.Image = 2;
            buttonTool31.SharedProps.AppearancesSmall.Appearance = appearance1;
            buttonTool31.SharedProps.Caption = "&Open";
            appearance2.Image = 12;
            buttonTool32.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool32.SharedProps.Caption = "&Save";
            buttonTool32.SharedProps.Enabled = false;
            appearance3.Image = 13;
            buttonTool33.SharedProps.AppearancesSmall.Appearance = appearance3;
            buttonTool33.SharedProps.Caption = "Save &as...";
            buttonTool33.SharedProps.Enabled = false;
            buttonTool34.SharedProps.Caption = "E&xit";
            stateButtonTool6.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool6.SharedProps.Caption = "&Dial panel";
            stateButtonTool6.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            stateButtonTool6.SharedProps.ToolTipText = "Show/hide dail panel";
            stateButtonTool7.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool7.SharedProps.Caption = "Read S&MS panel";
            stateButtonTool7.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            stateButtonTool7.SharedProps.ToolTipText = "Show/hide message panel";
            stateButtonTool8.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool8.SharedProps.Caption = "Compose SMS panel";
            stateButtonTool8.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            stateButtonTool8.SharedProps.ToolTipText = "Show/hide detail panel";
            stateButtonTool9.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool9.SharedProps.Caption = "&Info panel";
            stateButtonTool9.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            stateButtonTool9.SharedProps.ToolTipText = "Show/hide info panel";
            appearance4.Image = 25;
            buttonTool35.SharedProps.AppearancesSmall.Appearance = appearance4;
            buttonTool35.SharedProps.Caption = "Nudge &up";
            appearance5.Image = 22;
            buttonTool36.SharedProps.AppearancesSmall.Appearance = appearance5;
            buttonTool36.SharedProps.Caption = "Nudge &down";
            appearance6.Image = 23;
            buttonTool37.SharedProps.AppearancesSmall.Appearance = appearance6;
            buttonTool37.SharedProps.Caption = "Nudge &left";
            appearance7.Image = 24;
            buttonTool38.SharedProps.AppearancesSmall.Appearance = appearance7;
            buttonTool38.SharedProps.Caption = "Nudge &right";
            appearance8.Image = 18;
            buttonTool39.SharedProps.AppearancesSmall.Appearance = appearance8;
            buttonTool39.SharedProps.Caption = "&Align left";
            appearance9.Image = 17;
            buttonTool40.SharedProps.AppearancesSmall.Appearance = appearance9;
            buttonTool40.SharedProps.Caption = "Align &center";
            appearance10.Image = 20;
            buttonTool41.SharedProps.AppearancesSmall.Appearance = appearance10;
            buttonTool41.SharedProps.Caption = "Al&ign right";
            appearance11.Image = 21;
            buttonTool42.SharedProps.AppearancesSmall.Appearance = appearance11;
            buttonTool42.SharedProps.Caption = "Align &top";
            appearance12.Image = 19;
            buttonTool43.SharedProps.AppearancesSmall.Appearance = appearance12;
            buttonTool43.SharedProps.Caption = "Align &middle";
            appearance13.Image = 16;
            buttonTool44.SharedProps.AppearancesSmall.Appearance = appearance13;
            buttonTool44.SharedProps.Caption = "Align &bottom";
            appearance14.Image = 3;
            buttonTool45.SharedProps.AppearancesSmall.Appearance = appearance14;
            buttonTool45.SharedProps.Caption = "Bring to front";
            appearance15.Image = 0;
            buttonTool46.SharedProps.AppearancesSmall.Appearance = appearance15;
            buttonTool46.SharedProps.Caption = "Send to back";
            appearance16.Image = 9;
            buttonTool47.SharedProps.AppearancesSmall.Appearance = appearance16;
            buttonTool47.SharedProps.Caption = "&Grid";
            appearance17.Image = 10;
            buttonTool48.SharedProps.AppearancesSmall.Appearance = appearance17;
            buttonTool48.SharedProps.Caption = "Undo";
            buttonTool48.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            appearance18.Image = 11;
            buttonTool49.SharedProps.AppearancesSmall.Appearance = appearance18;
            buttonTool49.SharedProps.Caption = "Lock &position";
            appearance19.Image = 1;
            buttonTool50.SharedProps.AppearancesSmall.Appearance = appearance19;
            buttonTool50.SharedProps.Caption = "&Options";
            popupMenuTool7.SharedProps.Caption = "&Help";
            popupMenuTool7.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool51});
            popupMenuTool8.SharedProps.Caption = "&File";
            popupMenuTool9.InstanceProps.IsFirstInGroup = true;
            buttonTool52.InstanceProps.IsFirstInGroup = true;
            buttonTool55.InstanceProps.IsFirstInGroup = true;
            buttonTool56.InstanceProps.IsFirstInGroup = true;
            buttonTool57.InstanceProps.IsFirstInGroup = true;
            popupMenuTool8.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool9,
            buttonTool52,
            buttonTool53,
            buttonTool54,
            buttonTool55,
            buttonTool56,
            buttonTool57});
            popupMenuTool10.SharedProps.Caption = "&Tools";
            buttonTool59.InstanceProps.IsFirstInGroup = true;
            buttonTool61.InstanceProps.IsFirstInGroup = true;
            buttonTool65.InstanceProps.IsFirstInGroup = true;
            buttonTool70.InstanceProps.IsFirstInGroup = true;
            buttonTool71.InstanceProps.IsFirstInGroup = true;
            popupMenuTool10.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool58,
            buttonTool59,
            buttonTool60,
            buttonTool61,
            buttonTool62,
            buttonTool63,
            buttonTool64,
            buttonTool65,
            buttonTool66,
            buttonTool67,
            buttonTool68,
            buttonTool69,
            buttonTool70,
            buttonTool71});
            popupMenuTool11.InstanceProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            popupMenuTool11.SharedProps.Caption = "&View";
            stateButtonTool10.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool11.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool12.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool13.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool14.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            buttonTool72.InstanceProps.IsFirstInGroup = true;
            popupMenuTool11.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool10,
            stateButtonTool11,
            stateButtonTool12,
            stateButtonTool13,
            stateButtonTool14,
            buttonTool72});
            appearance20.Image = 8;
            buttonTool73.SharedProps.AppearancesSmall.Appearance = appearance20;
            buttonTool73.SharedProps.Caption = "&About";
            popupMenuTool12.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.Segmented;
            appearance21.Image = 6;
            popupMenuTool12.SharedProps.AppearancesSmall.Appearance = appearance21;
            popupMenuTool12.SharedProps.Caption = "&New";
            popupMenuTool12.SharedProps.ShowInCustomizer = false;
            popupMenuTool12.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool74,
            buttonTool75,
            buttonTool76,
            buttonTool77,
            buttonTool78,
            buttonTool79});
            buttonTool80.SharedProps.Caption = "&Button";
            buttonTool81.SharedProps.Caption = "&Panel";
            buttonTool82.SharedProps.Caption = "&Listbox";
            buttonTool83.SharedProps.Caption = "&Label";
            buttonTool84.SharedProps.Caption = "&Image";
            appearance22.Image = 26;
            buttonTool85.SharedProps.AppearancesSmall.Appearance = appearance22;
            buttonTool85.SharedProps.Caption = "&Snap on Grid";
            buttonTool85.SharedProps.Enabled = false;
            appearance23.Image = 27;
            buttonTool86.SharedProps.AppearancesSmall.Appearance = appearance23;
            buttonTool86.SharedProps.Caption = "Align t&o Grid";
            buttonTool86.SharedProps.Enabled = false;
            popupMenuTool13.SharedProps.Caption = "&Edit";
            buttonTool88.InstanceProps.IsFirstInGroup = true;
            popupMenuTool13.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool87,
            buttonTool88,
            buttonTool89,
            buttonTool90});
            appearance24.Image = 28;
            buttonTool91.SharedProps.AppearancesSmall.Appearance = appearance24;
            buttonTool91.SharedProps.Caption = "&Cut";
            buttonTool91.SharedProps.Enabled = false;
            buttonTool91.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            appearance25.Image = 29;
            buttonTool92.SharedProps.AppearancesSmall.Appearance = appearance25;
            buttonTool92.SharedProps.Caption = "Cop&y";
            buttonTool92.SharedProps.Enabled = false;
            buttonTool92.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            appearance26.Image = 15;
            buttonTool93.SharedProps.AppearancesSmall.Appearance = appearance26;
            buttonTool93.SharedProps.Caption = "&Paste";
            buttonTool93.SharedProps.Enabled = false;
            buttonTool93.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            appearance27.Image = 30;
            buttonTool94.SharedProps.AppearancesSmall.Appearance = appearance27;
            buttonTool94.SharedProps.Caption = "S&cale window";
            appearance28.Image = 31;
            buttonTool95.SharedProps.AppearancesSmall.Appearance = appearance28;
            buttonTool95.SharedProps.Caption = "Make screenshot";
            buttonTool95.SharedProps.Enabled = false;
            appearance29.Image = 32;
            buttonTool96.SharedProps.AppearancesSmall.Appearance = appearance29;
            buttonTool96.SharedProps.Caption = "Build &ZIP";
            buttonTool96.SharedProps.Enabled = false;
            stateButtonTool15.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            stateButtonTool15.SharedProps.Caption = "&Call Info panel";
            stateButtonTool15.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            buttonTool97.SharedProps.Caption = "&Tab Index";
            buttonTool97.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            buttonTool97.SharedProps.Shortcut = System.Windows.Forms.Shortcut.F12;
            appearance30.Image = ((object)(resources.GetObject("appearance30.Image")));
            buttonTool98.SharedProps.AppearancesSmall.Appearance = appearance30;
            buttonTool98.SharedProps.Caption = "&Export skin";
            buttonTool99.SharedProps.Caption = "Slider";
            buttonTool100.SharedProps.Caption = "Switch mode";
            this.ultbMain.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool31,
            buttonTool32,
            buttonTool33,
            buttonTool34,
            stateButtonTool6,
            stateButtonTool7,
            stateButtonTool8,
            stateButtonTool9,
            buttonTool35,
            buttonTool36,
            buttonTool37,
            buttonTool38,
            buttonTool39,
            buttonTool40,
            buttonTool41,
            buttonTool42,
            buttonTool43,
            buttonTool44,
            buttonTool45,
            buttonTool46,
            buttonTool47,
            buttonTool48,
            buttonTool49,
            buttonTool50,
            popupMenuTool7,
            popupMenuTool8,
            popupMenuTool10,
            popupMenuTool11,
            buttonTool73,
            popupMenuTool12,
            buttonTool80,
            buttonTool81,
            buttonTool82,
            buttonTool83,
            buttonTool84,
            buttonTool85,
            buttonTool86,
            popupMenuTool13,
            buttonTool91,
            buttonTool92,
            buttonTool93,
            buttonTool94,
            buttonTool95,
            buttonTool96,
            stateButtonTool15,
            buttonTool97,
            buttonTool98,
            buttonTool99,
            buttonTool100});
            this.ultbMain.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultbMain_ToolClick);
            //
            // imlToolbar
            //
            this.imlToolbar.ImageSize = new System.Drawing.Size(16, 16);
            this.imlToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlToolbar.ImageStream")));
            this.imlToolbar.TransparentColor = System.Drawing.Color.Magenta;
            //
            // _frmMain_Toolbars_Dock_Area_Left
            //
            this._frmMain_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmMain_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
            this._frmMain_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._frmMain_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmMain_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 79);
            this._frmMain_Toolbars_Dock_Area_Left.Name = "_frmMain_Toolbars_Dock_Area_Left";
            this._frmMain_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 625);
            this._frmMain_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultbMain;
            //
            // _frmMain_Toolbars_Dock_Area_Right
            //
            this._frmMain_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmMain_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
            this._frmMain_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._frmMain_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmMain_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1064, 79);
            this._frmMain_Toolbars_Dock_Area_Right.Name = "_frmMain_Toolbars_Dock_Area_Right";
            this._frmMain_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 625);
            this._frmMain_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultbMain;
            //
            // _frmMain_Toolbars_Dock_Area_Top
            //
            this._frmMain_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmMain_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
            this._frmMain_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._frmMain_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmMain_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._frmMain_Toolbars_Dock_Area_Top.Name = "_frmMain_Toolbars_Dock_Area_Top";
            this._frmMain_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1064, 79);
            this._frmMain_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultbMain;
            //
            // _frmMain_Toolbars_Dock_Area_Bottom
            //
            this._frmMain_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmMain_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
            this._frmMain_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._frmMain_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmMain_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 704);
            this._frmMain_Toolbars_Dock_Area_Bottom.Name = "_frmMain_Toolbars_Dock_Area_Bottom";
            this._frmMain_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1064, 0);
            this._frmMain_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultbMain;
            //
            // dockMain
            //
            this.dockMain.CaptionButtonStyle = Infragistics.Win.UIElementButtonStyle.Flat;
            this.dockMain.CaptionStyle = Infragistics.Win.UltraWinDock.CaptionStyle.VSNet;
            dockAreaPane1.DockedBefore = new System.Guid("0bff0d68-0f2d-47f6-918e-67c592bffab0");
            dockableGroupPane1.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockableControlPane1.Control = this.lstControls;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(568, 200, 192, 180);
            dockableControlPane1.Size = new System.Drawing.Size(231, 441);
            dockableControlPane1.Text = "Controls";
            dockableControlPane2.Control = this.grdProps;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(72, 48, 192, 408);
            dockableControlPane2.Size = new System.Drawing.Size(231, 441);
            dockableControlPane2.Text = "Properties";
            dockableGroupPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2});
            dockableGroupPane1.Size = new System.Drawing.Size(231, 460);
            dockableControlPane3.Control = this.pnlPreview;
            dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(24, 472, 240, 104);
            dockableControlPane3.Size = new System.Drawing.Size(231, 158);
            dockableControlPane3.Text = "Preview";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableGroupPane1,
            dockableControlPane3});
            dockAreaPane1.SelectedTabIndex = 1;
            dockAreaPane1.Size = new System.Drawing.Size(231, 625);
            dockAreaPane2.DockedBefore = new System.Guid("3dfa49f3-cb4c-4e14-9d86-dd5e31d705a1");
            dockAreaPane2.FloatingLocation = new System.Drawing.Point(799, 604);
            dockAreaPane2.Size = new System.Drawing.Size(189, 206);
            dockAreaPane3.DockedBefore = new System.Guid("6eed78ce-49fa-45a3-b6d5-1ac46310a919");
            dockAreaPane3.FloatingLocation = new System.Drawing.Point(645, 238);
            dockAreaPane3.Size = new System.Drawing.Size(231, 441);
            dockAreaPane4.FloatingLocation = new System.Drawing.Point(592, 297);
            dockAreaPane4.Size = new System.Drawing.Size(231, 441);
            this.dockMain.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2,
            dockAreaPane3,
            dockAreaPane4});
            this.dockMain.HostControl = this;
            this.dockMain.ShowCloseButton = false;
            this.dockMain.ShowPinButton = false;
            this.dockMain.SplitterBarWidth = 6;
            //
            // _frmMainUnpinnedTabAreaLeft
            //
            this._frmMainUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._frmMainUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._frmMainUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 79);
            this._frmMainUnpinnedTabAreaLeft.Name = "_frmMainUnpinnedTabAreaLeft";
            this._frmMainUnpinnedTabAreaLeft.Owner = this.dockMain;
            this._frmMainUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 625);
            this._frmMainUnpinnedTabAreaLeft.TabIndex = 9;
            //
            // _frmMainUnpinnedTabAreaRight
            //
            this._frmMainUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._frmMainUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._frmMainUnpinnedTabAreaRight.Location = new System.Drawing.Point(1064, 79);
            this._frmMainUnpinnedTabAreaRight.Name = "_frmMainUnpinnedTabAreaRight";
            this._frmMainUnpinnedTabAreaRight.Owner = this.dockMain;
            this._frmMainUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 625);
            this._frmMainUnpinnedTabAreaRight.TabIndex = 10;
            //
            // _frmMainUnpinnedTabAreaTop
            //
            this._frmMainUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._frmMainUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._frmMainUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 79);
            this._frmMainUnpinnedTabAreaTop.Name = "_frmMainUnpinnedTabAreaTop";
            this._frmMainUnpinnedTabAreaTop.Owner = this.dockMain;
            this._frmMainUnpinnedTabAreaTop.Size = new System.Drawing.Size(1064, 0);
            this._frmMainUnpinnedTabAreaTop.TabIndex = 11;
            //
            // _frmMainUnpinnedTabAreaBottom
            //
            this._frmMainUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._frmMainUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._frmMainUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 704);
            this._frmMainUnpinnedTabAreaBottom.Name = "_frmMainUnpinnedTabAreaBottom";
            this._frmMainUnpinnedTabAreaBottom.Owner = this.dockMain;
            this._frmMainUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1064, 0);
            this._frmMainUnpinnedTabAreaBottom.TabIndex = 12;
            //
            // _frmMainAutoHideControl
            //
            this._frmMainAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._frmMainAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._frmMainAutoHideControl.Name = "_frmMainAutoHideControl";
            this._frmMainAutoHideControl.Owner = this.dockMain;
            this._frmMainAutoHideControl.TabIndex = 13;
            //
            // dockableWindow3
            //
            this.dockableWindow3.Controls.Add(this.lstControls);
            this.dockableWindow3.Location = new System.Drawing.Point(6, 0);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.Owner = this.dockMain;
            this.dockableWindow3.Size = new System.Drawing.Size(231, 441);
            this.dockableWindow3.TabIndex = 2;
            //
            // dockableWindow2
            //
            this.dockableWindow2.Controls.Add(this.grdProps);
            this.dockableWindow2.Location = new System.Drawing.Point(-10000, 0);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.dockMain;
            this.dockableWindow2.Size = new System.Drawing.Size(233, 441);
            this.dockableWindow2.TabIndex = 1;
            //
            // dockableWindow1
            //
            this.dockableWindow1.Controls.Add(this.pnlPreview);
            this.dockableWindow1.Location = new System.Drawing.Point(6, 467);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.dockMain;
            this.dockableWindow1.Size = new System.Drawing.Size(231, 158);
            this.dockableWindow1.TabIndex = 0;
            //
            // windowDockingArea3
            //
            this.windowDockingArea3.Controls.Add(this.dockableWindow3);
            this.windowDockingArea3.Controls.Add(this.dockableWindow2);
            this.windowDockingArea3.Controls.Add(this.dockableWindow1);
            this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Right;
            this.windowDockingArea3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.windowDockingArea3.Location = new System.Drawing.Point(827, 79);
            this.windowDockingArea3.Name = "windowDockingArea3";
            this.windowDockingArea3.Owner = this.dockMain;
            this.windowDockingArea3.Size = new System.Drawing.Size(237, 625);
            this.windowDockingArea3.TabIndex = 0;
            //
            // windowDockingArea4
            //
            this.windowDockingArea4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.windowDockingArea4.Location = new System.Drawing.Point(827, 79);
            this.windowDockingArea4.Name = "windowDockingArea4";
            this.windowDockingArea4.Owner = this.dockMain;
            this.windowDockingArea4.Size = new System.Drawing.Size(189, 206);
            this.windowDockingArea4.TabIndex = 25;
            //
            // windowDockingArea1
            //
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.dockMain;
            this.windowDockingArea1.Size = new System.Drawing.Size(231, 441);
            this.windowDockingArea1.TabIndex = 0;

            //
            // windowDockingArea5
            //
            this.windowDockingArea5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.windowDockingArea5.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea5.Name = "windowDockingArea5";
            this.windowDockingArea5.Owner = this.dockMain;
            this.windowDockingArea5.Size = new System.Drawing.Size(231, 441);
            this.windowDockingArea5.TabIndex = 0;
            //
            // frmMain
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1064, 726);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this._frmMainAutoHideControl);
            this.Controls.Add(this.windowDockingArea3);
            this.Controls.Add(this._frmMainUnpinnedTabAreaTop);
            this.Controls.Add(this._frmMainUnpinnedTabAreaBottom);
            this.Controls.Add(this._frmMainUnpinnedTabAreaLeft);
            this.Controls.Add(this._frmMainUnpinnedTabAreaRight);
            this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.stbMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmMain";
            this.Text = "PhoneControl Visual Designer";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Closed += new System.EventHandler(this.frmMain_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyUp);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmMain_KeyPress);
            this.pnlPreview.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlStack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlFilename)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlSaving)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultbMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockMain)).EndInit();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
