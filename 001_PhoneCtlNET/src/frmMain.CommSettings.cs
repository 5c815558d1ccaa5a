/*
 * Reads the application's XML settings into the form's fields at startup and applies them to the
 * UI. InitControls clears the log file, loads the main settings, picks the day or night design
 * file by the clock, and then loads the keymap and SMS templates when their files are set.
 * InitCommSettings loads the config file, selects a Communication section and copies its tags and
 * attributes into fields through zTools.ApplySetting, filling in defaults for some command strings
 * and normalising others. InitKeyMapSettings loads a separate keymap file and updates the keymap
 * panel. Most failures are logged and skipped; InitCommSettings returns false only when the config
 * file can't be loaded.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Media;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using zControls;
using zBTHelper;
using zPDUTools;

namespace PhoneCtl.NET
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Control initialisation

		/// <summary>
		/// Order matters here: InitMainSettings must run before the design, keymap and template
		/// steps, because those steps read the file names and times it sets.
		/// </summary>
		private void InitControls()
		{
			// The old log is deleted at each start, so WriteLog output after this point covers
			// only the current run; a locked or missing file is ignored on purpose.
			try
			{
				// remove logfile
				File.Delete(Application.StartupPath + "\\" + m_sLogName);
			}
			catch (Exception)
			{
				// m_sLogName is locked by edit applications or
				// doesn't exist
			}
			
			InitMainSettings();
			
			string sCurDesignFile = m_sDesignFileDay;

			// A night design is used only when both switch times are set (not DateTime.MinValue)
			// and a night file is given; otherwise the day file stays.
			if (!m_dtDayTime.Equals(DateTime.MinValue) &&
				!m_dtNightTime.Equals(DateTime.MinValue) &&
				m_sDesignFileNight != null)
			{
				// Only the time of day is compared. Example: with day 07:00 and night 20:00, 22:00
				// and 05:00 both choose the night file and 12:00 chooses the day file.
				if (DateTime.Now.TimeOfDay >= m_dtNightTime.TimeOfDay ||
					DateTime.Now.TimeOfDay < m_dtDayTime.TimeOfDay)
				{
					sCurDesignFile = m_sDesignFileNight;
				}
				else
				{
					sCurDesignFile = m_sDesignFileDay;
				}
			}

			InitDesignSettings(sCurDesignFile); 

			m_oPopup.Clicked += new EventHandler(m_oPopup_Clicked);

			if (m_sKeyMapFile != null)
			{
				InitKeyMapSettings();
			}
			else
			{
				WriteLog("KeyMap not set!");
			}


			if (m_sSMSTemplateFile != null)
			{
				InitSMSTemplates();
			}
			else
			{
				WriteLog("SMS templates not set!");
			}
		}

		private void InitToolTip()
		{
			ttpMain.SetToolTip(this.btnAccept, "Click to accept an incoming call or to dial a manually entered number.");
			ttpMain.SetToolTip(this.btnHangUp, "Click to decline an incoming call or to end one.");
		}

		/// <summary>
		/// Returns false only when the config file fails to load. A missing Communication section
		/// or missing tags still return true, and the fields are then left as ApplySetting leaves
		/// them.
		/// </summary>
		private bool InitCommSettings()
		{

			
			zTools oTools = new zTools();
			XmlNode oNode = null;
			XmlElement oRoot;
			string sUseConfig = null;
			XmlNodeList oLocations = null;
			int iPBId = 1;
			bool fStartup = false;
			string BTHSPMode = null;

			m_oXMLCfg = new XmlDataDocument();
			
			try
			{
				m_oXMLCfg.Load(Application.StartupPath + "\\" + m_sCfgName);
			}
			catch (Exception ex)
			{
				// An exception from System.Xml means the file was found but could not be parsed,
				// so its parser message is shown; any other source, such as a missing file, gets
				// the not-found message.
				if (ex.Source.ToLower() == "system.xml")
				{
					MessageBox.Show(this, m_sCfgName + string.Format(GetResString("msgXmlFailure"), ex.Message),
									m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					MessageBox.Show(this, m_sCfgName + GetResString("msgNotFound"), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				return false;
			}
			
			oRoot = m_oXMLCfg.DocumentElement;
			SetSplashStatus("strInitComm");

			string sNodeSearch = "descendant::Communication";
			
			// m_oVendorList keeps every Communication section, whichever one is selected below.
			m_oVendorList = oRoot.SelectNodes(sNodeSearch);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode("descendant::UseCommConfig"), 
										ref sUseConfig);

			// Builds an XPath predicate from the configured id. Example: UseCommConfig "home"
			// gives "descendant::Communication[@id='home']", so Port is read from
			// "descendant::Communication[@id='home']/Port". Without an id, all lookups use the
			// bare descendant search, and SelectSingleNode takes the first match.
			string sConfigName = (sUseConfig != null) ? "[@id='" + sUseConfig + "']" : "";

			if (sUseConfig != null)
			{
				WriteLog("Using config: " + sUseConfig);
				sNodeSearch += sConfigName;
			}

			// m_sCommRoot holds only the predicate, or an empty string when no config id is set.
			m_sCommRoot = sConfigName;
						
			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Port"), 
										ref m_iPort);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Handshake"),
										ref m_sHandshake);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Setting"), 
										ref m_sSettings);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Vendor"), 
										ref m_sPhoneVendor);

			if (m_sPhoneVendor != null)
			{
				m_sPhoneVendor = m_sPhoneVendor.ToUpper();
			}

			try
			{
				oLocations = oRoot.SelectNodes(sNodeSearch + "/PhoneBookLocation");

				if (oLocations.Count > 1)
				{
					m_fMultiplePB = true;
				}

				// Counts down so that at most m_cMAXPBCOUNT locations are processed, however many
				// the file lists.
				int iCnt = m_cMAXPBCOUNT;

				foreach (XmlNode oLocation in oLocations)
				{
					if (oLocation != null)
					{
						// Reset for each location, so a startup flag from an earlier entry does
						// not carry over; if several entries are marked startup, the last one
						// wins.
						fStartup = false;

						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("id"), ref iPBId);
						// The id attribute is 1-based and the array is 0-based. Example: id="3"
						// fills m_oPhoneBooks[2] and stores Id = 2.
						m_oPhoneBooks[iPBId - 1].Id = iPBId - 1;
						m_oPhoneBooks[iPBId - 1].InUse = true;
						oTools.ApplySetting(oLocation, ref m_oPhoneBooks[iPBId - 1].Location);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("startup"), ref fStartup);

						if (fStartup)
						{
							m_iCurPBIndex = iPBId - 1;
						}

						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("timeout"), ref m_oPhoneBooks[iPBId - 1].Timeout);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("name"), ref m_oPhoneBooks[iPBId - 1].Name);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("static"), ref m_oPhoneBooks[iPBId - 1].Static);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("showDate"), ref m_oPhoneBooks[iPBId - 1].ShowDate);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("showTime"), ref m_oPhoneBooks[iPBId - 1].ShowTime);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("encoding"), ref m_oPhoneBooks[iPBId - 1].Encoding);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("shortcut"), ref m_oPhoneBooks[iPBId - 1].Shortcut);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("sorted"), ref m_oPhoneBooks[iPBId - 1].Sorted);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("folderPath"), ref m_oPhoneBooks[iPBId - 1].FolderPath);

						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("PBRead"), ref m_oPhoneBooks[iPBId - 1].PBRead);
						oTools.ApplySetting(oLocation.Attributes.GetNamedItem("PBSelect"), ref m_oPhoneBooks[iPBId - 1].PBSelect);
					}

					if (--iCnt == 0)	// maximum is 8
					{
						break;
					}
				} 
			}
			catch (Exception e)
			{
				// An exception here stops reading the remaining locations, but the rest of the
				// communication settings are still loaded.
				WriteLog("Error in reading Phonebooks:\n" + e.ToString());
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/SMSIndication"),
										ref m_sCNMIMode);

			// Keeps only the first two comma-separated values, trimmed. Example: " 2, 1 ,0"
			// becomes "2,1" and turns on m_fUseCNMI, while "2" alone clears the mode.
			if (m_sCNMIMode != null)
			{
				string[] sModes = m_sCNMIMode.Split(',');
				if (sModes.Length < 2)
				{
					m_sCNMIMode = null;
				}
				else
				{
					m_sCNMIMode = sModes[0].Trim() + "," + sModes[1].Trim();
					m_fUseCNMI = true;
				}
			}

			// Read after SMSIndication, so a UseCNMI tag and its mode attribute take precedence
			// over the values set above.
			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCNMI"),
										ref m_fUseCNMI);

			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("mode"), ref m_sCNMIMode);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCharset"),
										ref m_sCharSet);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCLIP"),
										ref m_fUseClip);

			// Falls back to the older "UseClip" spelling, so both tag names give the same result.
			if (oNode == null) // try old tag
			{
				oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseClip"),
					ref m_fUseClip);
			}

			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("mode"), ref m_sClipMode);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCRC"),
				ref m_fUseCRC);

			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("mode"), ref m_sCRCMode);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCLCC"), 
										ref m_fUseCLCC);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCPAS"), 
										ref m_fUseCPAS);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Keypad"), 
										ref m_sCKPD);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("quote"), ref m_fQuoteKeypad);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("terminate"), ref m_fTerminateKeypad);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Hangup"),
										ref m_sCHUP);
			// An empty or missing Hangup, Dial or Accept tag gets a default command fragment, so
			// these three strings are never null or empty after this method.
			if (m_sCHUP == null || m_sCHUP == "")
			{
				m_sCHUP = "+CHUP";
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Dial"), 
										ref m_sCD);
			if (m_sCD == null || m_sCD == "")
			{
				m_sCD = "D";
			}

			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("quote"), ref m_fQuoteDial);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("terminate"), ref m_fTerminateDial);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("afterDial"), ref m_sAfterDial);
			}
			
			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Accept"), 
										ref m_sCA);
			if (m_sCA == null || m_sCA == "")
			{
				m_sCA = "A";
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/AdditionalInit"), 
										ref m_sAddInitString);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/AdditionalDeinit"), 
										ref m_sAddDeinitString);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/IgnoreMS"),
												ref m_fIgnoreMS);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UsePIN"), 
										ref m_fUsePIN);
			// The attributes are read only when the UsePIN tag exists, because they hang off its
			// node.
			if (oNode != null)
			{
				string sPIN = null;

				oTools.ApplySetting(oNode.Attributes.GetNamedItem("pin"), ref sPIN);

				if (sPIN != null)
				{
					// The pin attribute is stored in encrypted form; only the result of
					// DecryptString is kept in m_sPIN.
					m_sPIN = DecryptString(sPIN);
				}

				oTools.ApplySetting(oNode.Attributes.GetNamedItem("quote"), ref m_fQuotePIN);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/SMSTextmode"),
										ref m_fSMSTextMode);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("toda"),	ref m_fTODA);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("number"),ref m_iSMSCallerNumberPos);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("name"), ref m_iSMSCallerNamePos);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("date"), ref m_iSMSDatePos);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("time"), ref m_iSMSTimePos);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/StoreSentSMS"), 
										ref m_fSMSStoreSent);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("mode"), ref m_iSMSStoreMode);
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/Timeout"), 
											ref m_iDefaultTimeout);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCBC"), 
											ref m_fUseCBC);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCSQ"), 
											ref m_fUseCSQ);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseReset"), 
											ref m_fUseReset);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/PBRead"),	
											ref m_sCPBR);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/PBSelect"), 
											ref m_sCPBS);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/SMSStore"), 
											ref m_sSMSStore);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCyclicCheck"), 
											ref m_fUseCyclicCheck);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCTS"), 
											ref m_fUseCTS);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseCD"), 
											ref m_fUseCD);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/IsSymbianOS"), 
											ref m_fIsSymbianOS);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("port"),	
											ref m_iSymbianPort);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("deviceId"), 
											ref m_sIMEI1);
			}
			
			// This depends on IsSymbianOS and its port attribute, which are read just above. A
			// port of 0 leaves comSlave closed; otherwise comSlave is opened at the fixed settings
			// "1200,N,8,1".
			if (m_fIsSymbianOS)
			{
				m_oSymbianContacts = new SymbianConnector.SymbianContacts();
				((SymbianConnector.SymbianContacts)m_oSymbianContacts).DoEvents += new EventHandler(m_oSymbianContacts_DoEvents);
				if (m_iSymbianPort != 0)
				{
					comSlave.CommPort = m_iSymbianPort;
					comSlave.Settings= "1200,N,8,1";
					comSlave.PortOpen = true;
				}
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/ReadAllSMS"), 
											ref m_fReadAllSMS);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("category"),
					ref m_sSMSCategory);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("command"),	
					ref m_sCMGL);

				// The category format depends on SMSTextmode, so that tag must be read before this
				// one. In PDU mode the category is a number from 0 to 4, and other values fall
				// back to 1. In text mode it is one of the five status names, compared in upper
				// case, and other names fall back to "REC READ". Without a category all are read.
				if (!m_fSMSTextMode)
				{
					// A missing category attribute also fails TryParse, so in PDU mode it ends up
					// as 1 as well.
					if (!int.TryParse(m_sSMSCategory, out m_iSMSCategory) || m_iSMSCategory < 0 || m_iSMSCategory > 4)
					{
						m_iSMSCategory = 1; // REC READ
					}
				}
				else if (m_sSMSCategory != null)
				{
					m_sSMSCategory = m_sSMSCategory.ToUpper();
					if (m_sSMSCategory != "REC READ" &&
						m_sSMSCategory != "REC UNREAD" &&
						m_sSMSCategory != "STO SENT" &&
						m_sSMSCategory != "STO UNSENT" &&
						m_sSMSCategory != "ALL")
					{
						m_sSMSCategory = "REC READ";
					}
				}
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/OKString"), 
										ref m_sOKString);
			
			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/PromptString"), 
										ref m_sPromptString);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/ErrorString1"), 
										ref m_sErrorString1);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/ErrorString2"), 
										ref m_sErrorString2);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/BusyString1"), 
										ref m_sBusyString1);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/BusyString2"), 
										ref m_sBusyString2);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/BusyString3"), 
										ref m_sBusyString3);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseBTManager"), 
										ref m_fUseBT);
			if (oNode != null)
			{

				oTools.ApplySetting(oNode.Attributes.GetNamedItem("device"),
										ref m_sBTDevice);

				oTools.ApplySetting(oNode.Attributes.GetNamedItem("controlHeadset"),
										ref m_fControlHeadset);

				oTools.ApplySetting(oNode.Attributes.GetNamedItem("mode"),
										ref BTHSPMode);
				// The mode is matched case-insensitively. Any value other than "oncall" or
				// "onstartup" leaves m_fHSPOnStartup unchanged.
				if (BTHSPMode != null)
				{
					if (BTHSPMode.ToLower().Equals("oncall"))
					{
						m_fHSPOnStartup = false;
					}
					if (BTHSPMode.ToLower().Equals("onstartup"))
					{
						m_fHSPOnStartup = true;
					}
				}
			}

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/DontFilterHash"),
										ref m_fDontFilterHash);

			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/PreInit"),
										ref m_sPreInit);


			// The on, off and postOn attributes are read only when the UseMode tag exists.
			oNode = oTools.ApplySetting(oRoot.SelectSingleNode(sNodeSearch + "/UseMode"),
										ref m_fUseMode);
			if (oNode != null)
			{
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("on"),	ref m_sModeOn);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("off"),	ref m_sModeOff);
				oTools.ApplySetting(oNode.Attributes.GetNamedItem("postOn"),ref m_sModePostOn);
			}

			return true;
		}

		/// <summary>
		/// Returns true once the keymap file has loaded and the panel is updated. A load or parse
		/// failure is logged and returns false, and the panel is not touched in that case.
		/// InitControls does not check the result.
		/// </summary>
		private bool InitKeyMapSettings()
		{
			zTools oTools = new zTools();

			XmlNode oMapId = null;

			string sName = null;
			int iCount = 0;

			bool fRet = false;

			m_oXMLKeyCfg = new XmlDataDocument();


			try
			{
				SetSplashStatus("strInitKeyMap");
				
				m_oXMLKeyCfg.Load(m_sKeyMapFile);

				oMapId = m_oXMLKeyCfg.DocumentElement.Attributes.GetNamedItem("id");
				oTools.ApplySetting(oMapId, ref sName);

				// Counts only direct "Key" children of the root element, and only for the log
				// message.
				iCount = m_oXMLKeyCfg.DocumentElement.SelectNodes("Key").Count;

				if (sName != null)
				{
					WriteLog(string.Format("Keymap \"{0}\" loaded, {1} mappings found.", sName, iCount));
				}
				else
				{
					WriteLog(string.Format("Unknown Keymap loaded, {0} mappings found.", iCount));
				}

				m_sCurKeyMap = sName;

				pnlKeymap.Visible = true;
				// Cleared so that only this file's symbol attribute can set the panel image.
				m_sKeyMapSymbol = null;

				XmlNode oKeySymbol = m_oXMLKeyCfg.DocumentElement.Attributes.GetNamedItem("symbol");

				oTools.ApplySetting(oKeySymbol, ref m_sKeyMapSymbol);

				if (m_sKeyMapSymbol != null)
				{
					// When m_fBuildAbsolutePath is set, the symbol path is treated as relative to
					// the startup folder.
					if (m_fBuildAbsolutePath)
					{
						m_sKeyMapSymbol = Application.StartupPath + "\\" + m_sKeyMapSymbol;
					}	
			
					try
					{
						// A missing or unreadable image is logged only; the keymap still counts as
						// loaded.
						pnlKeymap.BackgndImage = new Bitmap(m_sKeyMapSymbol);
					}
					catch (Exception)
					{
						WriteLog(string.Format("KeyMap symbol \"{0}\"not found!", m_sKeyMapSymbol));
					}
				}
				
				oMapId = m_oXMLKeyCfg.DocumentElement.Attributes.GetNamedItem("description");
				// Seeded with the map id so that the panel shows the id when the file gives no
				// description.
				m_sCurKeyMapDesc = sName;
				oTools.ApplySetting(oMapId, ref m_sCurKeyMapDesc);
				pnlKeymap.Text = m_sCurKeyMapDesc;
				
				// Repaints the form so that the panel's new text and image are drawn.
				Invalidate();
				fRet = true;
			}
			catch (Exception)
			{
				// missing keymap file is no error!
				WriteLog(m_sKeyMapFile + " not found content is misspelled!!");
			}

			return fRet;
		}
		#endregion
	}
}
