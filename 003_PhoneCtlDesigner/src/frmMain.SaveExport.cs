/*
 * Turns the designer's window settings and controls into an XML document and saves it to the
 * current file. It can also export the design as rendered images, optionally passing the control
 * properties to a provider object created by ProgID. m_fOther chooses between two layouts: the
 * phone layout writes MainWindow, Panels and Buttons, and the other layout writes MainWindow and
 * Controls. CreateXML feeds each control to CreateControlXML, and both build the tree through
 * AddNode and AddAttribute. The save and open dialogs report their outcome through m_fDlgCancel,
 * which the FileOk handlers set. ExportAs works only once a file name exists, because every output
 * name is built from it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using zControls;
using Chilkat;
using Infragistics.Win.UltraWinToolbars;
using System.Runtime.InteropServices;

namespace PhoneCtlDesigner
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Creation

		//-----------------------------------------------------------------
		private XmlDocument CreateXML()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode oNode = null;
			XmlNode oRootNode = null;
			XmlNode oSubNode = null;
			XmlNode oTitleNode = null; 
			XmlNode oPanelsNode = null; 
			XmlNode oButtonsNode = null; 
			XmlNode oControlsNode = null;

			// The root element comes from the m_sRootNode markup, so LoadXml throws if that string
			// is not well-formed; every section below is appended under its document element.
			doc.LoadXml(m_sRootNode);
			oRootNode = doc.DocumentElement;
		
			// Main Window
			oNode = AddNode("MainWindow",null,oRootNode,doc);
			// Width and height go into one attribute, so a 240 by 320 window is written as
			// size="240,320".
			AddAttribute("size",this.m_oWindowProps.Size.Width.ToString() +","+this.m_oWindowProps.Size.Height.ToString(),oNode,doc);
			if (m_oWindowProps.BackgroundImage != null)
			{
				AddNode("BackgroundImage",CreateRelativeFilename(m_oWindowProps.BackgroundImage.FileName),oNode,doc);
			}
			// The phone layout casts m_oWindowProps to WindowProps for the battery, SMS, padding,
			// title and font settings; that cast throws if the object is of another type.
			if (!m_fOther)
			{		
				if (((WindowProps)(m_oWindowProps)).BatteryLow != null)
				{
					AddNode("BatteryLowImage", CreateRelativeFilename(((WindowProps)(m_oWindowProps)).BatteryLow.FileName),oNode,doc);
				}
				if (((WindowProps)(m_oWindowProps)).BatteryVeryLow != null)
				{
					AddNode("BatteryVeryLowImage", CreateRelativeFilename(((WindowProps)(m_oWindowProps)).BatteryVeryLow.FileName),oNode,doc);
				}
				if (((WindowProps)(m_oWindowProps)).SMSTextBackImage != null)
				{
					AddNode("SMSBackgroundImage", CreateRelativeFilename(((WindowProps)(m_oWindowProps)).SMSTextBackImage.FileName),oNode,doc);
				}

				// The four Padding elements share one name and are told apart only by their id
				// attribute, so a reader has to match on that attribute, not on their order.
				oSubNode = AddNode("Padding",((WindowProps)(m_oWindowProps)).PaddingLeft.ToString(),oNode,doc);
				AddAttribute(m_cXML_ID,m_cXML_LEFT,oSubNode,doc);
				oSubNode = AddNode("Padding",((WindowProps)(m_oWindowProps)).PaddingTop.ToString(),oNode,doc);
				AddAttribute(m_cXML_ID,m_cXML_TOP,oSubNode,doc);
				oSubNode = AddNode("Padding",((WindowProps)(m_oWindowProps)).PaddingRight.ToString(),oNode,doc);
				AddAttribute(m_cXML_ID,"Right",oSubNode,doc);
				oSubNode = AddNode("Padding",((WindowProps)(m_oWindowProps)).PaddingBottom.ToString(),oNode,doc);
				AddAttribute(m_cXML_ID,"Bottom",oSubNode,doc);
				AddNode("ShowNumberInButton",((WindowProps)(m_oWindowProps)).ShowNumberInButton.ToString(),oNode,doc);
				AddNode("ResizePhonebook",((WindowProps)(m_oWindowProps)).ResizePhonebook.ToString(),oNode,doc);
				// Title receives only the two Position children; the Font element that follows is
				// appended to MainWindow itself and carries id MainWindow.
				oTitleNode = AddNode("Title",null,oNode,doc);
				oSubNode = AddNode("Position",((WindowProps)(m_oWindowProps)).TitleTop.ToString(),oTitleNode,doc);
				AddAttribute(m_cXML_ID,m_cXML_TOP,oSubNode,doc);
				oSubNode = AddNode("Position",((WindowProps)(m_oWindowProps)).TitleLeft.ToString(),oTitleNode,doc);
				AddAttribute(m_cXML_ID,m_cXML_LEFT,oSubNode,doc);
				oSubNode = AddNode("Font",null,oNode,doc);
				AddAttribute(m_cXML_ID,"MainWindow",oSubNode,doc);
				// When OriginalFontName is null, the resolved font Name is written instead.
				AddNode("Name",((WindowProps)(m_oWindowProps)).Font.OriginalFontName ?? ((WindowProps)(m_oWindowProps)).Font.Name,oSubNode,doc);
				AddNode("Size",((WindowProps)(m_oWindowProps)).Font.Size.ToString(),oSubNode,doc);
				AddNode("Style",((WindowProps)(m_oWindowProps)).Font.Style.ToString(),oSubNode,doc);
				// Color.Name gives a known color name such as "Red", or the ARGB hex digits for
				// colors that have no name.
				AddNode("Color",((WindowProps)(m_oWindowProps)).FontColor.Name,oSubNode,doc);
				AddNode("SMSTextColor",((WindowProps)(m_oWindowProps)).SMSTextColor.Name,oNode,doc);
				AddNode("SMSTextBackColor",((WindowProps)(m_oWindowProps)).SMSTextBackColor.Name,oNode,doc);
			}
			else
			{
				// In the other layout only the non-null AdditionalInfo strings are written, one
				// AdditionalInfo element each; a null entry leaves no placeholder.
				if (m_oWindowProps.AdditionalInfo != null)
				{
					foreach(string psAdded in m_oWindowProps.AdditionalInfo)
					{
						if (psAdded != null)
							oSubNode = AddNode("AdditionalInfo",psAdded,oNode,doc);
					}
				}
			}

			if (!m_fOther)
			{
				// Panels
				oPanelsNode = AddNode("Panels",null,oRootNode,doc);

				// Buttons
				oButtonsNode = AddNode("Buttons",null,oRootNode,doc);
			}
			else
			{
				oControlsNode = AddNode("Controls",null,oRootNode,doc);
			}			
			
			// Each control is written under the container element that belongs to the current
			// layout, and CreateControlXML then fills the element chosen here.
			ArrayList oControls = GetAllControls();
			int iPos;
			string sCtlType;
			foreach(zCtlContainer ctl in oControls)
			{
				if (!m_fOther)
				{
					// Matching uses the full type name; in the phone layout a zListbox is written
					// as a Panel element, next to real panels.
					switch(ctl.ContainedControl.GetType().ToString())
					{
						case "zControls.zButton":
							oNode = AddNode("Button", null, oButtonsNode, doc);
							break;

						case "zControls.zPanel":
							oNode = AddNode("Panel", null, oPanelsNode, doc);
							break;

						case "zControls.zListbox":
							oNode = AddNode("Panel", null, oPanelsNode, doc);
							break;
					}
				}
				else
				{
					oNode = AddNode("Control", null, oControlsNode, doc);
					sCtlType = ctl.ContainedControl.GetType().ToString();
					// The type attribute drops everything up to and including the first dot, so
					// "zControls.zButton" becomes "zButton".
					if ((iPos = sCtlType.IndexOf(".")) > -1)
					{
						sCtlType = sCtlType.Substring(iPos + 1);
					}
					AddAttribute(m_cXML_TYPE, sCtlType, oNode, doc);
					// The show attribute comes from the container's Visible, not from the
					// control's Visible property, which CreateControlXML writes separately.
					AddAttribute(m_cXML_SHOW, ctl.Visible.ToString(), oNode, doc);
				}
				CreateControlXML(ctl, doc, oNode);
			}
						
			return doc;
		}
		#endregion Creation

		#region Cut'n'Copy'n'Paste
		//-----------------------------------------------------------------
		private void DeleteSelectedControls()
		{
			// Each selected container is removed from the current panel, and its entry in
			// lstControls is found by Id; when FindControlLst gives -1 the list is left as it is.
			ArrayList oSelected = GetSelectedControls();
			int i;

			foreach(zCtlContainer ctl in oSelected)
			{
				m_oCurrentPanel.Controls.Remove(ctl);
				i = FindControlLst((string)ctl.GetProperty("Id"));
				if(i > -1)
				{
					lstControls.Items.RemoveAt(i);
				}
			}
			m_oCurrentPanel.Focus();
			// Screenshot(false) runs once, after all removals, not once for each control.
			this.Screenshot(false);
		}

		//-----------------------------------------------------------------
		private void CopySelectedControls()
		{
			ArrayList oSelected = GetSelectedControls();

			// The buffer is cleared first, so a copy replaces the previous contents instead of
			// adding to them.
			m_oCopyNPasteBuffer.Clear();
			foreach(zCtlContainer ctl in oSelected)
			{
				m_oCopyNPasteBuffer.Add(ctl.CopyControl());
			}
		}

		//-----------------------------------------------------------------
		private void PasteControls()
		{
			// Paste leaves the buffer unchanged and places a fresh CopyControl of each entry, so
			// the same contents can be pasted again.
			if(m_oCopyNPasteBuffer.Count > 0)
			{
				UnselectControls();
				foreach(zCtlContainer ctlOrg in m_oCopyNPasteBuffer)
				{
					zCtlContainer ctl = ctlOrg.CopyControl();
					string sType = (string)ctlOrg.GetProperty("Id");
					// The type passed to SetupNewControl is the Id up to its first digit:
					// "Button12" gives "Button", and an Id with no digit is used whole.
					int i = sType.IndexOfAny("1234567890".ToCharArray());
					if(i > -1)
						sType = sType.Substring(0,i);
					ctl.SetAllProps(ctl.PropertyObject);
					this.SetupNewControl(ref ctl,sType,null);
					// Every pasted control is put at 0,0 and selected, and the property grid ends
					// up showing the last one pasted.
					ctl.SetProperty("Location",new Point(0,0));
					ctl.Selected = true;
					this.grdProps.SelectedObject = ctl.PropertyObject;
				}
				this.Screenshot(false);
			}
		}
		#endregion Cut'n'Copy'n'Paste

		#region Helper
		//-----------------------------------------------------------------
		private void CreateControlXML(zCtlContainer pi_oCtl, XmlDocument pi_oDoc, XmlNode pi_oNode)
		{
			// Fills an element that the caller has already created and appended, adding attributes
			// first and then child elements in a fixed order.
			XmlNode oCurNode = pi_oNode;
			XmlNode oCurSubNode = null;
			zBitmap oImage = null;
			string sType = pi_oCtl.ContainedControl.GetType().ToString();

			oCurSubNode = AddAttribute(m_cXML_ID, (string)pi_oCtl.GetProperty("Id"), oCurNode, pi_oDoc);
			if (m_fOther)
			{
				// The vtype attribute is written only in the other layout.
				oCurSubNode = AddAttribute(m_cXML_VTYPE, (string)pi_oCtl.GetProperty("Type"), oCurNode, pi_oDoc);
			}
			oCurSubNode = AddAttribute(m_cXML_LOCKED, pi_oCtl.Locked.ToString(), oCurNode, pi_oDoc);
			AddNode("FillColor", ((Color)pi_oCtl.GetProperty("FillColor")).Name, oCurNode, pi_oDoc);
			AddNode("Transparency",pi_oCtl.GetProperty("Transparency").ToString(), oCurNode, pi_oDoc);
			// Focus settings exist only for buttons; listboxes write SelectbarColor and
			// ShowScrollButtons under the names BarColor and ScrollButtons.
			if (sType == "zControls.zButton")
			{
				AddNode("FocusTransparency", pi_oCtl.GetProperty("FocusTransparency").ToString(), oCurNode, pi_oDoc);
				AddNode("FocusColor", ((Color)pi_oCtl.GetProperty("FocusColor")).Name, oCurNode, pi_oDoc);
			}
			if (sType == "zControls.zListbox")
			{
				AddNode("BarColor", ((Color)pi_oCtl.GetProperty("SelectbarColor")).Name, oCurNode, pi_oDoc);

				AddNode("ScrollButtons", pi_oCtl.GetProperty("ShowScrollButtons").ToString(), oCurNode, pi_oDoc);
			}
			// Position and Size each appear twice, told apart by the id attribute, just as the
			// window padding is.
			oCurSubNode = AddNode("Position", pi_oCtl.GetProperty(m_cXML_LEFT).ToString(), oCurNode, pi_oDoc);
			AddAttribute(m_cXML_ID, m_cXML_LEFT, oCurSubNode, pi_oDoc);
			oCurSubNode = AddNode("Position", pi_oCtl.GetProperty(m_cXML_TOP).ToString(), oCurNode, pi_oDoc);
			AddAttribute(m_cXML_ID,m_cXML_TOP,oCurSubNode,pi_oDoc);
			oCurSubNode = AddNode("Size", pi_oCtl.GetProperty(m_cXML_WIDTH).ToString(), oCurNode, pi_oDoc);
			AddAttribute(m_cXML_ID,m_cXML_WIDTH,oCurSubNode,pi_oDoc);
			oCurSubNode = AddNode("Size", pi_oCtl.GetProperty(m_cXML_HEIGHT).ToString(), oCurNode, pi_oDoc);
			AddAttribute(m_cXML_ID,m_cXML_HEIGHT,oCurSubNode,pi_oDoc);
			// When there is no image, m_cNOIMAGE is written, so every control has an Image
			// element.
			if ((oImage = (zBitmap)pi_oCtl.GetProperty("Image")) != null)
			{
				AddNode("Image", CreateRelativeFilename(oImage.FileName), oCurNode, pi_oDoc);
			}
			else
			{
				AddNode("Image", m_cNOIMAGE, oCurNode, pi_oDoc);
			}
			// The caption is written after passing through CreateCaption, not as the raw property
			// value.
			AddNode("Caption",CreateCaption((string)pi_oCtl.GetProperty("Caption")), oCurNode, pi_oDoc);
			AddNode("Visible",
				pi_oCtl.GetProperty("Visible").ToString(), 
				oCurNode, 
				pi_oDoc);
			oCurSubNode = AddNode("Radius",pi_oCtl.GetProperty("Radius").ToString(), oCurNode, pi_oDoc);
			AddAttribute("adjustX",pi_oCtl.GetProperty("AdjustX").ToString(),oCurSubNode,pi_oDoc);
			AddAttribute("adjustY",pi_oCtl.GetProperty("AdjustY").ToString(),oCurSubNode,pi_oDoc);
			AddNode("ZOrder", pi_oCtl.GetProperty("ZOrder").ToString(), oCurNode, pi_oDoc);
			AddNode("TabIndex",pi_oCtl.GetProperty("TabIndex").ToString(), oCurNode, pi_oDoc);
			AddNode("Tooltip",(string)pi_oCtl.GetProperty("Tooltip"), oCurNode, pi_oDoc);
			AddNode("Code",(string)pi_oCtl.GetProperty("Code"), oCurNode, pi_oDoc);
			AddNode("Export",pi_oCtl.GetProperty("Export").ToString(), oCurNode, pi_oDoc);
		
			// Name, Size, Style and Color go inside Font; ImageAlign and CaptionAlign are appended
			// to the control element, not to Font.
			oCurSubNode = AddNode("Font",null, oCurNode, pi_oDoc);
			AddNode("Name",((Font)pi_oCtl.GetProperty("Font")).OriginalFontName ?? ((Font)pi_oCtl.GetProperty("Font")).Name, oCurSubNode, pi_oDoc);
			AddNode("Size",((Font)pi_oCtl.GetProperty("Font")).Size.ToString(), oCurSubNode, pi_oDoc);
			AddNode("Style",((Font)pi_oCtl.GetProperty("Font")).Style.ToString(), oCurSubNode, pi_oDoc);
			AddNode("Color",((Color)pi_oCtl.GetProperty("FontColor")).Name, oCurSubNode, pi_oDoc);
			AddNode("ImageAlign",((ContentAlignment)pi_oCtl.GetProperty("ImageAlign")).ToString(), oCurNode, pi_oDoc);
			AddNode("CaptionAlign",((ContentAlignment)pi_oCtl.GetProperty("CaptionAlign")).ToString(), oCurNode, pi_oDoc);

			// The CustomDrawn element is kept in oCurSubNode because the image-file attributes
			// below are attached to it.
			oCurSubNode = AddNode("CustomDrawn", pi_oCtl.GetProperty("CustomDrawn").ToString(), oCurNode, pi_oDoc);
			// Buttons return after writing their click settings, so a button never gets a
			// backgroundImage attribute; listboxes and all other types go on to the background
			// check.
			if (sType == "zControls.zButton")
			{				
				if ((oImage = (zBitmap)pi_oCtl.GetProperty("NormalImage")) != null)
				{
					AddAttribute("normalImage", CreateRelativeFilename(oImage.FileName), oCurSubNode, pi_oDoc);
				}
				if ((oImage = (zBitmap)pi_oCtl.GetProperty("FocusedImage")) != null)
				{
					AddAttribute("focusedImage", CreateRelativeFilename(oImage.FileName), oCurSubNode, pi_oDoc);
				}
				if ((oImage = (zBitmap)pi_oCtl.GetProperty("ClickedImage")) != null)
				{
					AddAttribute("clickedImage", CreateRelativeFilename(oImage.FileName), oCurSubNode, pi_oDoc);
				}
				AddNode("OnClickSound",(string)pi_oCtl.GetProperty("OnClickSound"), oCurNode, pi_oDoc);
				AddNode("OnClick",(string)pi_oCtl.GetProperty("OnClick"), oCurNode, pi_oDoc);
				return;
			}
			else if (sType == "zControls.zListbox")
			{
				if ((oImage = (zBitmap)pi_oCtl.GetProperty("SelectbarImage")) != null)
				{
					AddAttribute("selectbarImage", CreateRelativeFilename(oImage.FileName), oCurSubNode, pi_oDoc);
				}
				AddNode("OnClickSound",(string)pi_oCtl.GetProperty("OnClickSound"), oCurNode, pi_oDoc);
			}
		
			if ((oImage = (zBitmap)pi_oCtl.GetProperty("BackgroundImage")) != null)
			{
				AddAttribute("backgroundImage", CreateRelativeFilename(oImage.FileName), oCurSubNode, pi_oDoc);
			}
		}

		//-----------------------------------------------------------------
		private XmlNode AddNode(string pi_sNodeName, string pi_sValue, XmlNode pi_oOrgNode, XmlDocument pi_oDoc)
		{
			// A null or empty value leaves the element without text; the new element is returned
			// so callers can attach attributes or children.
			XmlNode oNode = pi_oDoc.CreateElement(pi_sNodeName);
			if (pi_sValue != null && pi_sValue != "")
			{
				oNode.InnerText = pi_sValue;
			}
			pi_oOrgNode.AppendChild(oNode);
			
			return oNode;
		}

		//-----------------------------------------------------------------
		private XmlNode AddAttribute(string pi_sAttribName, string pi_sValue, XmlNode pi_oOrgNode, XmlDocument pi_oDoc)
		{
			// The attribute is appended even when the value is null or empty, in which case it
			// holds an empty string; it is returned typed as XmlNode.
			XmlAttribute oAttrib = pi_oDoc.CreateAttribute(pi_sAttribName);
			if (pi_sValue != null && pi_sValue != "")
			{
				oAttrib.InnerText = pi_sValue;
			}
			pi_oOrgNode.Attributes.Append(oAttrib);
			
			return oAttrib;
		}
		#endregion Helper

		#region Saving
		
		//-----------------------------------------------------------------
		private void SaveFileAs()
		{
			// m_fDlgCancel is preset to true and only dlgSave_FileOk clears it, so cancelling the
			// dialog leaves it true and nothing is saved; the ShowDialog result itself is not
			// used.
			this.m_fDlgCancel = true;
			this.dlgSave.Filter = GetResString("strFileFilter");
			this.dlgSave.ShowDialog(this);
			this.Refresh();
			if (this.m_fDlgCancel == false)
			{
				// m_sCurFile is set before SaveFile because SaveFile writes to that path; it keeps
				// the new name even if the write fails.
				this.m_sCurFile = this.dlgSave.FileName;
				this.SaveFile();
				this.stbMain.Panels[1].Text = m_sCurFile;
			}
		}

		//-----------------------------------------------------------------
		private void SaveFile()
		{
			XmlDocument oDoc = CreateXML();
			// m_fSaveInProcess stays set for the whole write, and the status bar is refreshed
			// after each change of the flag.
			m_fSaveInProcess = true;
			this.stbMain.Refresh();
			if (oDoc != null)
			{
				try
				{
					oDoc.Save(m_sCurFile);
					// The design is marked clean only after Save succeeds; a failure shows the
					// path and exception text and leaves the dirty state unchanged.
					SetDirty(false);
				}
				catch(Exception exc)
				{
					MessageBox.Show(
						String.Format(
							GetResString("msgNoSave"),
							m_sCurFile,
							exc.ToString()),
						m_sAppName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}

			m_fSaveInProcess = false;
			this.stbMain.Refresh();
		}
		#endregion Saving

		#region Exporting
		//-----------------------------------------------------------------
		private void ExportAs()
		{
			// Export needs a file name because the image names and the provider both use its
			// folder and base name; if the Save As dialog is cancelled, nothing is exported.
			if (m_sCurFile == null)
				SaveFileAs();
			if (m_sCurFile == null)
				return;

			string sProgId = null;
			string sMedia = null;
			string sExt = null;
			System.Drawing.Imaging.ImageFormat oFrmt = System.Drawing.Imaging.ImageFormat.Png;

			if (this.m_oFrmExport.ShowDialog(this) != DialogResult.Cancel)
			{
				this.Cursor = Cursors.WaitCursor;

				sProgId = m_oFrmExport.ProgId;
				sMedia = m_oFrmExport.PictureFormat;
				string sFile = null;

				switch (sMedia) 
				{
					case "JPEG":
						oFrmt = System.Drawing.Imaging.ImageFormat.Jpeg;
						sExt = ".jpg";
						break;
					case "PNG":
						oFrmt = System.Drawing.Imaging.ImageFormat.Png;
						sExt = ".png";
						break;
				}
				// For a current file phone.xml, the images are written next to it as phone_off,
				// phone_empty, phone_on and phone_down with the chosen extension, for example
				// phone_off.png.
				FileInfo oFile = new FileInfo(m_sCurFile);
				string sName = Path.GetFileNameWithoutExtension(oFile.Name);
				// State 1 is rendered once and saved under two names (_off and _empty), and state
				// 2 likewise (_on and _down); the state reaches each control's DoPaintBackground.
				Image oOff = DrawScreen(1,true); //"Free" screen
				sFile = Path.Combine(oFile.DirectoryName, sName + "_off" + sExt);
				this.stbMain.Panels[1].Text = sFile;
				oOff.Save(sFile, oFrmt);
				sFile = Path.Combine(oFile.DirectoryName, sName + "_empty" + sExt);
				oOff.Save(sFile, oFrmt);
				oOff = DrawScreen(2,true); //"Pressed/On" screen
				sFile = Path.Combine(oFile.DirectoryName, sName + "_on" + sExt);
				this.stbMain.Panels[1].Text = sFile;
				oOff.Save(sFile, oFrmt);
				sFile = Path.Combine(oFile.DirectoryName, sName + "_down" + sExt);
				oOff.Save(sFile, oFrmt);

				// Pending window messages, such as the status-bar text updates, are processed
				// before the provider call, which can take time.
				Application.DoEvents();

				// An empty ProgId means only images are exported, and the finished message still
				// appears.
				if (sProgId != "")
				{
					CallExportProvider(sProgId, oFile);
				}
				MessageBox.Show(
					this, 
					GetResString("msgExportFinished"), 
					m_sAppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information);
			}

			// Reached whether the export dialog was cancelled or not; it restores the cursor and
			// shows the file name in the status bar again.
			this.Cursor = Cursors.Default;
			this.stbMain.Panels[1].Text = m_sCurFile;
		}
		
		//-----------------------------------------------------------------
		private void CallExportProvider(string pi_sProvider, FileInfo pi_oFile)
		{
			object oObj = null;
			string sId = null;
			string sType = null;

			try 
			{
				// An unknown ProgID makes GetTypeFromProgID return null, and CreateInstance then
				// throws; either failure is shown as msgNoProvider and nothing is exported.
				Type oIExportProviderType = Type.GetTypeFromProgID(pi_sProvider);
				oObj = Activator.CreateInstance(oIExportProviderType);
			} 
			catch (Exception) 
			{
				MessageBox.Show(
					this,
					GetResString("msgNoProvider"), 
					m_sAppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				return;
			}

			try 
			{
	
				BindingFlags oFlags = BindingFlags.InvokeMethod 
					| BindingFlags.NonPublic
					| BindingFlags.Public
					| BindingFlags.Instance;

				// The provider receives the folder, the base name without extension, the current
				// panel's size in pixels and the window's AdditionalInfo.
				string sFilename = Path.GetFileNameWithoutExtension(pi_oFile.Name);
			
				// Members are called late-bound by name in the order Initialize, then
				// SetControlProperties for each exported control, then Terminate. An exception
				// during this sequence ends it with a message, without Terminate.
				oObj.GetType().InvokeMember("IExportProvider_Initialize", oFlags, null, oObj, 
					new object[] { 
						pi_oFile.DirectoryName, 
						sFilename,
						m_oCurrentPanel.Width,
						m_oCurrentPanel.Height,
						m_oWindowProps.AdditionalInfo
					});

				foreach (zCtlContainer ctl in GetAllControls()) 
				{	
					Object oProps = ctl.PropertyObject;

					// Only controls whose property object has Export set to true are sent; the
					// flag is read by reflection, so that object must expose a bool Export
					// property.
					if ((bool)oProps.GetType().GetProperty("Export").GetValue(oProps, null))
					{
						PropertyInfo[] oProperties = oProps.GetType().GetProperties(
							BindingFlags.Instance |	BindingFlags.Public);
						ArrayList oExport = new ArrayList();
						
						// Each public instance property becomes a two-string array holding its
						// name and its text value; the value stays "" when none applies.
						foreach (PropertyInfo oInfo in oProperties) 
						{
							string[] sProperty = new string[2] {oInfo.Name, ""};
							
							switch (oInfo.PropertyType.ToString()) 
							{
								case "PhoneCtlDesigner.zBitmap":
									zBitmap ctlImage = (zBitmap)oInfo.GetValue(oProps, null);
									if (ctlImage != null)
									{
										sProperty[1] = ctlImage.FileName;
									}
									break;
								case "System.Drawing.Color":
									Color ctlColors = (System.Drawing.Color)oInfo.GetValue(oProps, null);
									// A color is sent as "R,G,B,#argb": opaque red gives
									// "255,0,0,#ffff0000", because ToArgb is 0xFFFF0000 and {0:x}
									// prints it in lowercase hex.
									sProperty[1] = ctlColors.R.ToString() + "," + 
										ctlColors.G.ToString() + "," + 
										ctlColors.B.ToString() + "," + 
										"#" + String.Format("{0:x}", ctlColors.ToArgb());
									break;
								case "System.Drawing.Font":
									// A font is sent as one bracketed string with its name, size
									// and the four style flags, for example "[Font: Name=Arial,
									// Size=10, Bold=False, ...]".
									Font fnt = (Font)oInfo.GetValue(oProps, null);
									sProperty[1] = "[Font: Name=" + fnt.Name + ", ";
									sProperty[1] += "Size=" + fnt.Size.ToString() + ", ";
									sProperty[1] += "Bold=" + fnt.Bold.ToString() + ", ";
									sProperty[1] += "Italic=" + fnt.Italic.ToString() + ", ";
									sProperty[1] += "Underline=" + fnt.Underline.ToString() + ", ";
									sProperty[1] += "Strikeout=" + fnt.Strikeout.ToString() + "]";
									break;
								default:
									// Every other property type sends its ToString(), and a null
									// value stays "".
									if (oInfo.GetValue(oProps, null) != null) { sProperty[1] = oInfo.GetValue(oProps, null).ToString(); }
									break;
							}
							// Id is kept in the list and also passed on its own; Type is passed
							// only on its own. Both variables carry over from the previous control
							// when a later property object lacks that property.
							if (sProperty[0] == "Id") { sId = sProperty[1]; }
							if (sProperty[0] == "Type") 
							{ 
								sType = sProperty[1]; 
							} 
							else
							{ 
								oExport.Add(sProperty); 
							}
						}
						oObj.GetType().InvokeMember("IExportProvider_SetControlProperties", oFlags, null, oObj, 
							new object[] {sId, sType, oExport});
					}
				}

				// Terminate is called with no arguments after every exported control has been
				// sent.
				oObj.GetType().InvokeMember("IExportProvider_Terminate", oFlags, null, oObj, null);
			} 
			catch(Exception e) 
			{
				MessageBox.Show(this, GetResString("msgExportError") + e.ToString(), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion Exporting

		#region Screen drawing
		//-----------------------------------------------------------------
		private Image DrawScreen(int state, bool export)
		{
			Bitmap offScreenBmp;
			// The canvas is the panel's background image scaled to the panel size, or, when there
			// is none, a bitmap filled with the panel's BackColor.
			if (m_oCurrentPanel.BackgroundImage != null)
				offScreenBmp = new Bitmap(m_oCurrentPanel.BackgroundImage, m_oCurrentPanel.Width, m_oCurrentPanel.Height);
			else
			{
				offScreenBmp = new Bitmap(m_oCurrentPanel.Width, m_oCurrentPanel.Height);
				using (Graphics g = Graphics.FromImage(offScreenBmp))
				{
					g.FillRectangle(new SolidBrush(m_oCurrentPanel.BackColor), 
						m_oCurrentPanel.ClientRectangle);
				}
			}
			using (Graphics g = Graphics.FromImage(offScreenBmp))
			{
				// There are eleven passes from ZOrder 10 down to 0, each scanning every control,
				// so higher values are drawn first and lower values end up on top; a ZOrder
				// outside 0 to 10 is never drawn.
				for (int i = 10; i >= 0; i--)
				{
					foreach (zCtlContainer obj in GetAllControls()) 
					{
						if (i == (int)obj.GetProperty("ZOrder")) {
							Type ctlType = obj.ContainedControl.GetType();
							BindingFlags flags = BindingFlags.InvokeMethod 
								| BindingFlags.NonPublic
								| BindingFlags.Public
								| BindingFlags.Instance;

							Rectangle oRect = new Rectangle(new System.Drawing.Point(0, 0), obj.Size);
							// A control inside a panel is placed relative to the panel's container.
							System.Drawing.Point oLocation = (obj.Parent == m_oCurrentPanel) ? obj.Location : new System.Drawing.Point(obj.Parent.Parent.Left + obj.Left, obj.Parent.Parent.Top + obj.Top);
							// DoPaint receives the paint arguments and the location, and
							// DoPaintBackground also receives the state; both are found by name
							// through reflection and may be non-public.
							object[] args = new object[] {new PaintEventArgs(g, oRect), oLocation};
							object[] argsBack = new object[] {new PaintEventArgs(g, oRect), oLocation, state};
							// These hold the caption and image that the export branch blanks, so
							// that the finally block can put them back.
							string sLabel = null;
							zBitmap oImage = null;
							// Any exception from one control, including one raised by the restore,
							// is swallowed by the outer catch, so the remaining controls are still
							// drawn.
							try 
							{
								// For export, label captions and slider images are blanked and
								// list boxes leave design mode before painting, then restored
								// afterwards, also when DoPaint throws.
								if (export ) 
								{
									switch(obj.GetProperty("Type").ToString())
									{
										case "Label":
											sLabel = obj.GetProperty("Caption").ToString();
											obj.SetProperty("Caption", "");
											break;
										case "Slider":
											oImage = (zBitmap)obj.GetProperty("Image");
											obj.SetProperty("Image", new zBitmap(""));
											break;
										case "Listbox":
											obj.ContainedControl.GetType().GetProperty("DesignMode").SetValue(obj.ContainedControl, 
												false, null);
											break;
									}
								}
								try
								{
									// Erase the background of the control
									if ((bool)obj.GetProperty("Visible") == true && obj.Visible) 
									{
										ctlType.InvokeMember("DoPaintBackground", flags, 
											null, obj.ContainedControl, argsBack);
										// Paint control
										ctlType.InvokeMember("DoPaint", flags, 
											null, obj.ContainedControl, args);
									}
								}
								finally
								{
									if (export)
									{
										switch(obj.GetProperty("Type").ToString())
										{
											case "Label":
												obj.SetProperty("Caption", sLabel);
												break;
											case "Listbox":
												obj.ContainedControl.GetType().GetProperty("DesignMode").SetValue(obj.ContainedControl, 
													true, null);
												break;
											case "Slider":
												obj.SetProperty("Image", oImage);
												break;
										}
									}
								}
							}
							catch(Exception)
							{
							}
						}
					}
				}
			}

			return offScreenBmp;
		}
		#endregion Screen drawing

		#region Events
		//-----------------------------------------------------------------
		private void dlgSave_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// FileOk is raised only when the user accepts a file, so m_fDlgCancel is cleared there
			// unless another handler has set e.Cancel.
			this.m_fDlgCancel = e.Cancel;
		}

		//-----------------------------------------------------------------
		private bool CheckForSave()
		{				
			// Yes saves (to a file chosen first if the design has none) and continues once it is
			// saved, No continues without saving, and Cancel returns false to stop the calling action.
			if (!m_fIsDirty) return true;

			// Yes is the default button, so pressing Enter saves.
			DialogResult yn = MessageBox.Show(this, GetResString("msgPromptSave"), m_sAppName, 
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

			if (yn == DialogResult.Yes)
			{
				if (m_sCurFile == null)
					this.SaveFileAs();
				else
					this.SaveFile();
				// A cancelled file dialog or a failed save leaves the design dirty.
				return !m_fIsDirty;
			}
			else if (yn == DialogResult.No)
			{
				return true;
			}
			return false; // else return false
		}

		private void dlgOpen_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.m_fDlgCancel = e.Cancel;
		}

		//-----------------------------------------------------------------
		private void OpenFile()
		{
			// If CheckForSave returns false, the open is abandoned before the dialog appears.
			if (this.CheckForSave())
			{
				// Preset to true for the same reason as in SaveFileAs: only dlgOpen_FileOk clears
				// it.
				this.m_fDlgCancel = true;
				this.dlgOpen.Filter = GetResString("strFileFilter");
				this.dlgOpen.Multiselect = false;
				this.dlgOpen.CheckFileExists = true;
				this.dlgOpen.ShowDialog(this);
				this.Refresh();
				if (this.m_fDlgCancel == false)
				{
					LoadFile();
					// m_sCurFile is assigned only after LoadFile returns, and the status bar and
					// toolbar change only after that.
					this.m_sCurFile = this.dlgOpen.FileName;
					this.stbMain.Panels[1].Text = m_sCurFile;
					// After loading, the BuildZip and Screenshot tools are enabled and Switch mode
					// is disabled.
					this.ultbMain.Toolbars["Standard"].Tools["BuildZip"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Screenshot"].SharedProps.Enabled = true;
					this.ultbMain.Toolbars["Standard"].Tools["Switch mode"].SharedProps.Enabled = false;
					Screenshot(false);
					m_oCurrentPanel.Focus();
					if (m_fOther)
					{
						// In the other layout the export dialog's provider list is rebuilt for
						// m_sCurrentMode once the file is loaded.
						m_oFrmExport.InitProviders(null, m_sCurrentMode);
					}
				}
			}
		}
		#endregion Events
	}
}
