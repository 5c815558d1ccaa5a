/*
 * Handles the designer main window's user events: it picks a mode from the command line, sends
 * toolbar clicks to control creation, file, alignment and clipboard actions, draws the design
 * surface and the rubber-band selection, and writes property-grid edits back onto the window or
 * the selected controls. A drag runs through three handlers in order: mouse down stores the start
 * point in m_oMouseArgs, mouse move draws the band and keeps it in m_oSelectRect, and mouse up
 * clears the start and calls ApplySelection. The fields m_fOther, m_sCurrentMode and m_sRootNode
 * change together, set by the constructor and by the "Switch mode" tool. m_fOther also decides
 * whether m_oWindowProps is a WindowProps or a plain WindowPropsBase, and the paint handler relies
 * on that. Many handlers end with Screenshot(false) so the preview follows each change.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using Chilkat;

namespace PhoneCtlDesigner {
	public partial class frmMain : System.Windows.Forms.Form {
		/// <summary>
		/// Property object for the design window itself, shown in the grid when no control is
		/// selected. In PhoneControl mode it is a WindowProps, which the paint handler casts it to.
		/// </summary>
		private WindowPropsBase m_oWindowProps = null;
		/// <summary>
		/// Mouse-down arguments of a rubber-band drag in progress; it is non-null only between
		/// MouseDown and MouseUp, and MouseMove draws only while it is set.
		/// </summary>
		private System.Windows.Forms.MouseEventArgs m_oMouseArgs = null;
		/// <summary>
		/// The design surface; grid drawing, control lookups, selection and tab-index display all
		/// go through this panel.
		/// </summary>
		private System.Windows.Forms.Panel m_oCurrentPanel = null;
		private zCtlContainer m_oLastSelCtl = null;
		/// <summary>
		/// Created in the constructor with an initial capacity of 10; a Stack grows past that when
		/// needed.
		/// </summary>
		private Stack m_oSelectBuffer = null;
		private ApplicationProps m_oAppProps = new ApplicationProps();
		/// <summary>
		/// User-facing strings are read through GetResString, which turns a missing key into a
		/// marker text.
		/// </summary>
		private System.Resources.ResourceManager m_oResMgr = new System.Resources.ResourceManager("PhoneCtlDesigner.Resource", Assembly.GetExecutingAssembly());
		private ArrayList m_oExpProvs = new ArrayList();
		/// <summary>
		/// The constructor gives it the providers read by LoadExportProviders together with the
		/// current mode name.
		/// </summary>
		private frmExport m_oFrmExport = new frmExport();
		private ArrayList m_oCopyNPasteBuffer = new ArrayList();

		/// <summary>
		/// Set on KeyDown while Ctrl is held and cleared on every KeyUp; while set, picking a name
		/// in lstControls leaves the selection unchanged.
		/// </summary>
		private bool m_fCtrlKeyPressed = false;
		/// <summary>
		/// Guards against recursion: replacing BackgroundImage inside its own changed handler
		/// raises the event again, and this flag makes that second call do nothing.
		/// </summary>
		private bool m_fBitmapChange = false;
		private bool m_fIsDirty = false;
		private bool m_fDlgCancel = false;
		/// <summary>
		/// While true, lstControls_SelectedIndexChanged returns before touching the selection.
		/// </summary>
		private bool m_fUserCtlGotFocus = false;
		private bool m_fUndoInProcess = false;
		private bool m_fSaveInProcess = false;
		private bool m_fLoadInProcess = false;
		/// <summary>
		/// True in the "other" mode chosen by "-other" or by "Switch mode"; only then do cut, copy,
		/// paste, Delete, export, zip and screenshot work.
		/// </summary>
		public bool m_fOther = false;
		/// <summary>
		/// True while focus is in the property grid; arrow keys, Delete and letter keys then stay
		/// with the grid instead of acting on the design surface.
		/// </summary>
		private bool m_fNavigInProperties = false;

		private string m_sAppName = "PhoneControl.NET VisualDesigner";
		private string m_sLastControl = "Button";
		private string m_sCurFile = null;
		private string m_sConfigFile = "PhoneCtlDesigner.Config.xml";
		/// <summary>
		/// Format pattern whose {0} becomes "." plus the UI culture name when that file exists
		/// beside the executable, otherwise an empty string; culture de-DE gives
		/// "PhoneCtlDesigner.TBConfig.de-DE.xml", the fallback is "PhoneCtlDesigner.TBConfig.xml".
		/// </summary>
		private string m_sToolbarConfigFile = "PhoneCtlDesigner.TBConfig{0}.xml";
		
		/// <summary>
		/// Root element text for the document; it always changes together with m_sCurrentMode.
		/// </summary>
		private string m_sRootNode = "<PhoneControl/>";
		private string m_sExpProviderFile = "VDesigner.ExportProviders.xml";

		/// <summary>
		/// Mode name shown in pnlMode and handed to the export form; "***" marks the other mode
		/// without a named root.
		/// </summary>
		private string m_sCurrentMode = "PhoneControl";

		/// <summary>
		/// Only the first argument is read, and in lower case: "-other=Foo" gives root
		/// "&lt;foo/&gt;" and mode "foo", while "-other" alone gives "&lt;Other/&gt;" and "***".
		/// Any other first argument keeps PhoneControl mode.
		/// </summary>
		public frmMain(string[] argv) {
            InitializeComponent();

            string l_sCMDLine = null;
            if (argv.Length > 0) {
                l_sCMDLine = argv[0].ToLower();
                if (l_sCMDLine.StartsWith("-other")) {
                    m_fOther = true;
                    int i;
                    // Everything after the first '=' becomes the root name, lower-cased because
                    // the whole argument was lowered above.
                    if ((i = l_sCMDLine.IndexOf("=")) > -1) {
                        m_sRootNode = "<" + l_sCMDLine.Substring(i + 1) + "/>";
                        m_sCurrentMode = l_sCMDLine.Substring(i + 1);
                    } else {
                        m_sRootNode = "<Other/>";
                        m_sCurrentMode = "***";
                    }
                }
            }
            m_oCurrentPanel = this.pnlWindow;
            // The window property type follows the mode, because painting casts to WindowProps
            // only when m_fOther is false.
            if (m_fOther) {
                m_oWindowProps = new WindowPropsBase();
            } else {
                m_oWindowProps = new WindowProps();
            }
            grdProps.SelectedObject = m_oWindowProps;

            dlgOpen.FileOk += new CancelEventHandler(dlgOpen_FileOk);
            dlgSave.FileOk += new CancelEventHandler(dlgSave_FileOk);

            m_oSelectBuffer = new Stack(10);

            // With culture "de-DE" the localized name is tried first; an invariant culture has an
            // empty Name and yields "PhoneCtlDesigner.TBConfig..xml", which normally does not
            // exist and falls back.
            string l_sTBConfigFile = string.Format(m_sToolbarConfigFile, "." + CultureInfo.CurrentUICulture.Name);
            if (File.Exists(Application.StartupPath + "\\" + l_sTBConfigFile)) {
                m_sToolbarConfigFile = l_sTBConfigFile;
            } else {
                m_sToolbarConfigFile = string.Format(m_sToolbarConfigFile, "");
            }

            // InitProviders needs the list that LoadExportProviders fills, so these calls must
            // keep this order.
            LoadConfig();
            LoadExportProviders();
            this.m_oFrmExport.InitProviders(m_oExpProvs, m_sCurrentMode);
		}

		/// <summary>
		/// Dispatches on the tool key; "New" reuses the key of the last control type created, so
		/// after a Label it makes another Label. Keys without a case do nothing but refresh the
		/// preview at the end.
		/// </summary>
		private void ultbMain_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e) {
            zCtlContainer l_oCtl;
            zBitmap l_oImg;
            // The selection is read once before the switch; only "Lock position" uses it.
            ArrayList l_oSelectedControls = GetSelectedControls();
            string tool = ((e.Tool.Key == "New") ? m_sLastControl : e.Tool.Key);
            switch (tool) {
                // Flipping the mode resets root and mode name to their defaults, so a name given
                // with "-other=" is not kept.
                case "Switch mode":
                    {
                        m_fOther = !m_fOther;
                        m_sCurrentMode = m_fOther ? "***" : "PhoneControl";
                        m_sRootNode = m_fOther ? "<Other/>" : "<PhoneControl/>";
                        SwitchMode();
                        break;
                    }
                case "Screenshot":
                    {
                        Screenshot(true);
                        break;
                    }
                case "BuildZip":
                    {
                        BuildZip();
                        break;
                    }
                // Each control tool stores its key in m_sLastControl so that "New" can repeat it.
                case "Button":
                    {
                        m_sLastControl = tool;
                        MakeNewControl("zButton", null, "Button", true, true);
                        break;
                    }
                case "Panel":
                    {
                        m_sLastControl = tool;
                        MakeNewControl("zPanel", null, "Panel", true, true);
                        break;
                    }
                case "Listbox":
                    {
                        m_sLastControl = tool;
                        MakeNewControl("zListbox", null, "Listbox", true, true);
                        break;
                    }
                // Label, Image and Slider are all zPanel controls, told apart only by CustomDrawn
                // and their caption or image.
                case "Label":
                    {
                        m_sLastControl = tool;
                        l_oCtl = MakeNewControl("zPanel", null, "Label", true, true);
                        l_oCtl.SetProperty("CustomDrawn", true);
                        l_oCtl.SetProperty("Caption", "Label");
                        break;
                    }
                // GetEmbeddedImage returns null when the resource is missing, in which case the
                // zBitmap holds no image.
                case "Image":
                    {
                        m_sLastControl = tool;
                        l_oCtl = this.MakeNewControl("zPanel", null, "Image", true, true);
                        l_oCtl.SetProperty("CustomDrawn", true);
                        l_oCtl.SetProperty("Caption", "");
                        l_oImg = new zBitmap("");
                        l_oImg.Image = GetEmbeddedImage("Logo 3D.png");
                        l_oCtl.SetProperty("Image", l_oImg);
                        break;
                    }
                case "Slider":
                    {
                        m_sLastControl = tool;
                        l_oCtl = this.MakeNewControl("zPanel", null, "Slider", true, true);
                        l_oCtl.SetProperty("CustomDrawn", true);
                        l_oCtl.SetProperty("Caption", "");
                        l_oImg = new zBitmap("");
                        l_oImg.Image = GetEmbeddedImage("Slider.png");
                        l_oCtl.SetProperty("Image", l_oImg);
                        break;
                    }
                case "Open":
                    {
                        OpenFile();
                        break;
                    }
                // A document never saved has no file name, so Save falls back to Save as.
                case "Save":
                    {
                        if (this.m_sCurFile == null) {
                            this.SaveFileAs();
                        } else {
                            this.SaveFile();
                        }
                        break;
                    }
                case "Save as":
                    {
                        this.SaveFileAs();
                        break;
                    }
                case "Export":
                    {
                        ExportAs();
                        break;
                    }
                case "Exit":
                    {
                        DoExit();
                        break;
                    }
                // These tools show or hide the named object by the checked state of their button;
                // the cast holds only because these keys are StateButtonTool tools.
                case "Dial":
                case "ReadSMS":
                case "ComposeSMS":
                case "CallInfo":
                case "Info":
                    {
                        ShowHideObject(e.Tool.Key, ((StateButtonTool)e.Tool).Checked);
                        break;
                    }
                // Nudges move by one grid step; with a grid of 8 by 8, "Nudge up" shifts the
                // selection by -8 on Y.
                case "Nudge up":
                    {
                        NudgeControls(0, -m_oAppProps.Grid.Y);
                        break;
                    }
                case "Nudge down":
                    {
                        NudgeControls(0, m_oAppProps.Grid.Y);
                        break;
                    }
                case "Nudge left":
                    {
                        NudgeControls(-m_oAppProps.Grid.X, 0);
                        break;
                    }
                case "Nudge right":
                    {
                        NudgeControls(m_oAppProps.Grid.X, 0);
                        break;
                    }
                case "Align left":
                    {
                        AlignControlsX(ContentAlignment.MiddleLeft);
                        break;
                    }
                case "Align center":
                    {
                        AlignControlsX(ContentAlignment.MiddleCenter);
                        break;
                    }
                case "Align right":
                    {
                        AlignControlsX(ContentAlignment.MiddleRight);
                        break;
                    }
                case "Align top":
                    {
                        AlignControlsY(ContentAlignment.TopCenter);
                        break;
                    }
                case "Align middle":
                    {
                        AlignControlsY(ContentAlignment.MiddleCenter);
                        break;
                    }
                case "Align bottom":
                    {
                        AlignControlsY(ContentAlignment.BottomCenter);
                        break;
                    }
                // Every control's InFront flag is rewritten: selected ones get true, all others
                // false. "Send2back" below does the mirror image.
                case "Bring2front":
                    {
                        foreach (zCtlContainer l_oSelCtl in GetAllControls()) {
                            if (l_oSelCtl.Selected) {
                                l_oSelCtl.BringToFront();
                                l_oSelCtl.InFront = true;
                            } else {
                                l_oSelCtl.InFront = false;
                            }
                        }
                        break;
                    }
                case "Send2back":
                    {
                        foreach (zCtlContainer l_oSelCtl in GetAllControls()) {
                            if (l_oSelCtl.Selected) {
                                l_oSelCtl.SendToBack();
                                l_oSelCtl.InFront = false;
                            } else {
                                l_oSelCtl.InFront = true;
                            }
                        }
                        break;
                    }
                // Invalidate repaints the panel so that the grid appears or disappears at once.
                case "Grid":
                    {
                        m_oAppProps.ShowGrid = !m_oAppProps.ShowGrid;
                        m_oCurrentPanel.Invalidate();
                        SetupGrid();
                        Screenshot(false);
                        break;
                    }
                case "Undo":
                    {
                        Undo();
                        break;
                    }
                // Each selected control is toggled on its own, so a mixed selection stays mixed,
                // only inverted.
                case "Lock position":
                    {
                        foreach (zCtlContainer l_oSelCtl in l_oSelectedControls) {
                            l_oSelCtl.Locked = !l_oSelCtl.Locked;
                        }
                        break;
                    }
                case "Config": 
                    {
                        ShowConfig();
                        break;
                    }
                case "About":
                {
                    frmAbout l_oAbout = new frmAbout();
                    l_oAbout.ShowDialog(this);
                    break;
                }
                case "Snap on Grid":
                    {
                        SnapOnGrid();
                        break;
                    }
                case "Align to Grid":
                    {
                        AlignToGrid();
                        break;
                    }
                // The clipboard tools work only in the other mode; Cut copies before deleting so
                // the buffer holds the removed controls.
                case "Cut":
                    {
                        if (this.m_fOther) {
                            CopySelectedControls();
                            DeleteSelectedControls();
                        }
                        break;
                    }
                case "Copy":
                    {
                        if (this.m_fOther) CopySelectedControls();
                        break;
                    }
                case "Paste":
                    {
                        if (this.m_fOther) PasteControls();
                        break;
                    }
                case "Scale window": 
                    {
                        ScaleWindow();
                        break;
                    }
                // The new state is the inverse of the first control's flag and is applied to all
                // controls, which unifies mixed states; an empty panel is skipped.
                case "TabIndex": {
                        if (this.m_oCurrentPanel.Controls.Count > 0) {
                            this.ShowTabIndex(!((zCtlContainer)this.m_oCurrentPanel.Controls[0]).ShowTabIndex);
                        }
                        break;
                    }
            }
			
                // Runs after every tool, including those that changed nothing.
                Screenshot(false);
		}

		private void ActivateBackground() {
			this.UnselectControls();
			this.grdProps.SelectedObject = this.m_oWindowProps;
		}

		/// <summary>
		/// Clicking empty surface shows the window's properties; focusing the panel raises its
		/// Enter event, so arrow keys act on controls again.
		/// </summary>
		private void pnlWindow_Click(object sender, System.EventArgs e) {
			this.ActivateBackground();
			this.m_oCurrentPanel.Focus();
		}

		private void pnlWindow_Enter(object sender, System.EventArgs e) {
			this.m_fNavigInProperties = false;
		}

		/// <summary>
		/// Drawing order is grid, padding frame, then title, so the title lies over the grid.
		/// </summary>
		private void pnlWindow_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			//Falls das Raster eigeschaltet ist wird es gezeichnet
			if (m_oAppProps.ShowGrid && m_oAppProps.UseGrid)
				ControlPaint.DrawGrid(e.Graphics, m_oCurrentPanel.ClientRectangle, new Size(m_oAppProps.Grid.X, m_oAppProps.Grid.Y), Color.Silver);
            // The casts below need a WindowProps, which exists only when m_fOther is false.
            if (!m_fOther) {
                //Falls Padding angegeben ist, wird es markiert
                if ((((WindowProps)m_oWindowProps).PaddingLeft> 0 ||
                    ((WindowProps)m_oWindowProps).PaddingTop > 0 ||
                    ((WindowProps)m_oWindowProps).PaddingRight > 0 ||
                    ((WindowProps)m_oWindowProps).PaddingBottom > 0) && m_oAppProps.ShowPadding) {
                        HatchBrush brush = new HatchBrush(HatchStyle.Percent50, Color.Gray, Color.Silver);
                        // Frame example: width 240, PaddingLeft 10 and PaddingRight 5 give a
                        // rectangle starting at x 10 with width 225.
                        Rectangle rect = new Rectangle(((WindowProps)m_oWindowProps).PaddingLeft, ((WindowProps)m_oWindowProps).PaddingTop,
                            ((WindowProps)m_oWindowProps).Width - ((WindowProps)m_oWindowProps).PaddingRight - ((WindowProps)m_oWindowProps).PaddingLeft,
                            ((WindowProps)m_oWindowProps).Height - ((WindowProps)m_oWindowProps).PaddingBottom - ((WindowProps)m_oWindowProps).PaddingTop);
                        using (Pen pen = new Pen(brush, 1))
                            e.Graphics.DrawRectangle(pen, rect);
                        brush.Dispose();

                }
                //Titel zeichnen
                Font font = ((WindowProps)m_oWindowProps).Font;
                Brush txtBrush = new SolidBrush(((WindowProps)m_oWindowProps).FontColor);
                SolidBrush borderBrush = new SolidBrush(Color.FromArgb(200, Color.Black));
                StringFormat strFormat = new StringFormat(StringFormatFlags.NoWrap);
                int intLineSpacing = Convert.ToInt32(font.Size * font.FontFamily.GetLineSpacing(FontStyle.Regular) / font.FontFamily.GetEmHeight(FontStyle.Regular));

                // The title is drawn twice without wrapping: first in black at alpha 200, offset 1
                // right and 2 down, then in the font colour at TitleLeft, TitleTop.
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                //Schatten
                e.Graphics.DrawString(((WindowProps)m_oWindowProps).Title, font, borderBrush, ((WindowProps)m_oWindowProps).TitleLeft + 1, ((WindowProps)m_oWindowProps).TitleTop + 2, strFormat);
                //Text
                e.Graphics.DrawString(((WindowProps)m_oWindowProps).Title, font, txtBrush, ((WindowProps)m_oWindowProps).TitleLeft, ((WindowProps)m_oWindowProps).TitleTop, strFormat);
                
            }
		}

		/// <summary>
		/// Stores the drag start that MouseMove and ApplySelection measure from.
		/// </summary>
		private void pnlWindow_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			m_oMouseArgs = e;
		}

		/// <summary>
		/// Refresh erases the band frame, which was drawn straight onto the panel's graphics,
		/// before the selection is applied.
		/// </summary>
		private void pnlWindow_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			this.m_oMouseArgs = null;
			this.m_oCurrentPanel.Refresh();
			ApplySelection();
		}

		/// <summary>
		/// Each move repaints the panel to erase the previous frame and then draws the new one.
		/// Example: start (10,10), pointer (50,40) gives outer 40x30 at (10,10) and inner 36x26 at
		/// (12,12), a 2-pixel band; dragging up or left gives negative sizes.
		/// </summary>
		private void pnlWindow_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (this.m_oMouseArgs != null) {
				this.m_oCurrentPanel.Refresh();
				Rectangle outer = new Rectangle(m_oMouseArgs.X, m_oMouseArgs.Y, e.X - m_oMouseArgs.X, e.Y - m_oMouseArgs.Y);
				Rectangle inner = new Rectangle(m_oMouseArgs.X + 2, m_oMouseArgs.Y + 2, e.X - m_oMouseArgs.X - 4, e.Y - m_oMouseArgs.Y - 4);
                // Kept for ApplySelection at mouse up.
                this.m_oSelectRect = outer;
				using (Graphics l_oGraphics = this.m_oCurrentPanel.CreateGraphics())
					ControlPaint.DrawSelectionFrame(l_oGraphics, false, outer, inner, Color.White);
			}
		}

		/// <summary>
		/// Selects every shown control that the rubber band touches; the grid shows the last one. The
		/// band is dragged in any direction and is cleared, so a later plain click selects nothing.
		/// </summary>
		private void ApplySelection() {
			// Normalizes a backward drag: start (50,40) to (10,10) stores X 50, width -40, and
			// becomes left 10, right 50, top 10, bottom 40.
			Rectangle l_oRect = Rectangle.FromLTRB(Math.Min(m_oSelectRect.Left, m_oSelectRect.Right), Math.Min(m_oSelectRect.Top, m_oSelectRect.Bottom),
				Math.Max(m_oSelectRect.Left, m_oSelectRect.Right), Math.Max(m_oSelectRect.Top, m_oSelectRect.Bottom));
			this.m_oSelectRect = Rectangle.Empty;
			if (l_oRect.Width == 0 || l_oRect.Height == 0) return;
			// Selection only adds: controls outside the band keep whatever state they had.
			foreach (zCtlContainer l_oCtl in this.m_oCurrentPanel.Controls) {
				if (l_oCtl.Visible && l_oCtl.Bounds.IntersectsWith(l_oRect)) {
					l_oCtl.Selected = true;
					this.grdProps.SelectedObject = l_oCtl.PropertyObject;
				}
			}
		}

		private void pnlWindow_BackgroundImageChanged(object sender, System.EventArgs e) {
			if (!this.m_fBitmapChange) {
				this.m_fBitmapChange = true;
				// The image is replaced by a copy scaled to the panel size; the guard above stops
				// the event raised by this assignment from scaling again.
				this.m_oCurrentPanel.BackgroundImage = new Bitmap(this.m_oCurrentPanel.BackgroundImage, this.m_oCurrentPanel.Size);
				this.m_fBitmapChange = false;
			}
		}

		/// <summary>
		/// Rescales from the current, already scaled image, so the bitmap follows each new panel
		/// size.
		/// </summary>
		private void pnlWindow_Resize(object sender, System.EventArgs e) {
			if (this.m_oCurrentPanel.BackgroundImage != null) {
				this.m_oCurrentPanel.BackgroundImage = new Bitmap(this.m_oCurrentPanel.BackgroundImage, this.m_oCurrentPanel.Size);
			}
		}

		private void ShowTabIndex(bool pi_fState) {
			// Layout is suspended while every control's flag changes, so the panel lays out once
			// at the end.
			this.m_oCurrentPanel.SuspendLayout();
			foreach (zCtlContainer zctl in this.m_oCurrentPanel.Controls) {
				zctl.ShowTabIndex = pi_fState;
			}
			this.m_oCurrentPanel.ResumeLayout();
		}

		/// <summary>
		/// Each edit marks the document dirty and calls AddToStack before it is applied. Window
		/// edits go to SetWindowProperty by label; control edits go to every selected control
		/// through SetPropertyOnSelected.
		/// </summary>
		private void grdProps_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
			this.SetDirty(true);
			this.AddToStack();
			if (this.grdProps.SelectedObject.Equals(this.m_oWindowProps)) {
				this.SetWindowProperty(e.ChangedItem.Label.ToString(), e.ChangedItem.Value);
			} else {
                // The grid has already written the new value into the property object. It is put
                // back, so that the undo buffer keeps the old value and a refused Id change below
                // leaves the old Id.
                object l_oValue = e.ChangedItem.Value;
                // The old value is put back only when the descriptor belongs to the selected
                // object's type; otherwise the object is left as the grid wrote it.
                if (e.ChangedItem.PropertyDescriptor.ComponentType.IsInstanceOfType(this.grdProps.SelectedObject)) {
                    e.ChangedItem.PropertyDescriptor.SetValue(this.grdProps.SelectedObject, e.OldValue);
                }
                if (e.ChangedItem.Label.ToString() == "Id") {
                    if (m_fOther) {
                        // List entries are matched by their text, so every entry equal to the old
                        // Id gets the new Id.
                        for (int i = 0; i < lstControls.Items.Count; i++) {
                            if (lstControls.Items[i].ToString() == e.OldValue.ToString()) {
                                lstControls.Items[i] = l_oValue;
                            }
                        }
                    } else {
                        return;
                    }
                }
				this.SetPropertyOnSelected(e.ChangedItem.Label.ToString(), l_oValue);
			}
			Screenshot(false);
		}

		private void grdProps_Enter(object sender, System.EventArgs e) {
			this.m_fNavigInProperties = true;
		}

		private void grdProps_Leave(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// The Ctrl state is refreshed on each key down for use by the list selection handler.
		/// </summary>
		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.Control ) {
				this.m_fCtrlKeyPressed = true;
			} else {
				this.m_fCtrlKeyPressed = false;
			}
			// The keys A to Y (Z is left out): typing a letter while not
			// in the property grid moves focus to the grid.
			if (!this.m_fNavigInProperties && e.KeyCode >= Keys.A && e.KeyCode < Keys.Z) {
				this.grdProps.Select();
				// Handled stays false so the key press is not swallowed by this handler.
				e.Handled = false;
			}
		}

		/// <summary>
		/// Outside the grid, arrow keys move the selected controls, passing whether Ctrl is held to
		/// MoveControls; Delete removes controls only in the other mode.
		/// </summary>
		private void frmMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (!this.m_fNavigInProperties) {
				switch (e.KeyCode) {
					case Keys.Up: {
							MoveControls((int)WindowsKeyCodes.VK_UP, e.Control);
							e.Handled = true;
							break;
						}
					case Keys.Left: {
							MoveControls((int)WindowsKeyCodes.VK_LEFT, e.Control);
							e.Handled = true;
							break;
						}
					case Keys.Right: {
							MoveControls((int)WindowsKeyCodes.VK_RIGHT, e.Control);
							e.Handled = true;
							break;
						}
					case Keys.Down: {
							MoveControls((int)WindowsKeyCodes.VK_DOWN, e.Control);
							e.Handled = true;
							break;
						}
					case Keys.Delete: {
							if (m_fOther) DeleteSelectedControls();
							break;
						}
				}
				Screenshot(false);
			}
			// Cleared on every key release, whatever the key.
			this.m_fCtrlKeyPressed = false;
		}

		private void frmMain_Load(object sender, System.EventArgs e) {
			// Toolbar states read m_oAppProps and m_fOther, both settled once the constructor has
			// run.
			this.InitToolbars();
		}

		private void frmMain_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {					
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Closing is cancelled whenever CheckForSave returns false.
			if (!this.CheckForSave()) {
				e.Cancel = true;
			}
		}

		private void frmMain_Closed(object sender, System.EventArgs e) {
			// The configuration is written only once the form has really closed, so a cancelled
			// close writes nothing.
			this.SaveConfig();
		}

		/// <summary>
		/// ItemCheck fires before the item changes, so e.NewValue is used. Convert.ToBoolean maps
		/// Unchecked (0) to false and both Checked (1) and Indeterminate (2) to true; only a full
		/// check brings the control to the front.
		/// </summary>
		private void lstControls_ItemCheck(object sender, ItemCheckEventArgs e) {
			string l_sCtlName = this.lstControls.Items[e.Index].ToString();
			zCtlContainer l_oCtlSel = FindControl(l_sCtlName);
			if (l_oCtlSel != null) {
				l_oCtlSel.Visible = Convert.ToBoolean(e.NewValue);
				if (e.NewValue == CheckState.Checked) {
					l_oCtlSel.BringToFront();
				}
			}
			this.Screenshot(false);
		}

		/// <summary>
		/// A plain click on a name selects only that control and shows it in the grid; with Ctrl
		/// held or m_fUserCtlGotFocus set the selection is left alone.
		/// </summary>
		private void lstControls_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (this.lstControls.SelectedItem == null) return;
			string l_sCtlName = this.lstControls.SelectedItem.ToString();
			if (this.m_fUserCtlGotFocus) {
				return;
			}
			if (!this.m_fCtrlKeyPressed) {
				zCtlContainer l_oCtlSel = FindControl(l_sCtlName);
				if (l_oCtlSel != null) {
					this.UnselectControls();
					l_oCtlSel.Selected = true;
					l_oCtlSel.BringToFront();
					this.grdProps.SelectedObject = l_oCtlSel.PropertyObject;
				}
			}
		}

		/// <summary>
		/// Manifest names are the default namespace plus the file name, such as
		/// "PhoneCtlDesigner.Slider.png", read from the entry assembly; a missing resource gives
		/// null.
		/// </summary>
		private Image GetEmbeddedImage(string resourceName) {
			Stream str = Assembly.GetEntryAssembly().GetManifestResourceStream("PhoneCtlDesigner." + resourceName);
			if (str == null) return null;
			return Image.FromStream(str);
		}

		/// <summary>
		/// While a save or a load runs, image 12 of imlToolbar is drawn at the item's top-left
		/// corner at its own size.
		/// </summary>
		private void stbMain_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent) {
			if (m_fSaveInProcess || m_fLoadInProcess) {
				sbdevent.Graphics.DrawImage(imlToolbar.Images[12],new Rectangle(sbdevent.Bounds.Location,imlToolbar.Images[12].Size));
			}
		}

		/// <summary>
		/// Turns each escaped "\n" in the resource text into a real line break; missing keys and
		/// lookup exceptions both give the marker text instead of throwing.
		/// </summary>
		private string GetResString(string pi_sResString) {
			try {
				string l_sResult = m_oResMgr.GetString(pi_sResString);
				if (l_sResult != null) {
					l_sResult = l_sResult.Replace("\\n",Environment.NewLine);
				} else {
					l_sResult = "{-- ResString not found --}";
				}
				return l_sResult;
			} catch (System.Exception) {
				return "{-- ResString not found --}";
			}
		}

		/// <summary>
		/// Status panel 1 shows the localized prefix, then the name and size of each file added to
		/// the zip.
		/// </summary>
		private void ZIP_OnFileAdded(object sender, Chilkat.FileAddedEventArgs args) {
			stbMain.Panels[1].Text = GetResString("strPacked")+args.FileName+"  "+args.FileSize;
		}

		private void l_oZIP_OnToBeAdded(object sender, Chilkat.ToBeAddedEventArgs args) {
		}

		/// <summary>
		/// A fresh property object of the mode's type replaces the old one, so window settings are
		/// reset on each switch; the grid then shows it.
		/// </summary>
		private void SwitchMode() {
			if (m_fOther) {
				this.m_oWindowProps = new WindowPropsBase();
			} else {
				this.m_oWindowProps = new WindowProps();
			}
			this.pnlMode.Text = this.m_sCurrentMode;
			this.InitToolbars();
			this.m_oCurrentPanel.Refresh();
			this.grdProps.SelectedObject = m_oWindowProps;
			this.grdProps.Refresh();
		}

		/// <summary>
		/// Tools are looked up by key; if any lookup throws, the catch ends the setup at that
		/// point.
		/// </summary>
		private void InitToolbars() {
			try {
				this.ultbMain.Toolbars["Tools"].Tools["Align to Grid"].SharedProps.Enabled = m_oAppProps.UseGrid;
				this.ultbMain.Toolbars["Tools"].Tools["Snap on Grid"].SharedProps.Enabled = m_oAppProps.UseGrid;
				this.EnableView(false);

				// "New" works only in the other mode; BuildZip and Screenshot are disabled here
				// and enabled again just below for the other mode.
				this.ultbMain.Toolbars["Standard"].Tools["New"].SharedProps.Enabled = m_fOther;
				this.ultbMain.Toolbars["Standard"].Tools["BuildZip"].SharedProps.Enabled = false;
				this.ultbMain.Toolbars["Standard"].Tools["Screenshot"].SharedProps.Enabled = false;

				if (m_fOther) {
					this.ultbMain.Toolbars["View"].Visible = false;
					this.ultbMain.Toolbars["Standard"].Tools["Cut"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Copy"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Paste"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Export"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["BuildZip"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Screenshot"].SharedProps.Enabled = true;
				} else {
					this.ultbMain.Toolbars["View"].Visible = true;
					this.ultbMain.Toolbars["Standard"].Tools["Cut"].SharedProps.Enabled = false;
					this.ultbMain.Toolbars["Standard"].Tools["Copy"].SharedProps.Enabled = false;
					this.ultbMain.Toolbars["Standard"].Tools["Paste"].SharedProps.Enabled = false;
					this.ultbMain.Toolbars["Standard"].Tools["Export"].SharedProps.Enabled = false;
					this.ultbMain.Toolbars["Standard"].Tools["BuildZip"].SharedProps.Enabled = false;
					this.ultbMain.Toolbars["Standard"].Tools["Screenshot"].SharedProps.Enabled = false;
				}
			} catch (System.Exception l_oException) {
				l_oException.ToString();
			}
		}

		/// <summary>
		/// The preview keeps the design panel's aspect ratio, fills 90% of the shorter side and is
		/// centred. Example: pane 200x300 and panel 240x320 give width 180, height 180/240*320 =
		/// 240, left 10 and top 30.
		/// </summary>
		private void pnlPreview_Resize(object sender, System.EventArgs e) {
			if (this.pnlPreview.Width < this.pnlPreview.Height) {
				picPreview.Width = (int)(this.pnlPreview.Width * 0.9);
				picPreview.Height = (int)(((float)this.picPreview.Width / ((float)this.m_oCurrentPanel.Width)) * this.m_oCurrentPanel.Height);
			} else {
				picPreview.Height = (int)(this.pnlPreview.Height * 0.9);
				picPreview.Width = (int)(((float)this.picPreview.Height / ((float)this.m_oCurrentPanel.Height)) * this.m_oCurrentPanel.Width);
			}
			this.picPreview.Left = (this.pnlPreview.Width - this.picPreview.Width) / 2;
			this.picPreview.Top = (this.pnlPreview.Height - this.picPreview.Height) / 2;
			this.Screenshot(false);
		}

	}
}
