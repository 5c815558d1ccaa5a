/*
 * Carries out the designer's editing commands on the controls of the current panel
 * (m_oCurrentPanel) and on the window's property object. Most commands begin with
 * GetSelectedControls or GetAllControls, which walk the panel's children and one level of their
 * sub-controls. They change each control through its SetProperty/GetProperty pair and then refresh
 * grdProps, so the property grid shows the new values. Selection history is kept on
 * m_oSelectBuffer as '|'-joined Id strings, pushed by AddToStack and popped by Undo. Settings live
 * in m_oAppProps, which is loaded from and saved to an XML file in the startup folder, and
 * BuildZip packs the current layout file with every image and sound file it references.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Infragistics.Win.UltraWinToolbars;
using Chilkat;
using System.Threading;

namespace PhoneCtlDesigner
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		public void SetWindowProperty(string pi_sName, object pi_oValue)
		{
			string l_sPropName   = null;

			// The name is first passed through the window property object's public
			// TranslatePropName method, called by reflection, so names from elsewhere can be
			// mapped to panel property names. A null result falls back to the name as given, and
			// an empty result skips the assignment, though the panel is still invalidated.
			l_sPropName = (string)m_oWindowProps.GetType().InvokeMember("TranslatePropName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_oWindowProps, new Object[]{pi_sName});
			if (l_sPropName == null) l_sPropName = pi_sName;
			if (l_sPropName != "")
				try
				{
					// A leading '*' marks a bitmap property: the value must be a zBitmap, and its
					// Image goes into the property named without the '*'. Any exception, such as a
					// missing property giving a null PropertyInfo or a wrong value type, is caught
					// and ignored.
					if (l_sPropName.StartsWith("*"))
						m_oCurrentPanel.GetType().GetProperty(l_sPropName.Substring(1)).SetValue(m_oCurrentPanel, ((zBitmap)pi_oValue).Image, null);
					else
						m_oCurrentPanel.GetType().GetProperty(l_sPropName).SetValue(m_oCurrentPanel, pi_oValue, null);
				}
				catch{};
			m_oCurrentPanel.Invalidate();
		}


		/// <summary>
		/// Every child of the panel and every sub-control is cast to zCtlContainer, so a child of
		/// any other type throws. Only one level of nesting is searched, and a selected sub-control
		/// is included even when its parent isn't.
		/// </summary>
		private ArrayList GetSelectedControls()
		{
			ArrayList l_aControls = new ArrayList();

			// A parent is added before its own sub-controls, so the list keeps panel order with
			// each parent's selected children after it.
			foreach (Control l_oControl in m_oCurrentPanel.Controls)
			{
				if (((zCtlContainer)l_oControl).Selected)
					l_aControls.Add(l_oControl);

				if (((zCtlContainer)l_oControl).HasSubControls)
					foreach (Control l_oInnerControl in ((zCtlContainer)l_oControl).SubControls)
						if (((zCtlContainer)l_oInnerControl).Selected)
							l_aControls.Add(l_oInnerControl);
			}
			return l_aControls;
		}


		/// <summary>
		/// Lists every control in the same order as GetSelectedControls, ignoring selection.
		/// FindControl, SetupGrid, ScaleWindow and BuildZip rely on it.
		/// </summary>
		private ArrayList GetAllControls()
		{
			ArrayList l_aControls = new ArrayList();

			foreach (Control l_oControl in m_oCurrentPanel.Controls)
			{
				l_aControls.Add(l_oControl);
				if (((zCtlContainer)l_oControl).HasSubControls)
					foreach (Control l_oInnerControl in ((zCtlContainer)l_oControl).SubControls)
						l_aControls.Add(l_oInnerControl);
			}
			return l_aControls;
		}


		private void SetPropertyOnSelected(string pi_sPropName, object pi_oValue)
		{
			ArrayList l_aControls = null;

			l_aControls = GetSelectedControls();
			foreach (zCtlContainer l_oControl in l_aControls)
			{
				l_oControl.SetProperty(pi_sPropName, pi_oValue);
				// The SetProperty call alone doesn't repaint a changed TabIndex, so each affected
				// control is invalidated here.
				if (pi_sPropName.Equals("TabIndex"))
					l_oControl.Invalidate();
			}
		}


		private void UnselectControls()
		{
			ArrayList l_aSelectedControls = null;
			
			l_aSelectedControls = GetSelectedControls();
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
				l_oControl.Selected = false;
			// The property grid is enabled again after the selection is cleared.
			grdProps.Enabled    = true;
		}


		/// <summary>
		/// m_fUndoInProcess is raised for the whole method, so other code can tell that these
		/// selection changes come from an undo. Each selected control first undoes its own last
		/// change.
		/// </summary>
		private void Undo()
		{
			ArrayList    l_aSelectedControls = null;
			zCtlContainer l_oControl;
			string[]	   l_aControls;

			m_fUndoInProcess = true;
			l_aSelectedControls = GetSelectedControls();
			foreach (zCtlContainer l_oCtrl in l_aSelectedControls)
				l_oCtrl.Undo();

			// The top entry on the stack is the current selection, so undo needs at least two
			// entries. It drops the top one and then pops the previous one to reselect.
			if (m_oSelectBuffer.Count > 1)
			{
				// pop last entry
				m_oSelectBuffer.Pop();
				// delete old selection
				UnselectControls();
				// pop new entry
				l_aControls = ((string)m_oSelectBuffer.Pop()).Split('|');
				// select items from new entry
				foreach (string l_sControl in l_aControls)
				{
					// Ids that match no control are skipped, including the empty last item left by
					// the trailing '|' that AddToStack writes after each Id.
					l_oControl = FindControl(l_sControl);
					if (l_oControl != null)
						l_oControl.Selected = true;
				}
			}
			m_fUndoInProcess = false;
		}


		/// <summary>
		/// Only when BuildRelativePath is set does this strip the startup folder and the following
		/// separator. For example, with startup path C:\App, C:\App\img\a.png becomes img\a.png.
		/// Paths outside that folder, and null, are returned unchanged.
		/// </summary>
		private string CreateRelativeFilename(string pi_sFilename)
		{
			if (m_oAppProps.BuildRelativePath)
				if (pi_sFilename != null)
					if (pi_sFilename.StartsWith(Application.StartupPath))
						return pi_sFilename.Substring(Application.StartupPath.Length+1);
					else
						return pi_sFilename;
				else
					return pi_sFilename;
			else
				return pi_sFilename;
		}


		/// <summary>
		/// Runs a linear search over GetAllControls, comparing each control's "Id" property by
		/// exact, case-sensitive string equality. It returns the first match or null.
		/// </summary>
		private zCtlContainer FindControl(String pi_sId)
		{
			string l_sControlId  = null;
			ArrayList l_aControls = null;

			l_aControls = GetAllControls();
			foreach (zCtlContainer l_oControl in l_aControls)
			{
				l_sControlId = (string)l_oControl.GetProperty("Id");
				if (l_sControlId != null)
					if (l_sControlId.Equals(pi_sId))
						return l_oControl;
			}
			return null;
		}


		/// <summary>
		/// Returns the index of the first lstControls item whose text equals the Id, or -1.
		/// ShowHideObject uses this index to set the item's check box.
		/// </summary>
		private int FindControlLst(string pi_sId)
		{
			string l_sControlId  = null;

			for (int l_iIndex=0; l_iIndex<lstControls.Items.Count; l_iIndex++)
			{
				l_sControlId = lstControls.Items[l_iIndex].ToString();
				if (l_sControlId != null)
					if (l_sControlId.Equals(pi_sId))
						return l_iIndex;
			}
			return -1;
		}


		/// <summary>
		/// Records the current selection as a string of Ids, each followed by '|', for example
		/// "btn1|btn2|". Undo later splits it on '|'.
		/// </summary>
		private void AddToStack()
		{
			ArrayList    l_aSelectedControls = null;
			string       l_sSelectedControls = null;
			
			// An empty entry stands for no selection.
			l_sSelectedControls = "";
			
			l_aSelectedControls= GetSelectedControls();
			foreach (zCtlContainer l_oCtrl in l_aSelectedControls)
				l_sSelectedControls += (string)l_oCtrl.GetProperty("Id") + "|";
			m_oSelectBuffer.Push(l_sSelectedControls);
		}


		/// <summary>
		/// The check box in lstControls and the control's visibility are updated separately, so
		/// either one may be missing. Hiding a control also deselects it, and showing it brings it
		/// to the front. The return value is the control's resulting Visible state, or false when
		/// no control has that Id.
		/// </summary>
		private bool ShowHideObject(string pi_sId, bool pi_fState)
		{
			int	  l_iControl	      = 0;

			l_iControl = FindControlLst(pi_sId);
			if (l_iControl > -1)
				lstControls.SetItemCheckState(l_iControl,(pi_fState) ? CheckState.Checked : CheckState.Unchecked);
			zCtlContainer l_oCtrl= FindControl(pi_sId);
			if (l_oCtrl != null)
			{
				l_oCtrl.Visible = pi_fState;
				if (pi_fState)
					l_oCtrl.BringToFront();
				if (l_oCtrl.Selected && !pi_fState)
					l_oCtrl.Selected = false;
				return l_oCtrl.Visible;
			}
			return false;
		}


		/// <summary>
		/// Switches the five preview views on the View toolbar together, then refreshes the preview
		/// image.
		/// </summary>
		private void EnableView(bool pi_fState)
		{
			ultbMain.Toolbars["View"].Tools["Dial"].SharedProps.Enabled = pi_fState; 
			ultbMain.Toolbars["View"].Tools["ReadSMS"].SharedProps.Enabled = pi_fState; 
			ultbMain.Toolbars["View"].Tools["ComposeSMS"].SharedProps.Enabled = pi_fState; 
			ultbMain.Toolbars["View"].Tools["Info"].SharedProps.Enabled = pi_fState; 
			ultbMain.Toolbars["View"].Tools["CallInfo"].SharedProps.Enabled = pi_fState; 
			Screenshot(false);
		}


		/// <summary>
		/// The options dialog edits a copy. Only OK copies it back into m_oAppProps and then
		/// reapplies the grid, repaints and saves, so Cancel leaves the settings untouched.
		/// </summary>
		private void ShowConfig()
		{
			ApplicationProps l_oProps = new ApplicationProps();
			frmOptions       l_frmOptions;

			m_oAppProps.Copy(ref l_oProps);
			l_frmOptions = new frmOptions(l_oProps);
			if (l_frmOptions.ShowDialog(this) == DialogResult.OK)
			{					
				l_oProps.Copy(ref m_oAppProps);
				SetupGrid();
				m_oCurrentPanel.Invalidate();
				SaveConfig();
			}
		}


		/// <summary>
		/// Pushes the grid setting to every control, and enables the two grid tools only while the
		/// grid is on.
		/// </summary>
		private void SetupGrid()
		{
			ArrayList l_aControls = GetAllControls();
			foreach (zCtlContainer l_oControl in l_aControls)
				l_oControl.UseGrid = m_oAppProps.UseGrid;
			ultbMain.Toolbars["Tools"].Tools["Align to Grid"].SharedProps.Enabled = m_oAppProps.UseGrid; 
			ultbMain.Toolbars["Tools"].Tools["Snap on Grid"].SharedProps.Enabled = m_oAppProps.UseGrid; 
		}


		/// <summary>
		/// Serializes m_oAppProps as XML to the config file next to the executable. Any I/O or
		/// serialization failure is ignored, and the preview panel's visibility is applied either
		/// way.
		/// </summary>
		private void SaveConfig()
		{
			XmlSerializer l_oProps = new XmlSerializer(typeof(ApplicationProps));
			StreamWriter  l_oFile  = null;

			try
			{
				l_oFile = new StreamWriter(Application.StartupPath + "\\" + m_sConfigFile);
				l_oProps.Serialize(l_oFile, m_oAppProps);
				l_oFile.Close();
			}
			catch {};
			pnlPreview.Visible = m_oAppProps.ShowPreview;
		}


		/// <summary>
		/// When the file is missing or can't be read, m_oAppProps keeps its current value and the
		/// preview visibility isn't changed.
		/// </summary>
		private void LoadConfig()
		{
			XmlSerializer l_oProps = new XmlSerializer(typeof(ApplicationProps));
			StreamReader  l_oFile;

			try
			{
				l_oFile = new StreamReader(Application.StartupPath + "\\" + m_sConfigFile);
				m_oAppProps = (ApplicationProps)l_oProps.Deserialize(l_oFile);
				l_oFile.Close();
				pnlPreview.Visible = m_oAppProps.ShowPreview;
			}
			catch {};
		}


		private void LoadExportProviders()
		{
			XmlDocument 	    l_oXml          = new XmlDocument();
			XmlNodeList			  l_oNodes        = null;
			zControls.zTools    l_oTools        = new zControls.zTools();
			string              l_sName         = null;
			string              l_sType         = null;
			string              l_sProgId       = null;
			ExportProvider			l_oProvider;
			
			try
			{
				// With a null XmlResolver, the document's external resources, such as DTDs, aren't
				// fetched while loading.
				l_oXml.XmlResolver = null;
				l_oXml.Load(Application.StartupPath + "\\" + m_sExpProviderFile);
				// The "//" path finds ExportProvider elements at any depth, not only directly
				// under the root.
				l_oNodes = l_oXml.DocumentElement.SelectNodes("//ExportProvider");
				foreach (XmlNode l_oNode in l_oNodes)
				{
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem(m_cXML_TYPE), ref l_sType);
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("name"), ref l_sName);
					l_oTools.ApplySetting(l_oNode, ref l_sProgId);
					// A provider is added only when it has both a name and a ProgId. The type may
					// stay null.
					if ((l_sName != null) && (l_sProgId != null))
					{
						l_oProvider = new ExportProvider();
						l_oProvider.ProgId = l_sProgId;
						l_oProvider.Name   = l_sName;
						l_oProvider.Type   = l_sType;
						m_oExpProvs.Add(l_oProvider);
					}
				}
			}
			catch{};
		}


		private void DoExit()
		{
			// The app exits only when CheckForSave reports it may continue, and the settings are
			// saved first.
			if (CheckForSave())
			{
				SaveConfig();
				Application.Exit();
			}
		}


		private void ScaleWindow()
		{
			if (MessageBox.Show(this, GetResString("msgScaling"), m_sAppName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
			{
				this.Cursor = Cursors.WaitCursor;
				try
				{
					float	l_fScaleX	= 0;
					float	l_fScaleY	= 0;
					
					// Each axis scales by the ratio of target to original size. For example,
					// ScaleSize 480x640 over OrgSize 240x320 gives 2.0 on both axes.
					l_fScaleX = (float)m_oAppProps.ScaleSize.Width / (float)m_oAppProps.OrgSize.Width;
					l_fScaleY = (float)m_oAppProps.ScaleSize.Height / (float)m_oAppProps.OrgSize.Height;
					m_oCurrentPanel.Scale(l_fScaleX, l_fScaleY);
					picPreview.Scale(l_fScaleX, l_fScaleY);
					// The preview's position is scaled by hand with the same factors.
					picPreview.Top = (int)(picPreview.Top * l_fScaleY);
					picPreview.Left = (int)(picPreview.Left * l_fScaleX);
					m_oWindowProps.Size = m_oCurrentPanel.Size;
					ArrayList l_aControls = GetAllControls();
					Font l_oFont;
					foreach (zCtlContainer l_oControl in l_aControls)
					{
						l_oControl.ContainedControl.GetType().InvokeMember("Invalidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, l_oControl.ContainedControl, null);
						// The contained control takes the container's scaled size (Mono's Scale
						// scales it twice), and the property object the scaled bounds.
						l_oControl.ContainedControl.GetType().GetProperty("Size").SetValue(l_oControl.ContainedControl, l_oControl.Size, null);
						l_oControl.SetProperty("Location", l_oControl.Location);
						l_oControl.SetProperty("Size", l_oControl.Size);
						l_oFont        = (Font)l_oControl.ContainedControl.GetType().GetProperty("Font").GetValue(l_oControl.ContainedControl, null);
						// Font size follows the vertical factor only. For example, a 9-point font
						// at a factor of 2.0 becomes 18 points.
						l_oControl.SetProperty("Font", new Font(l_oFont.FontFamily, l_oFont.Size * l_fScaleY));
					}
					// The tool is disabled only when scaling finishes without an exception, which
					// prevents scaling the same layout twice.
					ultbMain.Toolbars["Tools"].Tools["Scale window"].SharedProps.Enabled = false; 
				}
				catch{};
				Screenshot(false);
				this.Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Screenshots are skipped entirely while the preview is turned off in the settings.
		/// </summary>
		private void	Screenshot(bool pi_fSave)
		{
			if (m_oAppProps.ShowPreview)
				Screenshot(pi_fSave, true);
		}


		private void Screenshot(bool pi_fSave, bool pi_fShowDialog)
		{
			string l_sScreenshot = null;

			// During loading no preview is drawn, because the layout is still incomplete.
			if (m_fLoadInProcess)
				return;
			
			Image l_ImgOrg = DrawScreen(0, false);
			picPreview.Image = new Bitmap(l_ImgOrg, picPreview.Size);
			// The preview box is always refreshed. A JPEG file is written only when saving is
			// requested and the layout has a file name, using that name with a .jpg extension and
			// scaled to ScreenshotSize.
			if (m_sCurFile != null)
			{
				if (pi_fSave)
				{
					l_sScreenshot = Path.ChangeExtension(m_sCurFile, ".jpg");
					Image l_oImgNew = new Bitmap(l_ImgOrg, m_oAppProps.ScreenshotSize);
					l_oImgNew.Save(l_sScreenshot, System.Drawing.Imaging.ImageFormat.Jpeg);	                  
					if (pi_fShowDialog) 
						MessageBox.Show(this, string.Format(GetResString("msgScreenshot"), l_sScreenshot), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}


		/// <summary>
		/// Packs the current layout into &lt;name&gt;.zip in the startup folder, along with its
		/// screenshot and every referenced image and sound file. It stops early if the layout has
		/// no file name, has no controls, or CheckForSave declines.
		/// </summary>
		private void BuildZip()
		{
			ArrayList  l_aControls	  = GetAllControls();
			ArrayList	 l_aFiles			= new ArrayList();	
			Chilkat.Zip		 l_oZip         = null;
			string 		 l_sZipFile      = null;
			string			 l_sRelFile			= null;

			if (m_sCurFile == null)
				return;
			if (l_aControls.Count == 0)
				return;
			if (!CheckForSave())
				return;
			// Selection is cleared first, and pending messages are processed with a short pause,
			// so repaints after deselection can finish before the screenshot is taken.
			UnselectControls();
			Application.DoEvents();
			Thread.Sleep(500);
			this.Cursor = Cursors.WaitCursor;
			// AddToList drops duplicates, so a file shared by several controls is packed once.
			AddToList(l_aFiles, m_sCurFile);
			Screenshot(true, false);
			AddToList(l_aFiles, Path.ChangeExtension(m_sCurFile, "jpg"));
			if (m_oWindowProps.BackgroundImage != null)
				AddToList(l_aFiles, m_oWindowProps.BackgroundImage.FileName); 
			// The battery and SMS images are read only when m_fOther is false, where the window
			// properties are cast to WindowProps.
			if (!m_fOther)
			{
				if (((WindowProps)m_oWindowProps).BatteryLow != null)
					AddToList(l_aFiles, ((WindowProps)m_oWindowProps).BatteryLow.FileName); 
				if (((WindowProps)m_oWindowProps).BatteryVeryLow != null)
					AddToList(l_aFiles, ((WindowProps)m_oWindowProps).BatteryVeryLow.FileName); 
				if (((WindowProps)m_oWindowProps).SMSTextBackImage != null)
					AddToList(l_aFiles, ((WindowProps)m_oWindowProps).SMSTextBackImage.FileName); 
			}
			foreach (zCtlContainer l_oControl in l_aControls)
			{
				if (l_oControl.GetProperty("Image") != null)
					AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("Image")).FileName);
				// Controls are matched by full type name strings, and zPanel controls are never
				// asked for a click sound.
				if ((l_oControl.ContainedControl.GetType().ToString() != "zControls.zPanel") && (l_oControl.GetProperty("OnClickSound") != null))
					if (((string)l_oControl.GetProperty("OnClickSound")) != "")
						AddToList(l_aFiles, (string)l_oControl.GetProperty("OnClickSound"));
				switch (l_oControl.ContainedControl.GetType().ToString())
				{
					case "zControls.zButton":
						if ((bool)l_oControl.GetProperty("CustomDrawn"))
						{
							if (l_oControl.GetProperty("NormalImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("NormalImage")).FileName);
							if (l_oControl.GetProperty("FocusedImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("FocusedImage")).FileName);
							if (l_oControl.GetProperty("ClickedImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("ClickedImage")).FileName);
						}
						break;
					case "zControls.zPanel":
						if ((bool)l_oControl.GetProperty("CustomDrawn"))
						{
							if (l_oControl.GetProperty("BackgroundImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("BackgroundImage")).FileName);
						}
						break;
					case "zControls.zListbox":
						if ((bool)l_oControl.GetProperty("CustomDrawn"))
						{
							if (l_oControl.GetProperty("BackgroundImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("BackgroundImage")).FileName);
							if (l_oControl.GetProperty("SelectbarImage") != null)
								AddToList(l_aFiles, ((zBitmap)l_oControl.GetProperty("SelectbarImage")).FileName);
						}
						break;
				}
			}
			l_sZipFile = Application.StartupPath + @"\" + Path.GetFileNameWithoutExtension(m_sCurFile) + ".zip";
			// The working directory and AppendFromDir are both set to the startup folder, so the
			// relative names from CreateRelativeFilename resolve against it.
			Environment.CurrentDirectory = Application.StartupPath;
			l_oZip = new Chilkat.Zip();
			l_oZip.AppendFromDir = Application.StartupPath;
			l_oZip.UnlockComponent("CHILKAT_ZIP_UNLOCK_CODE");
			l_oZip.OnFileAdded  += new Zip.FileAddedEventHandler(ZIP_OnFileAdded);
			l_oZip.OnToBeAdded  += new Zip.ToBeAddedEventHandler(l_oZIP_OnToBeAdded);
			l_oZip.NewZip(l_sZipFile);
			foreach (string l_sFile in l_aFiles)
			{
				l_sRelFile = CreateRelativeFilename(l_sFile);
				stbMain.Panels[1].Text = GetResString("strPacking") + l_sRelFile;
				// The status bar shows each file as it is appended. The archive is written to disk
				// only by WriteZipAndClose below.
				l_oZip.AppendFilesEx(l_sRelFile, false, true, false, false, false);
			}
			try
			{
				l_oZip.WriteZipAndClose();
				MessageBox.Show(this, GetResString("msgZipCreated"), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(Exception e) 
			{
				MessageBox.Show(this, GetResString("msgZipError") + e.ToString(), m_sAppName);
				// On failure the component's last error is saved as Zip.log.xml in the working
				// directory, which is the startup folder.
				l_oZip.SaveLastError("Zip.log.xml");
			}
			this.Cursor = Cursors.Default;
			stbMain.Panels[1].Text = m_sCurFile;
		}


		/// <summary>
		/// Adds the item only if it isn't already in the list, so the order of first appearance is
		/// kept.
		/// </summary>
		private void AddToList(ArrayList pi_oList, string pi_sItem)
		{
			if (!pi_oList.Contains(pi_sItem))
				pi_oList.Add(pi_sItem);
		}


		private zCtlContainer MakeNewControl(String pi_sControl, String pi_sId)
		{
			// By default a control has no type, isn't selected and is shown.
			return MakeNewControl(pi_sControl, pi_sId, null, false, true);
		}

		
		private zCtlContainer MakeNewControl(String pi_sControl, String pi_sId, String pi_sType, Boolean pi_fSelectControl, bool pi_fShown)
		{
			zCtlContainer l_oCtrl = null;
			
			this.Cursor = Cursors.WaitCursor;
			l_oCtrl = new zCtlContainer();
			l_oCtrl.CreateControl(pi_sControl, pi_sControl, pi_sType);
			l_oCtrl.Visible = pi_fShown;
			SetupNewControl(ref l_oCtrl, pi_sControl, pi_sId);
			if (pi_fSelectControl)
			{
				// Selecting the new control also puts its property object into the grid.
				l_oCtrl.Selected = true;
				grdProps.SelectedObject = l_oCtrl.PropertyObject;
			}
			this.Cursor = Cursors.Default;
			return l_oCtrl;
		}
		
		
		private void SetupNewControl(ref zCtlContainer pi_oCtrl, String pi_sControl, String pi_sId)
		{
			pi_oCtrl.GotFocus           += new EventHandler(UserControl_GotFocus);
			pi_oCtrl.UpdateProperties   += new EventHandler(UserControl_UpdateProperties);
			pi_oCtrl.UseGrid             = m_oAppProps.UseGrid;
			pi_oCtrl.GridX               = m_oAppProps.Grid.X;
			pi_oCtrl.GridY               = m_oAppProps.Grid.Y;
			pi_oCtrl.Selected            = false;
			pi_oCtrl.LockedImage				 = GetEmbeddedImage("Locked.png");
			// The control is added to the panel before its Id is chosen, so the count includes it.
			// For example, control name Button on a panel that already held 2 controls gives Id
			// Button3.
			m_oCurrentPanel.Controls.Add(pi_oCtrl);
			if (pi_sId == null)
				pi_sId = pi_sControl + (m_oCurrentPanel.Controls.Count);
			pi_oCtrl.SetProperty("Id", pi_sId);
			pi_oCtrl.BringToFront();
			// The undo buffer is reset after the Id is set, so these setup values aren't undo
			// steps. The list entry's check box mirrors the control's visibility.
			pi_oCtrl.ResetUndoBuffer();
			grdProps.Refresh();
			lstControls.Items.Add(pi_sId, pi_oCtrl.Visible);
			SetDirty(true);
		}


		/// <summary>
		/// The Save and Save as tools are enabled exactly while there are unsaved changes.
		/// </summary>
		private void SetDirty(bool pi_fState)
		{
			m_fIsDirty = pi_fState;
			ultbMain.Toolbars["Standard"].Tools["Save"].SharedProps.Enabled     = pi_fState; 
			ultbMain.Toolbars["Standard"].Tools["Save as"].SharedProps.Enabled = pi_fState; 
		}


		private void MoveControls(int pi_iDir, bool pi_fCtrlPressed)
		{
			switch (pi_iDir)
			{
				// Up arrow passes a negative step and Down a positive one. Ctrl, or a disabled
				// grid, moves by one pixel instead of one grid cell.
				case (int)WindowsKeyCodes.VK_DOWN:	NudgeControls(0, (m_oAppProps.UseGrid && !pi_fCtrlPressed) ? m_oAppProps.Grid.Y : 1); break;
				case (int)WindowsKeyCodes.VK_LEFT:	NudgeControls((m_oAppProps.UseGrid && !pi_fCtrlPressed) ? -m_oAppProps.Grid.X : -1, 0); break;
				case (int)WindowsKeyCodes.VK_RIGHT:	NudgeControls((m_oAppProps.UseGrid && !pi_fCtrlPressed) ? m_oAppProps.Grid.X : 1, 0);  break;
				case (int)WindowsKeyCodes.VK_UP:		NudgeControls(0, (m_oAppProps.UseGrid && !pi_fCtrlPressed) ? -m_oAppProps.Grid.Y : -1);  break;
				// Keys other than the four arrows are ignored.
				default: return;
			}	
		}


		/// <summary>
		/// Only the axis with a nonzero step is written, and all selected controls move by the same
		/// amount.
		/// </summary>
		private void NudgeControls(int pi_iX, int pi_iY)
		{
			ArrayList l_aSelectedControls = GetSelectedControls();
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				if (pi_iX != 0)
					l_oControl.SetProperty(m_cXML_LEFT, (int)l_oControl.GetProperty(m_cXML_LEFT) + pi_iX);
				if (pi_iY != 0)
					l_oControl.SetProperty(m_cXML_TOP, (int)l_oControl.GetProperty(m_cXML_TOP) + pi_iY);
			}
			grdProps.Refresh();
		}


		private void SnapOnGrid()
		{
			ArrayList l_aSelectedControls = GetSelectedControls();
			int				l_iX								= 0;
			int       l_iY                = 0;

			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				l_iX = (int)l_oControl.GetProperty(m_cXML_LEFT);
				l_iY = (int)l_oControl.GetProperty(m_cXML_TOP);
				// Each Left and Top is rounded down to a grid multiple. For example, Left 23 with
				// grid 10 gives 20. Because C# remainders keep the sign, a negative value rounds
				// toward zero, so -7 gives 0.
				l_oControl.SetProperty(m_cXML_LEFT, l_iX - (l_iX % m_oAppProps.Grid.X));
				l_oControl.SetProperty(m_cXML_TOP, l_iY - (l_iY % m_oAppProps.Grid.Y));
			}
			grdProps.Refresh();
		}


		private void AlignToGrid()
		{
			ArrayList l_aSelectedControls = GetSelectedControls();
			int       l_iX                = 0;
			int       l_iY                = 0;
			
			// The position is snapped first, then each size is rounded up to the next grid
			// multiple. For example, width 45 with grid 10 gives 50, and an exact multiple stays
			// as it is.
			SnapOnGrid();
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				l_iX = (int)l_oControl.GetProperty(m_cXML_WIDTH);
				l_iY = (int)l_oControl.GetProperty(m_cXML_HEIGHT);
				if ((l_iX % m_oAppProps.Grid.X) > 0)
					l_oControl.SetProperty(m_cXML_WIDTH, l_iX + m_oAppProps.Grid.X - (l_iX % m_oAppProps.Grid.X));
				if ((l_iY % m_oAppProps.Grid.Y) > 0)
					l_oControl.SetProperty(m_cXML_HEIGHT, l_iY + m_oAppProps.Grid.Y - (l_iY % m_oAppProps.Grid.Y));
			}
			grdProps.Refresh();
		}


		private void AlignControlsX(ContentAlignment pi_iAlignment)
		{
			int	l_iLeft		= 0;
			int	l_iWidth	= 0;
			// -1 means no value yet, so the first control always sets the minimum and maximum.
			// With nothing selected, neither loop does anything.
			int	l_iMinLeft	= -1;
			int	l_iMaxWidth	= -1;

			ArrayList l_aSelectedControls = GetSelectedControls();
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				l_iLeft		= (int)l_oControl.GetProperty(m_cXML_LEFT);
				l_iWidth	= (int)l_oControl.GetProperty(m_cXML_WIDTH);
				switch (pi_iAlignment)
				{
					// Left alignment needs only the smallest Left. The centre and right cases also
					// need the widest width.
					case ContentAlignment.MiddleLeft:
						if ((l_iLeft < l_iMinLeft) || (l_iMinLeft == -1))
							l_iMinLeft = l_iLeft;
						break;
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						if ((l_iLeft < l_iMinLeft) || (l_iMinLeft == -1))
							l_iMinLeft = l_iLeft;
						if ((l_iWidth > l_iMaxWidth) || (l_iMaxWidth == -1))
							l_iMaxWidth = l_iWidth;
						break;
				}
			}
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				switch (pi_iAlignment)
				{
					case ContentAlignment.MiddleLeft:
						// All selected controls get the leftmost Left found in the first pass.
						l_oControl.SetProperty(m_cXML_LEFT, l_iMinLeft);
						break;
					case ContentAlignment.MiddleCenter:
						// Each control is centred within the span from the leftmost Left to that
						// Left plus the widest width. For example, l_iMinLeft 10, l_iMaxWidth 100 and
						// width 40 give Left 40.
						l_oControl.SetProperty(m_cXML_LEFT, l_iMinLeft + (l_iMaxWidth - (int)l_oControl.GetProperty(m_cXML_WIDTH)) / 2);
						break;
					case ContentAlignment.MiddleRight:
						// The right edges are lined up at l_iMinLeft + l_iMaxWidth.
						l_oControl.SetProperty(m_cXML_LEFT, (l_iMinLeft + l_iMaxWidth) - (int)l_oControl.GetProperty(m_cXML_WIDTH));
						break;
				}
			}
			grdProps.Refresh();
		}
		
		
		private void AlignControlsY(ContentAlignment pi_iAlignment)
		{
			int l_iTop			= 0;
			int l_iHeight		= 0;
			// Runs the same two-pass scheme as AlignControlsX on the vertical axis. TopCenter
			// aligns the top edges, MiddleCenter centres vertically and BottomCenter aligns the
			// bottom edges.
			int l_iMaxHeight	= -1;
			int l_iMinTop		= -1;

			ArrayList l_aSelectedControls = GetSelectedControls();
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				l_iTop		= (int)l_oControl.GetProperty(m_cXML_TOP);
				l_iHeight	= (int)l_oControl.GetProperty(m_cXML_HEIGHT);
				switch (pi_iAlignment)
				{
					case ContentAlignment.TopCenter:
						if ((l_iTop < l_iMinTop) || (l_iMinTop == -1))
							l_iMinTop = l_iTop;
						break;
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						if ((l_iTop < l_iMinTop) || (l_iMinTop == -1))
							l_iMinTop = l_iTop;
						if ((l_iHeight > l_iMaxHeight) || (l_iMaxHeight == -1))
							l_iMaxHeight = l_iHeight;
						break;
				}
			}
			foreach (zCtlContainer l_oControl in l_aSelectedControls)
			{
				switch (pi_iAlignment)
				{
					case ContentAlignment.TopCenter:
						l_oControl.SetProperty(m_cXML_TOP, l_iMinTop);
						break;
					case ContentAlignment.MiddleCenter:
						// Integer division rounds the offset down. For example, l_iMinTop 20,
						// l_iMaxHeight 60 and height 35 give Top 32.
						l_oControl.SetProperty(m_cXML_TOP, l_iMinTop + (l_iMaxHeight - (int)l_oControl.GetProperty(m_cXML_HEIGHT)) / 2); 
						break;
					case ContentAlignment.BottomCenter:
						// The bottom edges are lined up at l_iMinTop + l_iMaxHeight.
						l_oControl.SetProperty(m_cXML_TOP, (l_iMinTop + l_iMaxHeight) - (int)l_oControl.GetProperty(m_cXML_HEIGHT));  
						break;
				}
			}
			grdProps.Refresh();
		}
	}
}
