/*
 * Rebuilds the designer surface from a saved skin XML file and handles selection and
 * property-change events for the controls placed on it. LoadFile first reads a layout
 * configuration from the startup folder and then the chosen skin. The skin's root element name
 * picks the phone mode (PhoneControl, with WindowProps) or a generic mode (WindowPropsBase, with
 * m_fOther set). It fills the window properties from MainWindow and creates each listed control
 * through the SetCtrlProperties overloads, which read one element with the help of SetImage,
 * GetAbsolutePath, GetFontStyle and TranslateAlignment. The two event handlers keep the property
 * grid, the control list, the dirty flag and the undo stack in step with the selected control.
 */
namespace PhoneCtlDesigner
{
	using System;
	using System.Resources;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Collections;
	using System.Windows.Forms;
	using System.Xml;
	using System.Reflection;
	using System.Security.Permissions;
	using System.Security.Policy;

	public partial class frmMain : System.Windows.Forms.Form
	{
		#region File load/save methods
		/// <summary>
		/// Loads the file named by dlgOpen into the current panel. In phone mode the configuration
		/// decides which controls exist and the skin supplies their values. In generic mode with no
		/// configured controls, the skin's own Control elements are used instead. Errors while
		/// reading the skin are reported in one message, after which the common tail still runs:
		/// layout resumed, backup written, views enabled, screenshot taken and dirty flag cleared.
		/// </summary>
		private void LoadFile()
		{
			XmlDocument oDoc = new XmlDocument();
			XmlDocument oDocMain = new XmlDocument();
			XmlNode oNode = null;
			XmlNodeList oNodes = null;
			zControls.zTools oTools = new zControls.zTools();

			// Shared scratch values reused by the ApplySetting calls below; each is preset again
			// before reuse wherever a missing node must leave a known default.
			string sVal = null;
			string sVal2 = null;
			bool fVal = false;
			int iVal = 0;
			float fLoadedFontSize = 0;
			zCtlContainer oCtrl = null;
			string sNodeBase = null;
			string sId = null;
			string sType = null;
			string sVType = null;
			string sStaticText = null;
			string sParent = null;
			bool fShow = true;

			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			m_oCurrentPanel.Controls.Clear();
			lstControls.Items.Clear();
			// Stays true until near the end of the method; each early return below clears it
			// again.
			m_fLoadInProcess = true;
			stbMain.Refresh();

			ultbMain.Toolbars["Tools"].Tools["Scale window"].SharedProps.Enabled = true;

			try
			{
				// The layout configuration must load before anything else; without it the method
				// returns with the cursor and m_fLoadInProcess reset.
				oDocMain.Load(Application.StartupPath + "\\VDesigner.CtlConfig.xml");
			}
			catch(Exception oEx)
			{
				// m_fOther still holds the mode of the previously loaded file here, because the
				// new skin's root element has not been read yet.
				if(!m_fOther)
				{
					MessageBox.Show(this, GetResString("msgNoConfig"), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
				this.Cursor = System.Windows.Forms.Cursors.Default;
				m_fLoadInProcess = false;
				return;
			}

			// Paired with the ResumeLayout in the missing-MainWindow return and with the one that
			// follows the outer catch.
			m_oCurrentPanel.SuspendLayout();
			try
			{
				oDoc.Load(dlgOpen.FileName);
				// The root element name selects the mode, and sNodeBase scopes the configuration
				// lookup, e.g. "PhoneControl/" later makes the query
				// descendant::PhoneControl/Controls/Control.
				m_sCurrentMode = oDoc.DocumentElement.Name.ToString();
				sNodeBase = m_sCurrentMode + "/";
				// For "PhoneControl" this yields "<PhoneControl/>", an empty element with the same
				// root name.
				m_sRootNode = "<" + sNodeBase + ">";
				if(m_sCurrentMode == "PhoneControl")
				{
					m_oWindowProps = new WindowProps();
					m_fOther = false;
					SwitchMode();
				}
				else
				{
					m_oWindowProps = new WindowPropsBase();
					m_fOther = true;
					SwitchMode();
				}

				oNode = oDoc.SelectSingleNode(@"descendant::MainWindow");
				if(oNode != null)
				{
					// The size attribute is "width,height", e.g. "240,320" gives a 240 by 320
					// panel; a value without a comma or with a non-number throws into the outer
					// catch.
					oTools.ApplySetting(oNode.Attributes.GetNamedItem("size"), ref sVal);
					if(sVal != null && sVal != "")
					{
						string[] sSize = sVal.Split(',');
						m_oCurrentPanel.Size = new Size(Convert.ToInt32(sSize[0]), Convert.ToInt32(sSize[1]));
						m_oWindowProps.Size = m_oCurrentPanel.Size;
						grdProps.Refresh();
					}
				}
				else
				{
					// A skin without a MainWindow element returns early, after ResumeLayout, the
					// cursor reset and clearing m_fLoadInProcess.
					m_oCurrentPanel.ResumeLayout();
					this.Cursor = System.Windows.Forms.Cursors.Default;
					m_fLoadInProcess = false;
					return;
				}

				// Background image
				oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/BackgroundImage"), ref sVal);
				// Any failure while building or assigning the background image is ignored and
				// loading continues.
				try
				{
					if(sVal == null || sVal == m_cNOIMAGE)
					{
						m_oWindowProps.BackgroundImage = null;
					}
					else
					{
						m_oWindowProps.BackgroundImage = new zBitmap(GetAbsolutePath(sVal));
					}
					m_oCurrentPanel.BackgroundImage = m_oWindowProps.BackgroundImage.Image;
				}
				catch(Exception oEx)
				{
				}

				// Phone-only window settings; the casts to WindowProps hold because m_fOther is
				// false only when WindowProps was created above.
				if(!m_fOther)
				{
					// Reset so that a missing element means no image instead of reusing the
					// previous string.
					sVal = null;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/SMSBackgroundImage"), ref sVal);
					try
					{
						if(sVal == null || sVal == m_cNOIMAGE)
						{
							((WindowProps)m_oWindowProps).SMSTextBackImage = null;
						}
						else
						{
							((WindowProps)m_oWindowProps).SMSTextBackImage = new zBitmap( GetAbsolutePath(sVal));
						}
					}
					catch(Exception oEx)
					{
					}

					// Batery low images
					sVal = null;
					sVal2 = null;
					// Both names are read before the try, so an exception while loading BatteryLow
					// also skips BatteryVeryLow.
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/BatteryLowImage"), ref sVal);
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/BatteryVeryLowImage"), ref sVal2);
					try
					{
						if(sVal == null || sVal == m_cNOIMAGE)
						{
							((WindowProps)m_oWindowProps).BatteryLow = null;
						}
						else
						{
							((WindowProps)m_oWindowProps).BatteryLow = new zBitmap(GetAbsolutePath(sVal));
						}

						if(sVal2 == null || sVal2 == m_cNOIMAGE)
						{
							((WindowProps)m_oWindowProps).BatteryVeryLow = null;
						}
						else
						{
							((WindowProps)m_oWindowProps).BatteryVeryLow = new zBitmap(GetAbsolutePath(sVal2));
						}
					}
					catch(Exception oEx)
					{
					}

					// Show phone numbers in buttons ?
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/ShowNumberInButton"), ref fVal);
					((WindowProps)m_oWindowProps).ShowNumberInButton = fVal;

					// Resize phonebook ?
					fVal = false;
					// Reset because fVal still holds the ShowNumberInButton value.
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/ResizePhonebook"), ref fVal);
					((WindowProps)m_oWindowProps).ResizePhonebook = fVal;

					// Padding; a missing side is 0
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Padding[@id='Top']"), ref iVal);
					((WindowProps)m_oWindowProps).PaddingTop = iVal;
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Padding[@id='Left']"), ref iVal);
					((WindowProps)m_oWindowProps).PaddingLeft = iVal;
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Padding[@id='Right']"), ref iVal);
					((WindowProps)m_oWindowProps).PaddingRight = iVal;
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Padding[@id='Bottom']"), ref iVal);
					((WindowProps)m_oWindowProps).PaddingBottom = iVal;

					// Font; a missing part keeps the new window's default (Tahoma, 20, Regular, White)
					sVal = ((WindowProps)m_oWindowProps).FontColor.Name;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Font[@id='MainWindow']/Color"), ref sVal);
					((WindowProps)m_oWindowProps).FontColor = Color.FromName(sVal);
					// OriginalFontName is preferred when set, with Name as the fallback. Name,
					// Style and Size can each override it, and the Font is then rebuilt, e.g. only
					// Style "Bold" present gives Tahoma 20 Bold.
					sVal = ((WindowProps)m_oWindowProps).Font.OriginalFontName ?? ((WindowProps)m_oWindowProps).Font.Name;
					sVal2 = null;
					fLoadedFontSize = ((WindowProps)m_oWindowProps).Font.Size;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Font[@id='MainWindow']/Name"), ref sVal);
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Font[@id='MainWindow']/Style"), ref sVal2);
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Font[@id='MainWindow']/Size"), ref fLoadedFontSize);
					((WindowProps)m_oWindowProps).Font = new Font(sVal, fLoadedFontSize, GetFontStyle(sVal2));

					// Title window placement
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Title/Position[@id='Top']"), ref iVal);
					((WindowProps)m_oWindowProps).TitleTop = iVal;
					iVal = 0;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/Title/Position[@id='Left']"), ref iVal);
					((WindowProps)m_oWindowProps).TitleLeft = iVal;

					// SMS text color
					sVal = null;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/SMSTextColor"), ref sVal);
					// Only colors present in the skin are applied; an absent one keeps the value
					// WindowProps already has.
					if(sVal != null)
					{
						((WindowProps)m_oWindowProps).SMSTextColor = Color.FromName(sVal);
					}

					// SMS text background color
					sVal = null;
					oTools.ApplySetting(oDoc.SelectSingleNode(@"descendant::MainWindow/SMSTextBackColor"), ref sVal);
					if(sVal != null)
					{
						((WindowProps)m_oWindowProps).SMSTextBackColor = Color.FromName(sVal);
					}
				}
				else
				{
					// Additional properties
					XmlNodeList oAdditionalValues = oDoc.SelectNodes(@"descendant::MainWindow/AdditionalInfo");
					// Each AdditionalInfo element's inner text becomes one entry, in document
					// order; with none, AdditionalInfo is left as WindowPropsBase set it.
					if(oAdditionalValues.Count > 0)
					{
						int iIndex = 0;
						string[] sAdditionalInfo = new string[oAdditionalValues.Count];
						foreach(XmlNode oThisNode in oAdditionalValues)
						{
							sAdditionalInfo[iIndex++] = oThisNode.InnerText;
						}
						m_oWindowProps.AdditionalInfo = sAdditionalInfo;
					}
				}

				// Controls
				oNodes = oDocMain.SelectNodes(string.Format(@"descendant::{0}Controls/Control", sNodeBase));
				// The skin fallback applies only in generic mode; in phone mode an empty
				// configuration list simply creates no controls.
				if(oNodes.Count == 0 && m_fOther)
				{
					// Uses default configuration, read settings from Source file if available
					oNodes = oDoc.SelectNodes(@"descendant::Control");
					foreach(XmlNode oControlNode in oNodes)
					{
						// sId, sType, sVType and fShow are not reset between iterations of this
						// loop.
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem(m_cXML_ID), ref sId);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem(m_cXML_TYPE), ref sType);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem(m_cXML_VTYPE), ref sVType);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem(m_cXML_SHOW), ref fShow);
						oCtrl = SetCtrlProperties(oDoc, sId, sType, sVType, fShow);
					}
				}
				else
				{
					foreach(XmlNode oControlNode in oNodes)
					{
						// The optional parent and static text are cleared for each control so that
						// one entry's values do not carry into the next.
						sParent = null;
						sStaticText = null;
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem("name"), ref sId);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem(m_cXML_TYPE), ref sType);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem("parent"), ref sParent);
						oTools.ApplySetting(oControlNode.Attributes.GetNamedItem("staticText"), ref sStaticText);
						if(sStaticText != null)
						{
							// The attribute holds a literal backslash-n, e.g. "Line1\nLine2"
							// becomes two lines.
							sStaticText = sStaticText.Replace("\\n", "\r\n");
						}

