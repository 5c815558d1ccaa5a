/*
 * Defines the application's main designer window and the process entry point. Main passes the
 * command-line arguments to the form's constructor and runs it as the message loop. The form holds
 * string constants for XML attribute names, plus fields for toolbars, docking panes, a checked
 * control list, a property grid, a preview picture, a status bar and a selection rectangle.
 * Dispose releases the designer-owned component container before the base form cleans up.
 */
#region using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using  Infragistics.Win;
using  Infragistics.Win.UltraWinToolbars;
using  Infragistics.Win.UltraWinDock;

using Chilkat;
#endregion using directives

namespace PhoneCtlDesigner
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region private vars and contants
		//constants
		private const string m_cMULTISELECT = "Multiple selection"; //string
		/// <summary>
		/// Attribute names read or written in the designer's XML; Top, Left, Width and Height are
		/// capitalized while the others are lowercase, so lookups must match this exact casing.
		/// </summary>
		private const string m_cXML_ID = "id"; //string
		private const string m_cXML_TYPE = "type"; //string
		private const string m_cXML_VTYPE = "vtype"; //string
		private const string m_cXML_SHOW = "show"; //string
		private const string m_cXML_LOCKED = "locked"; //string
		private const string m_cXML_TOP = "Top"; //string
		private const string m_cXML_LEFT = "Left"; //string
		private const string m_cXML_WIDTH = "Width"; //string
		private const string m_cXML_HEIGHT = "Height"; //string
		private const string m_cNOIMAGE = "NO_IMAGE";
		private const string m_cNOCAPTION = "NO_CAPTION";
		#endregion

		#region Controls and components
		private System.ComponentModel.IContainer components;
		//controls
        private System.Windows.Forms.StatusBar stbMain;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.OpenFileDialog dlgOpen;
        private System.Windows.Forms.SaveFileDialog dlgSave;
        /// <summary>
        /// The toolbar manager is paired with the four dock areas that follow, one per form edge.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultbMain;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.Panel pnlWindow;
        private System.Windows.Forms.ImageList imlToolbar;
        private System.Windows.Forms.StatusBarPanel pnlStack;
        private System.Windows.Forms.StatusBarPanel pnlFilename;
        private System.Windows.Forms.StatusBarPanel pnlSaving;
        /// <summary>
        /// The dock manager works with the docking areas, the four unpinned tab areas and the
        /// auto-hide control declared below.
        /// </summary>
        private Infragistics.Win.UltraWinDock.UltraDockManager dockMain;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea3;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea4;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _frmMainUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _frmMainUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _frmMainUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _frmMainUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.AutoHideControl _frmMainAutoHideControl;
        /// <summary>
        /// The checked list of controls sits beside the property grid.
        /// </summary>
        private System.Windows.Forms.CheckedListBox lstControls;
        private System.Windows.Forms.PropertyGrid grdProps;
        private System.Windows.Forms.Panel pnlPreview;
        private System.Windows.Forms.PictureBox picPreview;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        private DockableWindow dockableWindow3;
        private WindowDockingArea windowDockingArea5;
        private WindowDockingArea windowDockingArea1;
        private StatusBarPanel pnlMode;
		#endregion

        private Rectangle m_oSelectRect; 
		#region Main Entry Point
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] argv)
		{
            // The constructor receives the raw argument array, so any file path or option on the
            // command line reaches the form before its message loop starts.
            frmMain oMain = new frmMain(argv);
            // Application.Run blocks until this form closes, and the STAThread attribute gives it
            // the single-threaded apartment that Windows Forms and the common file dialogs
            // require.
            Application.Run(oMain);
		}

	
		#endregion
            #region dispose code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed objects are released only on an explicit Dispose call, not during
            // finalization.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // Runs whether or not disposing is true, so the base form always frees its own
            // resources.
            base.Dispose( disposing );
        }
        #endregion

	}
}
