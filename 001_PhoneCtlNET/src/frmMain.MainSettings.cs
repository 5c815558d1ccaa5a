/*
 * Reads the main configuration XML held in m_oXMLCfg into the form's fields and controls during
 * startup, reporting each stage to the splash screen. InitMainSettings covers the MainWindow
 * element, the day and night designs, key maps, sounds and the media player, and then calls
 * InitTextSettings to load the localized captions. InitRemoteSettings is separate and takes a
 * document; in SERVER mode it starts a TCP listener and a polling timer. Every value goes through
 * zTools.ApplySetting, whose returned node decides whether attributes of that element are read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using Microsoft.DirectX.DirectSound;
using Xheo.Licensing;
using zPDUTools;
using SymbianConnector;
using MeedioClient;
using SpeechLib;
using zControls;
using zBTHelper;
using Win32;
namespace PhoneCtl.NET
{
	public partial class frmMain : Form
	{
        #region Init-methods
		/// <summary>
		/// reads the default initialization values from the configuration document and stores it in members
		/// </summary>
		private void InitMainSettings()
		{
			// Holds the node returned by the latest ApplySetting call, so each attribute block
			// below depends on the element read just before it.
			XmlNode oXMLNode = null;
			XmlDocument oXMLDoc = this.m_oXMLCfg;
			XmlNodeList oXMLNodeList = null;
			zTools objSetting = new zTools();
			bool fSpeechEnabled = false;
			string sBuffer = null;
			string sAudioFile = null;
			int iBuffer = 0;
			string sNodePath = "descendant::MainWindow";
			
			this.SetSplashStatus("strInitMain");

			// try to find day mode entry
			oXMLNode = oXMLDoc.SelectSingleNode("descendant::UseDesign[@id='day']");
			// Only the day design falls back to the first UseDesign element of any id; the night
			// design below has no such fallback.
			if(oXMLNode == null)
			{
				// select default from any valid entry
				oXMLNode = oXMLDoc.SelectSingleNode("descendant::UseDesign");
			}
			// The node used afterwards is the one chosen by SelectSingleNode, not the value
			// returned by ApplySetting.
			objSetting.ApplySetting(oXMLNode, ref this.m_sDesignFileDay);
			if(oXMLNode != null)
			{
				sBuffer = null;
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("time"), ref sBuffer);
				// The comparison ignores case, so "AUTO" and "auto" both take the time from
				// ParseSunTimes instead of the attribute text.
				if(sBuffer != null && sBuffer.ToLower().Equals("auto"))
				{
					sBuffer = this.ParseSunTimes(true);
					this.m_fAutoDayTime = true;
				}
				else
				{
					this.m_fAutoDayTime = false;
				}
				// A time such as "07:30" goes through DateTime.Parse, which gives today's date at
				// 07:30; an absent attribute leaves m_dtDayTime unchanged.
				if(sBuffer != null)
				{
					this.m_dtDayTime = DateTime.Parse(sBuffer);
				}
			}			

			// try to find night mode entry
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode("descendant::UseDesign[@id='night']"), ref this.m_sDesignFileNight);
			if(oXMLNode != null)
			{
				sBuffer = null;
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("time"), ref sBuffer);
				// Same rule as for the day design, with ParseSunTimes(false) giving the night
				// switch time.
				if(sBuffer != null && sBuffer.ToLower().Equals("auto"))
				{
					sBuffer = this.ParseSunTimes(false);
					this.m_fAutoNightTime = true;
				}
				else
				{
					this.m_fAutoNightTime = false;
				}
				if(sBuffer != null)
				{
					this.m_dtNightTime = DateTime.Parse(sBuffer);
				}
			}			

			// Every element read from here on sits under the first MainWindow element in the
			// document.
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "Window"), ref this.m_sWindowSize);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "WindowToSwitchTo"), ref this.m_sWindowToSwitch);
			// Speech goes into a local variable and is only applied at the end, after the text
			// settings have loaded.
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "SpeechEnabled"), ref fSpeechEnabled);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "LogEnabled"), ref this.m_fLogEnabled);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "SendLogEnabled"), ref this.m_fSendLogEnabled);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "AllowTransparency"), ref this.m_fAllowTransparency);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "AnimateOnClick"), ref this.m_fAnimateOnClick);

			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MediaPlayer"), ref this.m_sMediaPlayerName);
			if(oXMLNode != null)
			{
				// For any player other than m_cMEEDIO, processName and captionName name the
				// player's process and window; for m_cMEEDIO the element instead carries host,
				// port and an encrypted password.
				if(!this.m_sMediaPlayerName.ToUpper().Equals(m_cMEEDIO))
				{
					// plain media players (local or remote controlled)
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("processName"), ref this.m_sPlayerProcName);
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("captionName"), ref this.m_sPlayerCaptName);					
				}
				else
				{
					// Meedio read settings
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("host"), ref this.m_sMeedioHost);
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("port"), ref this.m_iMeedioPort);
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("password"), ref sBuffer);
					if(sBuffer != null)
					{
						// The password is stored encrypted in the file and decrypted once here
						// into m_sMeedioPwd.
						this.m_sMeedioPwd = this.DecryptString(sBuffer);
					}
				}
			}

			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MuteAnalogMic"), ref this.m_fMuteMic);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MuteLineIn"), ref this.m_fMuteLine);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MuteDigitalIn"), ref this.m_fMuteDigital);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MutePhoneIn"), ref this.m_fMutePhone);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MuteAuxIn"), ref this.m_fMuteAux);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MuteCDIn"), ref this.m_fMuteCD);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "StartupMode"), ref this.m_sStartupMode);
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "UseTaskbar"), ref this.m_fTaskbar);
			
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "UseOSK"), ref this.m_fUseOSK);
			// The executable and processName attributes are read whenever the UseOSK element
			// exists, whatever its value.
			if(oXMLNode != null)
			{
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("executable"), ref this.m_sOSKExecutable);
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("processName"), ref this.m_sOSKProcName);
			}

			sBuffer = null;
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MainVolumeOnCall"), ref sBuffer);
			if(oXMLNode != null)
			{
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("restoreVolume"), ref this.m_fRestoreVolume);
			}
			// The percent sign is stripped before parsing: "90%" becomes "90" and then 90.
			// Anything outside 0 to 100, such as "150%", is set to 0 rather than clamped to 100.
			if(sBuffer != null)
			{
				// convert "90%"
				sBuffer = sBuffer.Replace("%","").Trim();
				this.m_iControlVolume = int.Parse(sBuffer);
				if(this.m_iControlVolume > 100 || this.m_iControlVolume < 0)
				{
					this.m_iControlVolume = 0;
				}
			}

			sBuffer = null;
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MainVolumeOnSMS"), ref sBuffer);
			if(oXMLNode != null)
			{
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("restoreVolume"), ref this.m_fRestoreVolumeSMS);
			}
			// Same conversion as the call volume: "75%" gives 75, and an out-of-range value gives
			// 0.
			if(sBuffer != null)
			{
				// convert "90%"
				sBuffer = sBuffer.Replace("%","").Trim();
				this.m_iControlVolumeSMS = int.Parse(sBuffer);
				if(this.m_iControlVolumeSMS > 100 || this.m_iControlVolumeSMS < 0)
				{
					this.m_iControlVolumeSMS = 0;
				}
			}

			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "AutoHideTimeout"), ref this.m_iAutoHideTimeout);
			// The setting is in seconds and the timer takes milliseconds, so 5 becomes 5000; zero
			// or a negative value keeps the designer's interval.
			if(this.m_iAutoHideTimeout > 0)
			{
				this.tmrAutoHide.Interval = this.m_iAutoHideTimeout * 1000;
			}

			// use paths relative to Application.StartupPath
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "BuildAbsolutePath"), ref this.m_fBuildAbsolutePath);
			
			// timeout while checking for phone status
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "CheckPhoneTimeout"), ref iBuffer);
			// Values below 4 seconds are ignored and the default stays. For example, 3 is dropped
			// and 6 becomes 6000 milliseconds.
			if(oXMLNode != null && iBuffer >= 4)
			{
				// do not allow true so interrogate after each send AT command
				this.m_iCheckPhoneTimeout = iBuffer * 1000;
			}

			// timeout before reconnecting to the phone
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "ReconnectTimeout"), ref iBuffer);
			// iBuffer still holds the CheckPhoneTimeout value here, so the node test keeps that
			// number from being taken as the reconnect timeout; a positive 10 becomes 10000
			// milliseconds.
			if(oXMLNode != null && iBuffer > 0)
			{
				this.m_iReconnectTimeout = iBuffer * 1000;
			}

			// popup on hide
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "PopupOnHide"), ref this.m_fPopupOnHide);
			if(oXMLNode != null)
			{
				// Both attributes share one try block, so a malformed opacity also skips
				// backColor, and errors leave the popup's earlier values as they were.
				try
				{
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("opacity"),  ref sBuffer);
					if(sBuffer != null)
					{
						// Opacity is given as a percentage: "80" becomes 0.8.
						this.m_oPopup.Opacity = Convert.ToDouble(sBuffer) / 100;
					}
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("backColor"),  ref sBuffer);
					if(sBuffer != null)
					{
						// Color.FromName expects a known color name such as "Black".
						this.m_oPopup.BackColor = Color.FromName(sBuffer);
					}
				}
					
				catch(Exception)
				{
					// ignore any errors ?!
				}	
				
			}

			// read any tooltip related data
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "Tooltip"), ref this.m_fUseTooltip);
			if(oXMLNode != null)
			{
				// One try block covers every tooltip attribute. The first malformed value ends
				// reading, so the attributes after it, including timeout, keep their earlier
				// values.
				try
				{
					sBuffer = null;
					string[] sDimension;
					// The current tooltip font name is the default, and the font attribute only
					// overrides it.
					string sFont = this.m_oTooltip.Font.Name;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("position"),  ref sBuffer);
					if(sBuffer != null)
					{
						sDimension = sBuffer.Split(new Char[] {','});
						// Position is "x,y": "10,20" gives Point(10, 20).
						this.m_oTooltip.Location = new Point(Convert.ToInt32(sDimension[0]), Convert.ToInt32(sDimension[1]));
					}
						
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("font"),  ref sBuffer);
					if(sBuffer != null)
					{
						sFont = sBuffer;
					}

					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("size"), ref sBuffer); 
					if(sBuffer != null)
					{
						sDimension = sBuffer.Split(new Char[] {','});
						// Size is "width,height": "200,24" gives a 200x24 client area and a
						// 24-pixel font. The font, including a name from the font attribute, is
						// only applied when size is present.
						this.m_oTooltip.ClientSize = new Size(Convert.ToInt32(sDimension[0]), Convert.ToInt32(sDimension[1]));
						this.m_oTooltip.Font = new System.Drawing.Font(sFont, (float)this.m_oTooltip.ClientSize.Height, GraphicsUnit.Pixel);
					}
						
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("opacity"),  ref sBuffer);
					if(sBuffer != null)
					{
						this.m_oTooltip.Opacity = Convert.ToDouble(sBuffer) / 100;
					}
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("backColor"),  ref sBuffer);
					if(sBuffer != null)
					{
						this.m_oTooltip.BackColor = Color.FromName(sBuffer);
					}
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("textColor"),  ref sBuffer);
					if(sBuffer != null)
					{
						this.m_oTooltip.ForeColor = Color.FromName(sBuffer);
					}
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("selectColor"),  ref sBuffer);
					if(sBuffer != null)
					{
						// SelectColor takes the raw string, unlike the other colors, which go
						// through Color.FromName.
						this.m_oTooltip.SelectColor = sBuffer;
					}
					
					// keystroke timeout
					sBuffer = null;
					objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("timeout"), ref sBuffer);
					if(sBuffer != null)
					{
						// The timeout attribute is parsed as a plain integer with no unit
						// conversion.
						this.m_iKeystrokeTimeout = Convert.ToInt32(sBuffer);
					}
				}
					
				catch(Exception)
				{
					// ignore any errors ?!
				}				
			}
			
			// keymaps
			oXMLNodeList = oXMLDoc.SelectNodes("descendant::UseKeyMap");
			// With no UseKeyMap element, m_sKeyMapFiles and the current key map stay as they were.
			if(oXMLNodeList.Count > 0)
			{
				int i = 0;
				this.m_sKeyMapFiles = new string[oXMLNodeList.Count];
				foreach(XmlNode oItem in oXMLNodeList)
				{
					// m_sKeyMapFile serves as the target for each file name in turn; it is reset
					// to the first map after the loop.
					objSetting.ApplySetting(oItem,  ref this.m_sKeyMapFile);
					this.m_sKeyMapFiles[i++] = this.m_sKeyMapFile;
					
					// lock keys forever ?
					sBuffer = null;
					objSetting.ApplySetting(oItem.Attributes.GetNamedItem("locked"), ref sBuffer);
					// The flags are only ever set to true here, so one map marked locked or
					// lockPhone turns the flag on for all maps.
					if(sBuffer != null && sBuffer.ToLower().Equals("true"))
					{
						this.m_fRemoteKeysLocked = true;
					}
					
					// allow phone lock with this map?
					sBuffer = null;
					objSetting.ApplySetting(oItem.Attributes.GetNamedItem("lockPhone"), ref sBuffer);
					if(sBuffer != null && sBuffer.ToLower().Equals("true"))
					{
						this.m_fLockPhone = true;
					}
				}
				// The first UseKeyMap in document order is the active map, and its index 0 is
				// stored as the current position.
				this.m_sKeyMapFile = this.m_sKeyMapFiles[0];
				this.m_iCurKeyMapFile = 0;
			}

			// dirty word search
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MagicWord"), ref this.m_sMagicWord);
			if(oXMLNode != null)
			{
				objSetting.ApplySetting(oXMLNode.Attributes.GetNamedItem("executable"), ref this.m_sMagicWordExe);
			}

			// Normalizing to upper case and trimming lets the switch below match the m_c constants
			// whatever the casing in the file.
			this.m_sMediaPlayerName = this.m_sMediaPlayerName.ToUpper().Trim();
			// if node missing or simply empty: is no media player known capable of?!
			if(this.m_sPlayerProcName == null)
			{
				// this switch also applies captionName, if neccessary
				switch(this.m_sMediaPlayerName)
				{
					// A default process name is only filled in when the configuration gave none; a
					// configured processName bypasses this switch entirely, including the log
					// line.
					case m_cWMP:
						this.m_sPlayerProcName = "wmplayer";
						break;
					case m_cWINAMP:
						this.m_sPlayerProcName = "winamp";
						break;
					case m_cFRODOPLAYER:
						this.m_sPlayerProcName = null;
						this.m_sPlayerCaptName = "FPPLUG-PHOCO";
						break;
					// The m_cMEEDIO player is driven through its client object rather than a
					// process or window name.
					case m_cMEEDIO:
						this.m_sPlayerProcName = null;
						this.m_sPlayerCaptName = null;
						this.m_oMeedio = new MeedioClient.MeedioPluginClientClass();
						// A due time of 2000 ms and a period of -1 make the timer fire
						// ConnectMeedio once, two seconds from now, on a thread-pool thread.
						if(this.m_oMeedio != null)
						{
							// we wait 2 seconds to give Meedio time to startup
							this.m_oTmrConnectMeedio = new System.Threading.Timer(new TimerCallback(this.ConnectMeedio), null, 2000, -1);
						}
						break;
					// An unknown player is only logged, and m_sPlayerProcName stays null.
					default:
						this.WriteLog("Unknown MediaPlayer: " + this.m_sMediaPlayerName);
						break;
				}
				this.WriteLog("MediaPlayer: " + this.m_sMediaPlayerName);
			}

			// set selected ringtone
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "Ringtone"), ref sAudioFile);
			if(sAudioFile != null)
			{
				// BuildAbsolutePath must be read before this point. When it is set,
				// "Sounds\ring.wav" becomes the startup folder plus "\Sounds\ring.wav"; otherwise
				// the path is used as given.
				if(this.m_fBuildAbsolutePath)
				{
					sAudioFile = Application.StartupPath + @"\" + sAudioFile;
				}
				this.AssignSoundFile(sAudioFile, SoundType.SndOnCall);
			}

			// set SMS tone
			sAudioFile = null;
			// sAudioFile was reset just above so that a missing SMStone element does not reassign
			// the ringtone file.
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "SMStone"), ref sAudioFile);
			if(sAudioFile != null)
			{
				if(this.m_fBuildAbsolutePath)
				{
					sAudioFile = Application.StartupPath + @"\" + sAudioFile;
				}
				this.AssignSoundFile(sAudioFile, SoundType.SndOnSMS);
			}

			// quick info
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "UseQuickInfo"), ref this.m_fQuickInfo);

			// The config element name is spelled "MouseAccelarator", and it must match the file
			// exactly.
			oXMLNode = objSetting.ApplySetting(oXMLDoc.SelectSingleNode(sNodePath + "/" + "MouseAccelarator"), ref this.m_iMouseStepWidth);

			// no more config reading here, all the rest goes to InitTextSettings()
			this.InitTextSettings(oXMLDoc);

            // Speech is switched off after the text settings load by dropping the voice object,
            // which the rest of the form sees as null.
            if (!fSpeechEnabled)
			{
				this.m_oVoice = null;
			}

			// determine path for battery icon
			try
			{
				// Two battery images are loaded from the Icons folder under the startup path. If
				// either is missing the failure is only logged and startup continues.
				this.m_oImgBattery[0] = new Bitmap(Application.StartupPath + @"\Icons\" + @"BatteryLow1.png");
				this.m_oImgBattery[1] = new Bitmap(Application.StartupPath + @"\Icons\" + @"BatteryLow2.png");
			}
				
			catch(Exception exc)
			{
				this.WriteLog("Battery image not found! " + exc.ToString());
			}

			// license out a little
			this.WriteLog("Version: " + Application.ProductVersion);
			// Failures while reading the license user are swallowed, because this block only
			// writes log lines.
			try
			{
				ExtendedLicense oTmpLic = this.m_oLicense as ExtendedLicense;
				if(oTmpLic.User != null)
				{
					this.WriteLog("Licensed to: " + oTmpLic.User);
				}
				else
				{
					this.WriteLog("Not licensed.");
				}
			}
			
			catch(Exception)
			{
				// catch anything, cannot do anything about it anyway
			}
		}

		/// <summary>
		/// Initializes any remote related settings
		/// </summary>
		/// <param name="pi_oDoc">XMLDocument to search for the settings</param>
		private void InitRemoteSettings(XmlDocument pi_oDoc)
		{
			zTools objSetting = new zTools();
			// Port used when the config has no RemoteControl/IPPort value.
			int iRemoteIPPort = 17012;
			
			this.SetSplashStatus("strInitRemote");

			// server mode or client mode
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode("descendant::RemoteControl/Mode"), ref this.m_sRemoteMode);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode("descendant::RemoteControl/IPPort"), ref iRemoteIPPort);
			if(this.m_sRemoteMode != null)
			{
				// Upper-casing lets "server" or "Server" in the file match the SERVER case; a null
				// mode falls through to default and sets up nothing.
				this.m_sRemoteMode = this.m_sRemoteMode.ToUpper();
			}
			switch(this.m_sRemoteMode)
			{
				case "SERVER":
					try
					{
						// If the constructor throws, for example because the port is already in
						// use, m_oRemote is not assigned here and the null test below skips all
						// setup.
						this.m_oRemote = new TCPSvr(iRemoteIPPort);
					}
					catch(Exception oEx)
					{
						// the port is taken: the phone runs without remote control
						this.WriteLog("Remote Server not established: " + oEx.Message);
					}
					if(this.m_oRemote != null)
					{
						// Start is called before the DataArrived and client handlers are attached.
						this.m_oRemote.Start();
						this.m_oRemote.DataArrived += new TCPSvr.DataArrivedHandler(m_oRemote_DataArrived);
						this.m_oRemote.ClientConnected += new TCPSvr.ClientConnectedHandler(m_oRemote_ClientConnected);
						this.m_oRemote.ClientDisconnected += new TCPSvr.ClientConnectedHandler(m_oRemote_ClientDisconnected);
						this.WriteLog("Remote Server established.");

						// init the timer to hide the window after a while
						this.m_oTmrQuitRemote = new System.Threading.Timer(new TimerCallback(this.QuitOnRemote), null, 500, 500);
					}
					break;
				case "CLIENT":
					// currently not implemented, so do not initialize !
					break;
				default:
					break;
			}
			
		}

		/// <summary>
		/// passes the XML document with the texts
		/// </summary>
		/// <param name="pi_oDoc">XML document to be used</param>
		private void InitTextSettings(XmlDocument pi_oDoc)
		{
			zTools objSetting = new zTools();
			string sNode = null;
			string sNodeSuffix = null;
			
			// do this before any check for hidden designs!
			this.mnuConfig.Text = this.GetResString("strConfig");
			this.mnuExtConfig.Text = this.GetResString("strExtConfig");
			this.mnuForceDisc.Text = this.GetResString("strForceDisc");
			this.mnuQuit.Text = this.GetResString("strQuit");
			// With hide-on-remote and no design together, no language texts or button captions are
			// loaded.
			if(this.m_fHideOnRemote && this.m_fNoDesign)
			{
				// remote control only - no texts or ui to inititalize
				return;
			}
			
			this.SetSplashStatus("strInitText");

			// in case of old style no-language designs this has been set before
			sNode = "descendant::Texts";
			// m_oLanguageList keeps every Texts element whatever its id, while the captions below
			// come only from the selected language.
			this.m_oLanguageList = pi_oDoc.SelectNodes(sNode);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode("descendant::UseLanguage"), ref this.m_sLanguage);
			// With UseLanguage "en" the path becomes "descendant::Texts[@id='en']"; with no
			// UseLanguage there is no filter, and the first Texts element matched is used.
			sNodeSuffix = (this.m_sLanguage != null) ? "[@id='" + this.m_sLanguage + "']" : "";
			sNode = sNode + sNodeSuffix;
			
			// Each caption is looked up by its id under the chosen Texts element, for example
			// "descendant::Texts[@id='en']/Text[@id='LoadingMsg']".
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='LoadingMsg']"), ref this.m_sLoadingMsg);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CallFrom']"), ref this.m_sCallFrom);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='SMSSendOK']"), ref this.m_sSMSOK);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='SMSSendError']"), ref this.m_sSMSError);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='SMSFrom']"), ref this.m_sSMSFrom);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='SMS']"), ref this.m_sSMSText);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='DialManual']"), ref this.m_sDialerText);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Dialing']"), ref this.m_sDialingText);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CaptionMobile']"), ref this.m_sCaptMobile);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CaptionWork']"), ref this.m_sCaptWork);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CaptionHome']"), ref this.m_sCaptHome);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CaptionFax']"), ref this.m_sCaptFax);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CaptionOther']"), ref this.m_sCaptOther);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Unknown']"), ref this.m_sUnknown);

			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Vendor']"),  ref this.m_sCfgVendor);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='PortNo']"), ref this.m_sCfgPort);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Config']"), ref this.m_sCfgCaption);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Language']"), ref this.m_sCfgLanguage);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='OKText']"), ref this.m_sOKText);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='CancelText']"), ref this.m_sCancelText);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='ReRead']"),  ref this.m_sRereadPhonebook);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='KeysLocked']"),  ref this.m_sKeysLocked);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='KeysUnlocked']"),  ref this.m_sKeysUnlocked);
			objSetting.ApplySetting(pi_oDoc.SelectSingleNode(sNode + "/" + "Text[@id='Design']"),  ref this.m_sCfgDesign);

			// assign all caption to members
			this.btnDialMobile.Text = this.m_sCaptMobile;
			this.btnDialWork.Text = this.m_sCaptWork;
			this.btnDialHome.Text = this.m_sCaptHome;
			this.btnDialFax.Text = this.m_sCaptFax;
			this.btnDialOther.Text = this.m_sCaptOther;
			this.btnOK.Text = this.m_sOKText;
			this.btnCancel.Text = this.m_sCancelText;
			this.pnlInfo.Text = this.m_sLoadingMsg;
			this.btnSMS.Text = this.m_sSMSText;
			this.btnDialer.Text = this.m_sDialerText;
		}
		#endregion
	}
}
