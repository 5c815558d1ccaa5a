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
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("View");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Tools");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Bring2front");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send2back");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align center");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Scale window");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TabIndex");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar3 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("View");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool24 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool25 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool26 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool27 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool28 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar4 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Standard");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool29 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Screenshot");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool46 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool47 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool48 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool49 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool53 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool55 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align center");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Bring2front");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool61 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Send2back");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool62 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool64 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool65 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool66 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Help");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool67 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool68 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool69 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool70 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool72 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save as");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool73 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool74 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool76 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool77 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool78 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool79 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool80 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge up");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool81 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge down");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool82 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge left");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool83 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Nudge right");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool84 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align left");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool85 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align right");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool86 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align top");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool87 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align middle");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool88 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool89 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock position");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool90 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool91 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("View");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool92 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Dial", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool93 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ReadSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool94 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ComposeSMS", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool95 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Info", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool96 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool97 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Config");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool98 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool99 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("New");
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool100 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Button");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool101 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Panel");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool102 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Listbox");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool103 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Label");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool104 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Image");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool105 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Slider");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool106 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Button");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool107 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Panel");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool108 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Listbox");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool109 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Label");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool110 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Image");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool111 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Snap on Grid");
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool112 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align to Grid");
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _ProButtonTool113 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Edit");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool114 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool115 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool116 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool117 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool118 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool119 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool120 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool121 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Scale window");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool122 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Screenshot");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool123 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BuildZip");
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool _ProButtonTool124 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("CallInfo", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool125 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TabIndex");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool126 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool127 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Slider");
            Infragistics.Win.UltraWinToolbars.ButtonTool _ProButtonTool128 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Switch mode");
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
            _ProButtonTool1,
            _ProButtonTool2,
            _ProButtonTool3,
            _ProButtonTool4,
            _ProButtonTool5});
            ultraToolbar2.DockedColumn = 1;
            ultraToolbar2.DockedRow = 1;
            ultraToolbar2.Text = "Tools";
            _ProButtonTool7.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool9.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool11.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool15.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool18.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool21.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool22.InstanceProps.IsFirstInGroup = true;
            ultraToolbar2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool6,
            _ProButtonTool7,
            _ProButtonTool8,
            _ProButtonTool9,
            _ProButtonTool10,
            _ProButtonTool11,
            _ProButtonTool12,
            _ProButtonTool13,
            _ProButtonTool14,
            _ProButtonTool15,
            _ProButtonTool16,
            _ProButtonTool17,
            _ProButtonTool18,
            _ProButtonTool19,
            _ProButtonTool20,
            _ProButtonTool21,
            _ProButtonTool22,
            _ProButtonTool23});
            ultraToolbar3.DockedColumn = 0;
            ultraToolbar3.DockedRow = 2;
            ultraToolbar3.FloatingSize = new System.Drawing.Size(296, 22);
            ultraToolbar3.Text = "View";
            _ProButtonTool24.InstanceProps.RecentlyUsed = false;
            _ProButtonTool24.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool25.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool25.InstanceProps.RecentlyUsed = false;
            _ProButtonTool25.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool26.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool26.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool27.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool27.InstanceProps.RecentlyUsed = false;
            _ProButtonTool27.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool28.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool28.InstanceProps.RecentlyUsed = false;
            _ProButtonTool28.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            ultraToolbar3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool24,
            _ProButtonTool25,
            _ProButtonTool26,
            _ProButtonTool27,
            _ProButtonTool28});
            ultraToolbar4.DockedColumn = 0;
            ultraToolbar4.DockedRow = 1;
            ultraToolbar4.Settings.CaptionPlacement = Infragistics.Win.TextPlacement.RightOfImage;
            ultraToolbar4.Text = "Standard";
            _ProButtonTool29.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool33.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool35.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool36.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool37.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool40.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool41.InstanceProps.Visible = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool29,
            _ProButtonTool30,
            _ProButtonTool31,
            _ProButtonTool32,
            _ProButtonTool33,
            _ProButtonTool34,
            _ProButtonTool35,
            _ProButtonTool36,
            _ProButtonTool37,
            _ProButtonTool38,
            _ProButtonTool39,
            _ProButtonTool40,
            _ProButtonTool41});
            this.ultbMain.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2,
            ultraToolbar3,
            ultraToolbar4});
            appearance1.Image = 2;
            _ProButtonTool42.SharedProps.AppearancesSmall.Appearance = appearance1;
            _ProButtonTool42.SharedProps.Caption = "&Open";
            appearance2.Image = 12;
            _ProButtonTool43.SharedProps.AppearancesSmall.Appearance = appearance2;
            _ProButtonTool43.SharedProps.Caption = "&Save";
            _ProButtonTool43.SharedProps.Enabled = false;
            appearance3.Image = 13;
            _ProButtonTool44.SharedProps.AppearancesSmall.Appearance = appearance3;
            _ProButtonTool44.SharedProps.Caption = "Save &as...";
            _ProButtonTool44.SharedProps.Enabled = false;
            _ProButtonTool45.SharedProps.Caption = "E&xit";
            _ProButtonTool46.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool46.SharedProps.Caption = "&Dial panel";
            _ProButtonTool46.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool46.SharedProps.ToolTipText = "Show/hide dail panel";
            _ProButtonTool47.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool47.SharedProps.Caption = "Read S&MS panel";
            _ProButtonTool47.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool47.SharedProps.ToolTipText = "Show/hide message panel";
            _ProButtonTool48.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool48.SharedProps.Caption = "Compose SMS panel";
            _ProButtonTool48.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool48.SharedProps.ToolTipText = "Show/hide detail panel";
            _ProButtonTool49.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool49.SharedProps.Caption = "&Info panel";
            _ProButtonTool49.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool49.SharedProps.ToolTipText = "Show/hide info panel";
            appearance4.Image = 25;
            _ProButtonTool50.SharedProps.AppearancesSmall.Appearance = appearance4;
            _ProButtonTool50.SharedProps.Caption = "Nudge &up";
            appearance5.Image = 22;
            _ProButtonTool51.SharedProps.AppearancesSmall.Appearance = appearance5;
            _ProButtonTool51.SharedProps.Caption = "Nudge &down";
            appearance6.Image = 23;
            _ProButtonTool52.SharedProps.AppearancesSmall.Appearance = appearance6;
            _ProButtonTool52.SharedProps.Caption = "Nudge &left";
            appearance7.Image = 24;
            _ProButtonTool53.SharedProps.AppearancesSmall.Appearance = appearance7;
            _ProButtonTool53.SharedProps.Caption = "Nudge &right";
            appearance8.Image = 18;
            _ProButtonTool54.SharedProps.AppearancesSmall.Appearance = appearance8;
            _ProButtonTool54.SharedProps.Caption = "&Align left";
            appearance9.Image = 17;
            _ProButtonTool55.SharedProps.AppearancesSmall.Appearance = appearance9;
            _ProButtonTool55.SharedProps.Caption = "Align &center";
            appearance10.Image = 20;
            _ProButtonTool56.SharedProps.AppearancesSmall.Appearance = appearance10;
            _ProButtonTool56.SharedProps.Caption = "Al&ign right";
            appearance11.Image = 21;
            _ProButtonTool57.SharedProps.AppearancesSmall.Appearance = appearance11;
            _ProButtonTool57.SharedProps.Caption = "Align &top";
            appearance12.Image = 19;
            _ProButtonTool58.SharedProps.AppearancesSmall.Appearance = appearance12;
            _ProButtonTool58.SharedProps.Caption = "Align &middle";
            appearance13.Image = 16;
            _ProButtonTool59.SharedProps.AppearancesSmall.Appearance = appearance13;
            _ProButtonTool59.SharedProps.Caption = "Align &bottom";
            appearance14.Image = 3;
            _ProButtonTool60.SharedProps.AppearancesSmall.Appearance = appearance14;
            _ProButtonTool60.SharedProps.Caption = "Bring to front";
            appearance15.Image = 0;
            _ProButtonTool61.SharedProps.AppearancesSmall.Appearance = appearance15;
            _ProButtonTool61.SharedProps.Caption = "Send to back";
            appearance16.Image = 9;
            _ProButtonTool62.SharedProps.AppearancesSmall.Appearance = appearance16;
            _ProButtonTool62.SharedProps.Caption = "&Grid";
            appearance17.Image = 10;
            _ProButtonTool63.SharedProps.AppearancesSmall.Appearance = appearance17;
            _ProButtonTool63.SharedProps.Caption = "Undo";
            _ProButtonTool63.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            appearance18.Image = 11;
            _ProButtonTool64.SharedProps.AppearancesSmall.Appearance = appearance18;
            _ProButtonTool64.SharedProps.Caption = "Lock &position";
            appearance19.Image = 1;
            _ProButtonTool65.SharedProps.AppearancesSmall.Appearance = appearance19;
            _ProButtonTool65.SharedProps.Caption = "&Options";
            _ProButtonTool66.SharedProps.Caption = "&Help";
            _ProButtonTool66.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool67});
            _ProButtonTool68.SharedProps.Caption = "&File";
            _ProButtonTool69.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool70.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool73.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool74.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool75.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool68.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool69,
            _ProButtonTool70,
            _ProButtonTool71,
            _ProButtonTool72,
            _ProButtonTool73,
            _ProButtonTool74,
            _ProButtonTool75});
            _ProButtonTool76.SharedProps.Caption = "&Tools";
            _ProButtonTool78.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool80.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool84.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool89.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool90.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool76.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool77,
            _ProButtonTool78,
            _ProButtonTool79,
            _ProButtonTool80,
            _ProButtonTool81,
            _ProButtonTool82,
            _ProButtonTool83,
            _ProButtonTool84,
            _ProButtonTool85,
            _ProButtonTool86,
            _ProButtonTool87,
            _ProButtonTool88,
            _ProButtonTool89,
            _ProButtonTool90});
            _ProButtonTool91.InstanceProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            _ProButtonTool91.SharedProps.Caption = "&View";
            _ProButtonTool92.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool93.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool94.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool95.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool96.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool97.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool91.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool92,
            _ProButtonTool93,
            _ProButtonTool94,
            _ProButtonTool95,
            _ProButtonTool96,
            _ProButtonTool97});
            appearance20.Image = 8;
            _ProButtonTool98.SharedProps.AppearancesSmall.Appearance = appearance20;
            _ProButtonTool98.SharedProps.Caption = "&About";
            _ProButtonTool99.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.Segmented;
            appearance21.Image = 6;
            _ProButtonTool99.SharedProps.AppearancesSmall.Appearance = appearance21;
            _ProButtonTool99.SharedProps.Caption = "&New";
            _ProButtonTool99.SharedProps.ShowInCustomizer = false;
            _ProButtonTool99.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool100,
            _ProButtonTool101,
            _ProButtonTool102,
            _ProButtonTool103,
            _ProButtonTool104,
            _ProButtonTool105});
            _ProButtonTool106.SharedProps.Caption = "&Button";
            _ProButtonTool107.SharedProps.Caption = "&Panel";
            _ProButtonTool108.SharedProps.Caption = "&Listbox";
            _ProButtonTool109.SharedProps.Caption = "&Label";
            _ProButtonTool110.SharedProps.Caption = "&Image";
            appearance22.Image = 26;
            _ProButtonTool111.SharedProps.AppearancesSmall.Appearance = appearance22;
            _ProButtonTool111.SharedProps.Caption = "&Snap on Grid";
            _ProButtonTool111.SharedProps.Enabled = false;
            appearance23.Image = 27;
            _ProButtonTool112.SharedProps.AppearancesSmall.Appearance = appearance23;
            _ProButtonTool112.SharedProps.Caption = "Align t&o Grid";
            _ProButtonTool112.SharedProps.Enabled = false;
            _ProButtonTool113.SharedProps.Caption = "&Edit";
            _ProButtonTool115.InstanceProps.IsFirstInGroup = true;
            _ProButtonTool113.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool114,
            _ProButtonTool115,
            _ProButtonTool116,
            _ProButtonTool117});
            appearance24.Image = 28;
            _ProButtonTool118.SharedProps.AppearancesSmall.Appearance = appearance24;
            _ProButtonTool118.SharedProps.Caption = "&Cut";
            _ProButtonTool118.SharedProps.Enabled = false;
            _ProButtonTool118.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            appearance25.Image = 29;
            _ProButtonTool119.SharedProps.AppearancesSmall.Appearance = appearance25;
            _ProButtonTool119.SharedProps.Caption = "Cop&y";
            _ProButtonTool119.SharedProps.Enabled = false;
            _ProButtonTool119.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            appearance26.Image = 15;
            _ProButtonTool120.SharedProps.AppearancesSmall.Appearance = appearance26;
            _ProButtonTool120.SharedProps.Caption = "&Paste";
            _ProButtonTool120.SharedProps.Enabled = false;
            _ProButtonTool120.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            appearance27.Image = 30;
            _ProButtonTool121.SharedProps.AppearancesSmall.Appearance = appearance27;
            _ProButtonTool121.SharedProps.Caption = "S&cale window";
            appearance28.Image = 31;
            _ProButtonTool122.SharedProps.AppearancesSmall.Appearance = appearance28;
            _ProButtonTool122.SharedProps.Caption = "Make screenshot";
            _ProButtonTool122.SharedProps.Enabled = false;
            appearance29.Image = 32;
            _ProButtonTool123.SharedProps.AppearancesSmall.Appearance = appearance29;
            _ProButtonTool123.SharedProps.Caption = "Build &ZIP";
            _ProButtonTool123.SharedProps.Enabled = false;
            _ProButtonTool124.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            _ProButtonTool124.SharedProps.Caption = "&Call Info panel";
            _ProButtonTool124.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool125.SharedProps.Caption = "&Tab Index";
            _ProButtonTool125.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            _ProButtonTool125.SharedProps.Shortcut = System.Windows.Forms.Shortcut.F12;
            appearance30.Image = ((object)(resources.GetObject("appearance30.Image")));
            _ProButtonTool126.SharedProps.AppearancesSmall.Appearance = appearance30;
            _ProButtonTool126.SharedProps.Caption = "&Export skin";
            _ProButtonTool127.SharedProps.Caption = "Slider";
            _ProButtonTool128.SharedProps.Caption = "Switch mode";
            this.ultbMain.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _ProButtonTool42,
            _ProButtonTool43,
            _ProButtonTool44,
            _ProButtonTool45,
            _ProButtonTool46,
            _ProButtonTool47,
            _ProButtonTool48,
            _ProButtonTool49,
            _ProButtonTool50,
            _ProButtonTool51,
            _ProButtonTool52,
            _ProButtonTool53,
            _ProButtonTool54,
            _ProButtonTool55,
            _ProButtonTool56,
            _ProButtonTool57,
            _ProButtonTool58,
            _ProButtonTool59,
            _ProButtonTool60,
            _ProButtonTool61,
            _ProButtonTool62,
            _ProButtonTool63,
            _ProButtonTool64,
            _ProButtonTool65,
            _ProButtonTool66,
            _ProButtonTool68,
            _ProButtonTool76,
            _ProButtonTool91,
            _ProButtonTool98,
            _ProButtonTool99,
            _ProButtonTool106,
            _ProButtonTool107,
            _ProButtonTool108,
            _ProButtonTool109,
            _ProButtonTool110,
            _ProButtonTool111,
            _ProButtonTool112,
            _ProButtonTool113,
            _ProButtonTool118,
            _ProButtonTool119,
            _ProButtonTool120,
            _ProButtonTool121,
            _ProButtonTool122,
            _ProButtonTool123,
            _ProButtonTool124,
            _ProButtonTool125,
            _ProButtonTool126,
            _ProButtonTool127,
            _ProButtonTool128});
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