						if(sParent != null)
						{
							// A child is built only when its parent was created earlier in the
							// list. If the named parent is not found, oCtrl stays null, so the
							// child and its static text are skipped and the order of entries
							// matters.
							oCtrl = FindControl(sParent);
							if(oCtrl != null)
							{
								oCtrl = SetCtrlProperties(oDoc, sId, sType, oCtrl, null, true);
							}
						}
						else
						{
							oCtrl = SetCtrlProperties(oDoc, sId, sType);
						}

						if(sStaticText != null && oCtrl != null)
						{
							// The "%%" prefix marks text as static; CreateCaption turns any
							// caption with that prefix into null.
							string sPropertyName = sType == "zButton" || sType == "zPanel" ? "Caption" : "Text";
							oCtrl.SetProperty(sPropertyName, "%%" + sStaticText);
						}
					}
				}
			}
			catch(Exception oEx)
			{
				// sId is the id most recently read; it is null when the failure came before the
				// control loop.
				MessageBox.Show(this, string.Format(GetResString("msgCtlError"), sId, oEx.ToString()), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}

			m_oCurrentPanel.ResumeLayout();
			this.Cursor = System.Windows.Forms.Cursors.Default;

			// Saves a backup, just in case...
			try
			{
				// Writes the parsed skin next to the original as "<name>.bak"; a failure to write
				// is ignored.
				oDoc.Save(dlgOpen.FileName + ".bak");
			}
			catch(Exception oEx)
			{
				// Probably a read-only file
			}

			// Enable Views
			EnableView(true);
			// Phone-only: the view toggles are applied again from the toolbar's checked states so
			// the newly loaded panels match them.
			if(!m_fOther)
			{
				// Other toolbars
				ShowHideObject("Dial", ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultbMain.Toolbars["View"].Tools["Dial"]).Checked);
				ShowHideObject("ReadSMS", ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultbMain.Toolbars["View"].Tools["ReadSMS"]).Checked);
				ShowHideObject("ComposeSMS", ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultbMain.Toolbars["View"].Tools["ComposeSMS"]).Checked);
				ShowHideObject("CallInfo", ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultbMain.Toolbars["View"].Tools["CallInfo"]).Checked);
				ShowHideObject("Info", ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultbMain.Toolbars["View"].Tools["Info"]).Checked);

				try
				{
					// If a BatteryLevel control exists it is forced to custom drawing with the
					// BatteryLow image; any error here is ignored.
					oCtrl = FindControl("BatteryLevel");
					if(oCtrl != null)
					{
						oCtrl.SetProperty("CustomDrawn", true);
						oCtrl.SetProperty("BackgroundImage", ((WindowProps)m_oWindowProps).BatteryLow);
					}
				}
				catch(Exception oEx)
				{
				}
			}

			this.ResumeLayout();
			ActivateBackground();
			m_fLoadInProcess = false;
			stbMain.Refresh();
			// Take the screenshot
			Screenshot(false);
			// Cleared last, since property-change events fired while loading may have called
			// SetDirty(true) through UserControl_UpdateProperties.
			SetDirty(false);
		}

		/// <summary>
		/// Shortcut for a top-level control with no vtype that is shown.
		/// </summary>
		private zCtlContainer SetCtrlProperties(XmlDocument pi_oDoc, string pi_sId, string pi_sType)
		{
			return SetCtrlProperties(pi_oDoc, pi_sId, pi_sType, null, true);
		}

		/// <summary>
		/// Shortcut that passes no parent control.
		/// </summary>
		private zCtlContainer SetCtrlProperties(XmlDocument pi_oDoc, string pi_sId, string pi_sType, string pi_sVType, bool pi_fShown)
		{
			return SetCtrlProperties(pi_oDoc, pi_sId, pi_sType, null, pi_sVType, pi_fShown);
		}

		/// <summary>
		/// Builds one control. It picks the element path for the mode and type, creates the control
		/// through MakeNewControl, and then reads each child element into a preset default before
		/// applying it. It returns null when MakeNewControl gives none or when the element is
		/// missing.
		/// </summary>
		private zCtlContainer SetCtrlProperties(XmlDocument pi_oDoc, string pi_sId, string pi_sType, Control pi_oParent, string pi_sVType, bool pi_fShown)
		{
			string sXPath = null;
			zCtlContainer oCtrl = null;
			zControls.zTools oTools = new zControls.zTools();
			XmlNode oNode = null;
			string sTemp = null;
			string sTemp2 = null;
			bool fTemp = false;
			int iLeft = 0;
			int iTop = 0;
			float fFontSize = 0;
			Font oFont;

			if(!m_fOther)
			{
				// In phone mode only zButton, zPanel and zListbox have a path, with zPanel and
				// zListbox sharing Panels/Panel. For example, "zButton" with id "Ok" gives
				// descendant::Buttons/Button[@id='Ok']. Other types leave sXPath null.
				switch(pi_sType)
				{
					case "zButton":
						sXPath = string.Format(@"descendant::Buttons/Button[@id='{0}']", pi_sId);
						break;
					case "zPanel":
					case "zListbox":
						sXPath = string.Format(@"descendant::Panels/Panel[@id='{0}']", pi_sId);
						break;
				}
			}
			else
			{
				sXPath = string.Format(@"descendant::Controls/Control[@id='{0}']", pi_sId);
			}

			oCtrl = MakeNewControl(pi_sType, pi_sId, pi_sVType, false, pi_fShown);
			if(oCtrl != null)
			{
				oNode = pi_oDoc.SelectSingleNode(sXPath);
				try
				{
					// When the element itself is absent oNode is null, the exception is swallowed
					// and Locked is not assigned.
					oTools.ApplySetting(oNode.Attributes.GetNamedItem(m_cXML_LOCKED), ref fTemp);
					oCtrl.Locked = fTemp;
				}
				catch(Exception oEx)
				{
				}

				// The trailing false arguments keep these loads out of the undo buffer, which is
				// also reset at the end.
				oCtrl.SetProperty("Id", pi_sId, false);
				// The child is added to its parent before the element check below.
				if(pi_oParent != null && ((zCtlContainer)pi_oParent).SubControls != null)
				{
					((zCtlContainer)pi_oParent).SubControls.Add(oCtrl);
				}

				// A missing element gives null to the caller even though the control was already
				// created and, with a parent, already added to its SubControls.
				if(pi_oDoc.SelectSingleNode(sXPath) == null)
				{
					return null;
				}

				// The trailing slash lets child names be appended, e.g.
				// ".../Button[@id='Ok']/Position[@id='Left']".
				sXPath += "/";

				// Position
				iLeft = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Position[@id='Left']"), ref iLeft);
				iTop = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Position[@id='Top']"), ref iTop);
				oCtrl.SetProperty("Location", new Point(iLeft, iTop), false);

				// Size
				iLeft = 100;
				// iLeft and iTop are reused as width and height, so a control without Size
				// elements is 100 by 45.
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Size[@id='Width']"), ref iLeft);
				iTop = 45;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Size[@id='Height']"), ref iTop);
				oCtrl.SetProperty("Size", new Size(iLeft, iTop), false);

				// Caption
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Caption"), ref sTemp);
				// m_cNOCAPTION is the saved form of an empty caption (CreateCaption maps "" to it)
				// and becomes "" here; an absent Caption passes null.
				if(sTemp != m_cNOCAPTION)
				{
					oCtrl.SetProperty("Caption", sTemp);
				}
				else
				{
					oCtrl.SetProperty("Caption", "");
				}

				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "CaptionAlign"), ref sTemp);
				// An absent or unknown alignment becomes MiddleCenter.
				oCtrl.SetProperty("CaptionAlign", TranslateAlignment(sTemp), false);

				// Colors
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "FillColor"), ref sTemp);
				// Colors are applied only when present, e.g. "Red" gives Color.Red; an absent
				// FillColor leaves the control's own color.
				if(sTemp != null)
				{
					oCtrl.SetProperty("FillColor", sTemp == null ? Color.Empty : Color.FromName(sTemp), false);
				}

				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "FocusColor"), ref sTemp);
				if(sTemp != null)
				{
					oCtrl.SetProperty("FocusColor", sTemp == null ? Color.Empty : Color.FromName(sTemp), false);
				}

				// Special properties for zListbox
				if(pi_sType == "zListbox")
				{
					sTemp = null;
					oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "BarColor"), ref sTemp);
					if(sTemp != null)
					{
						oCtrl.SetProperty("SelectbarColor", sTemp == null ? Color.Empty : Color.FromName(sTemp), false);
					}

					fTemp = true;
					oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "ScrollButtons"), ref fTemp);
					if(sTemp != null)
					{
						oCtrl.SetProperty("ShowScrollButtons", fTemp, false);
					}
				}

				// Tab index
				iLeft = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "TabIndex"), ref iLeft);
				// Zero stands for not set: a stored 0 cannot be told apart from an absent element,
				// and the control keeps its default.
				if(iLeft != 0)
				{
					oCtrl.SetProperty("TabIndex", iLeft, false);
				}

				// Transparency
				iLeft = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Transparency"), ref iLeft);
				// Same rule as TabIndex: a zero or absent Transparency leaves the control's
				// default.
				if(iLeft != 0)
				{
					oCtrl.SetProperty("Transparency", iLeft, false);
				}

				// FocusTransparency
				iLeft = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "FocusTransparency"), ref iLeft);
				if(iLeft != 0)
				{
					oCtrl.SetProperty("FocusTransparency", iLeft, false);
				}

				// Font
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Font/Color"), ref sTemp);
				if(sTemp != null)
				{
					oCtrl.SetProperty("FontColor", sTemp == null ? Color.Empty : Color.FromName(sTemp), false);
				}

				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Font/Name"), ref sTemp);
				fFontSize = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Font/Size"), ref fFontSize);
				sTemp2 = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Font/Style"), ref sTemp2);

				// A font is built only when both name and a nonzero size are present, e.g. Name
				// "Arial" without Size leaves the control's font unchanged, and Style on its own
				// is ignored.
				if(sTemp != null && fFontSize != 0)
				{
					oFont = new Font(sTemp, fFontSize, GetFontStyle(sTemp2));
					oCtrl.SetProperty("Font", oFont);
				}

				// OnClickSound for some types
				if(pi_sType == "zListbox" || pi_sType == "zButton")
				{
					// Defaults to an empty string instead of null when no sound is given.
					sTemp = "";
					oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "OnClickSound"), ref sTemp);
					oCtrl.SetProperty("OnClickSound", sTemp, false);
				}

				// Visible
				fTemp = true;
				// Visible and Export default to true and ZOrder to 0 when their elements are
				// absent.
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Visible"), ref fTemp);
				oCtrl.SetProperty("Visible", fTemp, false);

				// ZOrder
				iLeft = 0;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "ZOrder"), ref iLeft);
				oCtrl.SetProperty("ZOrder", iLeft, false);

				// Tooltip
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Tooltip"), ref sTemp);
				oCtrl.SetProperty("Tooltip", sTemp, false);

				// Code
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Code"), ref sTemp);
				oCtrl.SetProperty("Code", sTemp, false);

				// Export
				fTemp = true;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Export"), ref fTemp);
				oCtrl.SetProperty("Export", fTemp, false);

				// The image
				try
				{
					// Failures while loading the image are ignored, leaving the control's Image as
					// it was.
					sTemp = null;
					oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "Image"), ref sTemp);
					SetImage(oCtrl, "Image", sTemp);
				}
				catch(Exception oEx)
				{
				}

				// The image alignment
				sTemp = null;
				oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "ImageAlign"), ref sTemp);
				oCtrl.SetProperty("ImageAlign", TranslateAlignment(sTemp), false);

				// Radius
				iLeft = 8;
				// Radius defaults to 8. oNode now points to the Radius element, and its adjustX
				// and adjustY attributes are read only when that element exists.
				oTools.ApplySetting(oNode = pi_oDoc.SelectSingleNode(sXPath + "Radius"), ref iLeft);
				oCtrl.SetProperty("Radius", iLeft, false);

				// AdjustX and AdjustY
				if(oNode != null)
				{
					try
					{
						iLeft = 0;
						oTools.ApplySetting(oNode.Attributes.GetNamedItem("adjustX"), ref iLeft);
						oCtrl.SetProperty("AdjustX", iLeft, false);

						iLeft = 0;
						oTools.ApplySetting(oNode.Attributes.GetNamedItem("adjustY"), ref iLeft);
						oCtrl.SetProperty("AdjustY", iLeft, false);
					}
					catch(Exception oEx)
					{
					}
				}

				// Custom drawn
				fTemp = false;
				// oNode is pointed at the CustomDrawn element, whose attributes name the state
				// images for each type. Those images are read whenever the element exists, even
				// when its value is false.
				oTools.ApplySetting(oNode = pi_oDoc.SelectSingleNode(sXPath + "CustomDrawn"), ref fTemp);
				oCtrl.SetProperty("CustomDrawn", fTemp, false);

				// Attributes only valid for custom drawn controls
				if(oNode != null)
				{
					try
					{
						switch(pi_sType)
						{
							case "zButton":
								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("normalImage"), ref sTemp);
								SetImage(oCtrl, "NormalImage", sTemp);

								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("clickedImage"), ref sTemp);
								SetImage(oCtrl, "ClickedImage", sTemp);

								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("focusedImage"), ref sTemp);
								SetImage(oCtrl, "FocusedImage", sTemp);
								break;
							case "zListbox":
								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("selectbarImage"), ref sTemp);
								SetImage(oCtrl, "SelectbarImage", sTemp);

								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("backgroundImage"), ref sTemp);
								SetImage(oCtrl, "BackgroundImage", sTemp);
								break;
							case "zPanel":
								sTemp = null;
								oTools.ApplySetting(oNode.Attributes.GetNamedItem("backgroundImage"), ref sTemp);
								SetImage(oCtrl, "BackgroundImage", sTemp);
								break;
						}
					}
					catch(Exception oEx)
					{
					}
				}

				// Action
				if(pi_sType == "zButton")
				{
					sTemp = null;
					oTools.ApplySetting(pi_oDoc.SelectSingleNode(sXPath + "OnClick"), ref sTemp);
					oCtrl.SetProperty("OnClick", sTemp, false);
				}
				// Clears the undo history so that none of the loaded values can be undone.
				oCtrl.ResetUndoBuffer();
			}
			return oCtrl;
		}

		/// <summary>
		/// A null name or the no-image marker clears the property; otherwise the bitmap is loaded
		/// from the resolved path. Load errors reach the caller, and every call in
		/// SetCtrlProperties sits in a try block.
		/// </summary>
		private void SetImage(zCtlContainer pi_oCtl, string pi_sPropName, string pi_sFilename)
		{
			if(pi_sFilename == null || pi_sFilename == m_cNOIMAGE)
			{
				pi_oCtl.SetProperty(pi_sPropName, null);
			}
			else
			{
				pi_oCtl.SetProperty(pi_sPropName, new zBitmap(GetAbsolutePath(pi_sFilename)));
			}
		}

		/// <summary>
		/// Maps a caption for saving, mirroring how SetCtrlProperties reads captions back: "%%"
		/// static text gives null, "" gives m_cNOCAPTION, and any other value, including null, is
		/// returned unchanged.
		/// </summary>
		private string CreateCaption(string pi_sCaption)
		{
			if(pi_sCaption != null && pi_sCaption.StartsWith("%%"))
			{
				return null;
			}
			if(pi_sCaption != null && pi_sCaption == "")
			{
				return m_cNOCAPTION;
			}
			return pi_sCaption;
		}

		/// <summary>
		/// Relative names are resolved against the startup folder only when BuildAbsolutePath is
		/// set; a drive letter such as "C:\x.bmp", a UNC path or a path from the root ("/x.bmp") is
		/// kept as is.
		/// </summary>
		private string GetAbsolutePath(string pi_sFilename)
		{
			if(pi_sFilename == null || pi_sFilename == "")
			{
				return pi_sFilename;
			}
			if(m_oAppProps.BuildAbsolutePath)
			{
				// Substring(1,1) tests for a colon as the second character, as in a drive-letter
				// path.
				if(pi_sFilename.Substring(1,1) == ":" || pi_sFilename.StartsWith(@"\\") || pi_sFilename.StartsWith("/"))
				{
					return pi_sFilename;
				}
				// For example, "skins\bg.bmp" becomes the startup folder followed by
				// "\skins\bg.bmp".
				return Application.StartupPath + "\\" + pi_sFilename;
			}
			return pi_sFilename;
		}

		/// <summary>
		/// Parses a comma-separated list of styles, trimmed and case-insensitive, e.g. "Bold,
		/// italic" gives Bold | Italic. Unknown names are skipped, and null gives Regular.
		/// </summary>
		private FontStyle GetFontStyle(string pi_sFontStyleName)
		{
			if(pi_sFontStyleName == null)
			{
				return FontStyle.Regular;
			}

			string[] sFontStyle = pi_sFontStyleName.Split(",".ToCharArray());
			FontStyle iStyle = FontStyle.Regular;

			foreach(string sStyleName in sFontStyle)
			{
				switch(sStyleName.Trim().ToLower())
				{
					case "bold":
						iStyle |= FontStyle.Bold;
						break;
					case "italic":
						iStyle |= FontStyle.Italic;
						break;
					case "underline":
						iStyle |= FontStyle.Underline;
						break;
					case "strikeout":
						iStyle |= FontStyle.Strikeout;
						break;
				}
			}
			return iStyle;
		}

		private ContentAlignment TranslateAlignment(string pi_sAlignment)
		{
			if(pi_sAlignment == null)
			{
				return ContentAlignment.MiddleCenter;
			}
			// The comparison ignores case, e.g. "bottomRight" gives BottomRight; an unknown name
			// falls through to MiddleCenter, the same as null.
			switch(pi_sAlignment.ToUpper())
			{
				case "TOPLEFT":
					return ContentAlignment.TopLeft;
				case "TOPCENTER":
					return ContentAlignment.TopCenter;
				case "TOPRIGHT":
					return ContentAlignment.TopRight;
				case "MIDDLELEFT":
					return ContentAlignment.MiddleLeft;
				case "MIDDLECENTER":
					return ContentAlignment.MiddleCenter;
				case "MIDDLERIGHT":
					return ContentAlignment.MiddleRight;
				case "BOTTOMLEFT":
					return ContentAlignment.BottomLeft;
				case "BOTTOMCENTER":
					return ContentAlignment.BottomCenter;
				case "BOTTOMRIGHT":
					return ContentAlignment.BottomRight;
			}
			return ContentAlignment.MiddleCenter;
		}

		#endregion

		#region Events for the controls
		/// <summary>
		/// Toggles the selection of the control that received focus. Without Ctrl the other
		/// controls are unselected first; with Ctrl the control is added to the selection or
		/// removed from it.
		/// </summary>
		private void UserControl_GotFocus(object sender, EventArgs e)
		{
			zCtlContainer oCtl = (zCtlContainer)sender;

			ArrayList aSelCtrls = GetSelectedControls();
			// If the control is already selected, don't do anything
			if(aSelCtrls.Count == 1 && aSelCtrls[0].Equals(oCtl))
			{
				return;
			}
			m_fUserCtlGotFocus = false;
			if(!m_fCtrlKeyPressed)
			{
				UnselectControls();
			}

			// Types are compared by the contained control's type name, and a mixed selection
			// disables the property grid; nothing in this handler enables it again.
			if(m_fCtrlKeyPressed && m_oLastSelCtl != null &&
				m_oLastSelCtl.ContainedControl.GetType().ToString() != oCtl.ContainedControl.GetType().ToString())
			{
				// Can't select different controls
				grdProps.Enabled = false;
			}

			// Select/Unselect
			if(oCtl.Selected)
			{
				// Because the state is toggled, a Ctrl-click on a control that is already selected
				// deselects it.
				oCtl.Selected = false;
			}
			else
			{
				oCtl.Selected = true;
			}

			// Set the properties
			grdProps.SelectedObject = oCtl.PropertyObject;

			// Last is selected in PropertyGrid
			string sId = (string)oCtl.GetProperty("Id");
			// The control list follows only a single selection; it is cleared during a Ctrl
			// multi-selection.
			if(sId != null && !m_fCtrlKeyPressed)
			{
				lstControls.SelectedItem = sId;
			}
			else
			{
				lstControls.SelectedItem = null;
			}

			// For undo change
			m_oLastSelCtl = oCtl;
			m_fUserCtlGotFocus = false;
		}

		/// <summary>
		/// Runs after a control's properties change: it refreshes the grid, marks the file dirty,
		/// and pushes an undo snapshot unless an undo is being applied, so replaying an undo does
		/// not record new entries. It then retakes the screenshot.
		/// </summary>
		private void UserControl_UpdateProperties(object sender, EventArgs e)
		{
			grdProps.Refresh();
			SetDirty(true);
			if(!m_fUndoInProcess)
			{
				AddToStack();
			}
			Screenshot(false);
		}
		#endregion
	}
}
