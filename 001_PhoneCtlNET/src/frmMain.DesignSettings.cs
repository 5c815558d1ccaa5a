/*
 * Reads an XML skin file and applies its settings to the main window: size and position,
 * background, fonts, SMS text colours, battery and key-lock images, and then every button, list
 * box and panel in a fixed order. InitDesignSettings loads the document once and hands it to
 * SetButtonProperties, SetPBProperties and SetPanelProperties, each of which looks up its own node
 * by id. Missing nodes leave the current value in place, and sentinel values mark settings the
 * skin did not give. InitQuickinfo copies colours, fonts and images from the styled controls, so
 * it reads skin values only if it runs after InitDesignSettings. InitSMSTemplates fills the
 * predefined-SMS list from a separate template file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.IO.Ports;
using System.Xml;
using Microsoft.DirectX.DirectSound;
using Microsoft.Win32;
using Meedio;
using SpeechLib;
using zControls;
using Xheo.Licensing;
using SymbianConnector;
using MSCommLib;
using AxMSCommLib;

namespace PhoneCtl.NET {
  public partial class frmMain : System.Windows.Forms.Form {
    #region designer
    /// <summary>
    /// Reads the skin file and applies it to the main window, its buttons, list boxes and panels. A
    /// setting whose node is missing keeps the value already held in its variable or field.
    /// </summary>
    private void InitDesignSettings(string pi_sDesignFile) {
      XmlDocument oDesignDoc = new XmlDocument();
      XmlNode oNode = null;
      string sFontName = "Tahoma", sFontStyle = "Regular";
      float fFontSize = 20;
      zTools oXml = new zTools();
      string sBatteryImg = null, sBatteryVeryLowImg = null, sLock = null, sSize = null;
      string xPathRoot = "descendant::MainWindow";

      /* force no published design */
      if (m_fHideOnRemote && m_fNoDesign) return;

      // A skin that fails to load is fatal. Application.Exit does not stop this method, so it
      // returns: the code below cannot run against an empty document.
      try {
        oDesignDoc.Load(Application.StartupPath + @"\" + pi_sDesignFile);
        m_sCurDesignFile = pi_sDesignFile;
      }
      catch (System.Exception ex) {
        WriteLog(pi_sDesignFile + " not found!!" + System.Environment.NewLine + ex.ToString());
        MessageBox.Show(this, pi_sDesignFile + GetResString("msgNotFound"), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        Application.Exit();
        return;
      }

      // SuspendLayout comes after the load succeeds, so the early return above never leaves the
      // layout suspended without a matching ResumeLayout at the end.
      SetSplashStatus("strInitDesign");
      this.SuspendLayout();
      oNode = oDesignDoc.SelectSingleNode(xPathRoot);
      // The optional size attribute on the MainWindow node is read as "width,height". If the root
      // node is absent, sSize stays null and the width and height come from m_sWindowSize instead.
      if (oNode != null) oXml.ApplySetting(oNode.Attributes.GetNamedItem("size"), ref sSize);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/BackgroundImage"), ref m_sBGImage);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/BatteryLowImage"), ref sBatteryImg);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/BatteryVeryLowImage"), ref sBatteryVeryLowImg);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/SMSBackgroundImage"), ref m_sSMSBackImg);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/LockedKeysImage"), ref sLock);
      // If the skin names no lock image, the field's current value is used. That path still gets
      // the startup-path prefix below when m_fBuildAbsolutePath is set.
      if (sLock == null) sLock = m_sKeysLockedImg;
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/ShowNumberInButton"), ref m_fShowNumber);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/ResizePhonebook"), ref m_fResizePB);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Padding[@id='Top']"), ref m_iTopBorder);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Padding[@id='Left']"), ref m_iLeftBorder);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Padding[@id='Right']"), ref m_iRightBorder);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Padding[@id='Bottom']"), ref m_iBottomBorder);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Font[@id='MainWindow']/Name"), ref sFontName);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Font[@id='MainWindow']/Color"), ref m_sMainFontColor);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Font[@id='MainWindow']/Size"), ref fFontSize);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Font[@id='MainWindow']/Style"), ref sFontStyle);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/SMSTextColor"), ref m_sSMSTextColor);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/SMSTextBackColor"), ref m_sSMSTextBackColor);
      // The font is built only after name, size and style are read. With none of them in the skin,
      // it is Tahoma, 20, Regular.
      m_oMainFont = new Font(sFontName, fFontSize, GetFontStyle(sFontStyle));
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Title/Position[@id='Top']"), ref m_iTitleTop);
      oNode = oXml.ApplySetting(oDesignDoc.SelectSingleNode(xPathRoot + "/Title/Position[@id='Left']"), ref m_iTitleLeft);

      // m_sWindowSize is split on commas into left, top and optionally width and height, and a
      // skin size overrides the last two. For example, "100,50,800,600" with skin size "640,480"
      // gives position 100,50 and size 640x480. With only two parts and no skin size, oSize[2]
      // throws, the error is logged, and the size is left unchanged.
      if (m_sWindowSize != null && m_sWindowSize != "") {
        try {
          string[] oSize;
          oSize = m_sWindowSize.Split(',');
          m_iLeftPos = System.Convert.ToInt32(oSize[0]);
          m_iTopPos = System.Convert.ToInt32(oSize[1]);
          if (sSize != null) {
            string[] oSize2;
            oSize2 = sSize.Split(',');
            m_iWidth = System.Convert.ToInt32(oSize2[0]);
            m_iHeight = System.Convert.ToInt32(oSize2[1]);
          }
          else {
            m_iWidth = System.Convert.ToInt32(oSize[2]);
            m_iHeight = System.Convert.ToInt32(oSize[3]);
          }
          SetWindow();
          // The window size is set before the background is built, because the bitmap below is
          // stretched to this.Size.
          this.Size = new System.Drawing.Size(m_iWidth, m_iHeight);
        }
        catch (System.Exception ex) {
          WriteLog("SetWindowSize: " + ex.ToString());
        }
      }

      if (m_sBGImage != null) {
        try {
          // The path is made absolute on each call only while m_fBuildAbsolutePath is set.
          // m_sBGImage is a field and keeps the name as the skin gives it.
          Bitmap oBitmap = new Bitmap(m_fBuildAbsolutePath ? Application.StartupPath + @"\" + m_sBGImage : m_sBGImage);
          // The file bitmap is copied into a new bitmap of the window's current size, so the skin
          // image is scaled to fit the window rather than tiled.
          this.BackgroundImage = new Bitmap(oBitmap, this.Size);
          this.AllowTransparency = m_fAllowTransparency;
        }
        catch (System.Exception ex) {
          WriteLog("SetBackgroundBitmap: " + ex.ToString());
        }
      }
      else
        this.BackgroundImage = null;

      if (m_sSMSTextColor != null && m_sSMSTextColor != "") {
        // A colour named "Transparent" is skipped, and the text box keeps its current colour.
        if (m_sSMSTextColor != Color.Transparent.Name)
          txtSMS.ForeColor = Color.FromName(m_sSMSTextColor);
      }

      if (m_sSMSTextBackColor != null && m_sSMSTextBackColor != "") {
        if (m_sSMSTextBackColor != Color.Transparent.Name)
          txtSMS.BackColor = Color.FromName(m_sSMSTextBackColor);
      }

      try {
        // The old battery images are released before they are replaced, because this method can
        // run again when the skin is switched. A skin that names none keeps them; a released one
        // leaves the array, so one that then fails to load leaves no image.
        if (m_oImgBattery[0] != null && sBatteryImg != null) {
          m_oImgBattery[0].Dispose();
          m_oImgBattery[0] = null;
        }
        if (m_oImgBattery[1] != null && sBatteryVeryLowImg != null) {
          m_oImgBattery[1].Dispose();
          m_oImgBattery[1] = null;
        }
        if (m_fBuildAbsolutePath) {
          if (sBatteryImg != null) sBatteryImg = Application.StartupPath + @"\" + sBatteryImg;
          if (sBatteryVeryLowImg != null) sBatteryVeryLowImg = Application.StartupPath + @"\" + sBatteryVeryLowImg;
          if (sLock != null) sLock = Application.StartupPath + @"\" + sLock;
        }
        // Each image is loaded only when named. All three share one try, so a failure stops the
        // images after it from loading.
        if (sBatteryImg != null)
          m_oImgBattery[0] = new Bitmap(sBatteryImg);
        if (sBatteryVeryLowImg != null)
          m_oImgBattery[1] = new Bitmap(sBatteryVeryLowImg);
        if (sLock != null)
          m_oImgKeysLocked = new Bitmap(sLock);
      }
      catch (System.Exception ex) {
        WriteLog("Battery image not found! " + ex.ToString());
      }

      // Each call looks up the button node by the id in the second argument and styles the control
      // passed by ref.
      SetButtonProperties(oDesignDoc, "DialMobile", ref btnDialMobile);
      SetButtonProperties(oDesignDoc, "DialHome", ref btnDialHome);
      SetButtonProperties(oDesignDoc, "DialWork", ref btnDialWork);
      SetButtonProperties(oDesignDoc, "DialFax", ref btnDialFax);
      SetButtonProperties(oDesignDoc, "DialOther", ref btnDialOther);
      SetButtonProperties(oDesignDoc, "SMS", ref btnSMS);
      SetButtonProperties(oDesignDoc, "ManualDial", ref btnDialer);
      SetButtonProperties(oDesignDoc, "OK", ref btnOK);
      SetButtonProperties(oDesignDoc, "Cancel", ref btnCancel);
      SetButtonProperties(oDesignDoc, "Accept", ref btnAccept);
      SetButtonProperties(oDesignDoc, "HangUp", ref btnHangUp);
      SetButtonProperties(oDesignDoc, "Exit", ref btnSwitchApp);
      SetButtonProperties(oDesignDoc, "Minimize", ref btnHide);
      // All ten digit buttons first take the shared "DialNumber" settings. The per-digit calls
      // that follow run second, so anything they set wins over the shared values.
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial0);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial1);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial2);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial3);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial4);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial5);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial6);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial7);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial8);
      SetButtonProperties(oDesignDoc, "DialNumber", ref btnDial9);
      SetButtonProperties(oDesignDoc, "DialNumber0", ref btnDial0);
      SetButtonProperties(oDesignDoc, "DialNumber1", ref btnDial1);
      SetButtonProperties(oDesignDoc, "DialNumber2", ref btnDial2);
      SetButtonProperties(oDesignDoc, "DialNumber3", ref btnDial3);
      SetButtonProperties(oDesignDoc, "DialNumber4", ref btnDial4);
      SetButtonProperties(oDesignDoc, "DialNumber5", ref btnDial5);
      SetButtonProperties(oDesignDoc, "DialNumber6", ref btnDial6);
      SetButtonProperties(oDesignDoc, "DialNumber7", ref btnDial7);
      SetButtonProperties(oDesignDoc, "DialNumber8", ref btnDial8);
      SetButtonProperties(oDesignDoc, "DialNumber9", ref btnDial9);
      SetButtonProperties(oDesignDoc, "DialPlus", ref btnDialPlus);
      SetButtonProperties(oDesignDoc, "DialClr", ref btnDialClr);
      SetButtonProperties(oDesignDoc, "DialStar", ref btnDialStar);
      SetButtonProperties(oDesignDoc, "DialHash", ref btnDialHash);
      SetButtonProperties(oDesignDoc, "SmallExit", ref btnCloseDial);
      SetButtonProperties(oDesignDoc, "SmallExitSMS", ref btnCloseSMS);
      SetButtonProperties(oDesignDoc, "PBSelect", ref btnPBSelect);
      SetButtonProperties(oDesignDoc, "PBRefresh", ref btnPBRefresh);
      SetButtonProperties(oDesignDoc, "PB1", ref btnPB1);
      SetButtonProperties(oDesignDoc, "PB2", ref btnPB2);
      SetButtonProperties(oDesignDoc, "PB3", ref btnPB3);
      SetButtonProperties(oDesignDoc, "PB4", ref btnPB4);
      SetButtonProperties(oDesignDoc, "PB5", ref btnPB5);
      SetButtonProperties(oDesignDoc, "SMSReply", ref btnReplySMS);
      SetButtonProperties(oDesignDoc, "SMSNext", ref btnNextSMS);
      SetButtonProperties(oDesignDoc, "SMSPrev", ref btnPrevSMS);
      SetButtonProperties(oDesignDoc, "SMSDelete", ref btnDeleteSMS);
      SetButtonProperties(oDesignDoc, "SMSRefresh", ref btnRefreshSMS);
      SetButtonProperties(oDesignDoc, "SMSBrowse", ref btnBrowseSMS);
      SetButtonProperties(oDesignDoc, "SMSRead", ref btnReadSMS);
      SetButtonProperties(oDesignDoc, "SwitchSMS", ref btnSwitchMode);
      // A property cannot be passed by ref, so the popup's button is copied to a local first. The
      // popup container is then sized from the result.
      zButton oPopupButton = m_oPopup.Button;
      SetButtonProperties(oDesignDoc, "Popup", ref oPopupButton);
      SetButtonProperties(oDesignDoc, "User1", ref btnUsr1);
      SetButtonProperties(oDesignDoc, "User2", ref btnUsr2);
      SetButtonProperties(oDesignDoc, "User3", ref btnUsr3);
      SetButtonProperties(oDesignDoc, "User4", ref btnUsr4);
      SetButtonProperties(oDesignDoc, "User5", ref btnUsr5);
      // The popup container takes the button's skin position, shifted 10 px left and made 10 px
      // wider, and the button sits at (10,0) inside it. For example, a button at Left 200 with
      // Width 80 gives a popup at Left 190 with Width 90.
      m_oPopup.Top = oPopupButton.Top;
      m_oPopup.Left = oPopupButton.Left - 10;
      oPopupButton.Location = new System.Drawing.Point(10, 0);
      m_oPopup.Width = oPopupButton.Width + 10;
      m_oPopup.Height = oPopupButton.Height;

      // A phonebook button whose skin text is "$name" in any letter case shows the name of its
      // phonebook instead. Indexes 0 to 4 of m_oPhoneBooks are read here.
      btnPB1.Text = btnPB1.Text.ToLower().Equals("$name") ? m_oPhoneBooks[0].Name : btnPB1.Text;
      btnPB2.Text = btnPB2.Text.ToLower().Equals("$name") ? m_oPhoneBooks[1].Name : btnPB2.Text;
      btnPB3.Text = btnPB3.Text.ToLower().Equals("$name") ? m_oPhoneBooks[2].Name : btnPB3.Text;
      btnPB4.Text = btnPB4.Text.ToLower().Equals("$name") ? m_oPhoneBooks[3].Name : btnPB4.Text;
      btnPB5.Text = btnPB5.Text.ToLower().Equals("$name") ? m_oPhoneBooks[4].Name : btnPB5.Text;

      SetPBProperties(oDesignDoc, "PhoneBook", ref lstNames);
      SetPBProperties(oDesignDoc, "PredefinedSMS", ref lstPredefSMS);
      SetPanelProperties(oDesignDoc, "ReadSMS", ref pnlReadSMS, false);
      SetPanelProperties(oDesignDoc, "Info", ref pnlInfo, false);
      SetPanelProperties(oDesignDoc, "CallInfo", ref pnlCallInfo, false);
      SetPanelProperties(oDesignDoc, "ComposeSMS", ref pnlComposeSMS, false);
      SetPanelProperties(oDesignDoc, "Dial", ref pnlDial, false);
      SetPanelProperties(oDesignDoc, "DialPanelNumber", ref lblNumber, false);
      SetPanelProperties(oDesignDoc, "SMSLength", ref pnlSMSLength, true);
      // All six signal-strength segments share one skin entry, so they get identical styling.
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ1, true);
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ2, true);
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ3, true);
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ4, true);
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ5, true);
      SetPanelProperties(oDesignDoc, "SignalStrength", ref pnlSQ6, true);
      SetPanelProperties(oDesignDoc, "BatteryLevel", ref pnlBatteryLevel, true);
      SetPanelProperties(oDesignDoc, "CallDateTime", ref pnlCallDateTime, false);
      SetPanelProperties(oDesignDoc, "Hourglass", ref pnlWait, false);
      SetPanelProperties(oDesignDoc, "Operator", ref pnlOperator, true);
      SetPanelProperties(oDesignDoc, "KeyMap", ref pnlKeymap, false);
      SetPanelProperties(oDesignDoc, "Headset", ref pnlHeadset, false);

      pnlInfo.Text = m_sLoadingMsg;
      // These values are captured after the panels are styled, so they hold the skin's colours and
      // transparency rather than the designer defaults.
      m_sSignalQuality = pnlSQ1.FillColor.Name;
      m_iOrgQSTransparency = pnlSQ1.Transparency;
      m_oOrgSMSLengthColor = pnlSMSLength.FillColor;
      m_iOrgBatTransparency = pnlBatteryLevel.Transparency;
      // The signal container takes the size of the first segment. The no-phone button is then laid
      // over the resized container's rectangle.
      pnlQS.Height = pnlSQ1.Height;
      pnlQS.Width = pnlSQ1.Width;
      pnlQSResize();
      btnNoPhone.Location = pnlQS.Location;
      btnNoPhone.Size = pnlQS.Size;
      pnlBatteryLevel.CustomDrawn = true;
      this.ResumeLayout();
    }
    /// <summary>
    /// Loads the template file from the startup folder and puts each Template element's text into
    /// lstPredefSMS as one item, then sorts the list and selects the first item. It returns true
    /// only if every step succeeds. Any exception is logged and returns false.
    /// </summary>
    private bool InitSMSTemplates() {
      XmlDocument oSMSDoc = null;
      XmlNodeList oList = null;
      bool fSuccess = false;

      // load templates
      oSMSDoc = new XmlDataDocument();
      try {
        oSMSDoc.Load(Application.StartupPath + @"\" + m_sSMSTemplateFile);
        // "descendant::Template" matches Template elements at any depth under the document
        // element, not only direct children.
        oList = oSMSDoc.DocumentElement.SelectNodes("descendant::Template");
        WriteLog(String.Format("SMS templates loaded, {0} templates found.", oList.Count));
        // The list is cleared only after the file has loaded, so a file that fails to load leaves
        // the previous templates in place. Clearing also stops repeated calls from adding
        // duplicates.
        lstPredefSMS.Items.Clear();
        foreach (XmlNode oTmpl in oList) {
          if (oTmpl.InnerText != null) {
            lstPredefSMS.Items.Add(new zListboxItem(oTmpl.InnerText));
          }
        }
        lstPredefSMS.Items.Sort(new zListboxSorter());
        lstPredefSMS.SelectedIndex = 0;
        lstPredefSMS.Refresh();

        fSuccess = true;
      }
      catch (System.Exception) {
        WriteLog(m_sSMSTemplateFile + " not found or content is misspelled!!");
      }

      return fSuccess;
    }
    /// <summary>
    /// Copies fill colour, font and text colour from pnlCallInfo, and the colours and images of the
    /// accept, hang-up and exit buttons, into the quick-info window so it matches the current skin.
    /// </summary>
    private void InitQuickinfo() {
      m_oQuickInfo.BackColor = pnlCallInfo.FillColor;
      m_oQuickInfo.Font = pnlCallInfo.Font;
      m_oQuickInfo.ForeColor = pnlCallInfo.ForeColor;
      m_oQuickInfo.AcceptColor = btnAccept.FillColor;
      m_oQuickInfo.HangUpColor = btnHangUp.FillColor;
      m_oQuickInfo.CloseColor = btnSwitchApp.FillColor;
      m_oQuickInfo.AcceptImage = btnAccept.Image;
      m_oQuickInfo.HangUpImage = btnHangUp.Image;
      m_oQuickInfo.CloseImage = btnSwitchApp.Image;
      // Each call adds one more handler, so calling this method twice would run
      // m_oQuickInfo_UserAction twice per action.
      m_oQuickInfo.UserAction += new frmQuickInfo.UserActionHandler(m_oQuickInfo_UserAction);
    }
    /// <summary>
    /// Styles one list box from the Panels/Panel node whose id is pi_sPanelName. Settings the node
    /// lacks keep the local defaults declared below. Position, size and radius use 65535 as a "not
    /// given" marker and are applied only when the skin supplies them.
    /// </summary>
    private void SetPBProperties(XmlDocument pi_oDoc, string pi_sPanelName, ref zListbox pi_oPanel) {
      zTools oXml = new zTools();
      XmlNode oNode = null;
      XmlElement oRoot = null;
      string sFontName = "Tahoma";
      float fFontSize = 20;
      string sFontSize = "20";
      string sFontColor = Color.White.Name;
      string sFontStyle = "Normal";
      string sFillColor = Color.Blue.Name;
      string sSelectBarColor = Color.Red.Name;
      Int32 iTransparency = 0;
      // The trailing slash lets each lookup below append a child path directly.
      string xPath = String.Format("descendant::Panels/Panel[@id='{0}']/", pi_sPanelName);
      string sClickSound = null;
      string sFocusSound = null;
      // 65535 is a sentinel. Position is applied only when both Top and Left were read, and size
      // only when both Height and Width were read.
      int iTop = 65535;
      int iLeft = 65535;
      int iHeight = 65535;
      int iWidth = 65535;
      bool fCustomPaint = false;
      string sBackgroundImage = null;
      string sSelectbarImage = null;
      string sAlign = null;
      string sZ = null;
      int iRadius = 65535;
      int iRadiusX = 0;
      int iRadiusY = 0;
      // -1 is never applied, because TabIndex is set only when its node exists.
      int iTabIndex = -1;
      bool fScrollButtons = false;

      oRoot = pi_oDoc.DocumentElement;
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "FillColor"), ref sFillColor);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "BarColor"), ref sSelectBarColor);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Transparency"), ref iTransparency);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Font/Name"), ref sFontName);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Font/Color"), ref sFontColor);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Font/Size"), ref sFontSize);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Font/Style"), ref sFontStyle);
      // The font size is read as a string and converted by ConvertFontSize, unlike the main
      // window, which reads a float directly.
      fFontSize = ConvertFontSize(sFontSize);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "OnClickSound"), ref sClickSound);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "OnFocusSound"), ref sFocusSound);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Position[@id='Top']"), ref iTop);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Position[@id='Left']"), ref iLeft);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Size[@id='Height']"), ref iHeight);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Size[@id='Width']"), ref iWidth);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "ZOrder"), ref sZ);
      // The image file names are attributes of the CustomDrawn node, so they are read only when
      // that node exists.
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "CustomDrawn"), ref fCustomPaint);
      if (oNode != null) {
        oXml.ApplySetting(oNode.Attributes.GetNamedItem("backgroundImage"), ref sBackgroundImage);
        oXml.ApplySetting(oNode.Attributes.GetNamedItem("selectbarImage"), ref sSelectbarImage);
      }
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "Radius"), ref iRadius);
      if (oNode != null) {
        try {
          // adjustX and adjustY become the text offsets applied together with the radius further
          // down.
          oXml.ApplySetting(oNode.Attributes.GetNamedItem("adjustX"), ref iRadiusX);
          oXml.ApplySetting(oNode.Attributes.GetNamedItem("adjustY"), ref iRadiusY);
        }
        catch (System.Exception ex) {
          WriteLog("Settings Error: " + ex.ToString());
        }
      }

      // The images are loaded only for a custom-drawn list. Both share one try, so a missing
      // background image also stops the select-bar image from loading.
      if (fCustomPaint) {
        try {
          if (sBackgroundImage != null) {
            // The prefix is added to the local variable itself, so the log message at the catch
            // shows the full path that failed.
            if (m_fBuildAbsolutePath) sBackgroundImage = Application.StartupPath + @"\" + sBackgroundImage;
            pi_oPanel.BackgndImage = new System.Drawing.Bitmap(sBackgroundImage);
          }
          if (sSelectbarImage != null) {
            if (m_fBuildAbsolutePath) sSelectbarImage = Application.StartupPath + @"\" + sSelectbarImage;
            pi_oPanel.SelectbarImage = new System.Drawing.Bitmap(sSelectbarImage);
          }
        }
        catch (System.Exception ex) {
          WriteLog("Image not found: " + sBackgroundImage + ", " + sSelectbarImage + System.Environment.NewLine + ex.ToString());
        }
      }

      pi_oPanel.CustomDrawn = fCustomPaint;
      if (iTop != 65535 && iLeft != 65535)
        pi_oPanel.Location = new System.Drawing.Point(iLeft, iTop);
      if (iWidth != 65535 && iHeight != 65535)
        pi_oPanel.Size = new System.Drawing.Size(iWidth, iHeight);

      try {
        pi_oPanel.Font = new Font(sFontName, fFontSize, GetFontStyle(sFontStyle));
        pi_oPanel.ForeColor = Color.FromName(sFontColor);
        pi_oPanel.FillColor = Color.FromName(sFillColor);
        pi_oPanel.SelectBarColor = Color.FromName(sSelectBarColor);
        // Transparency must fit a byte (0 to 255). A larger or negative value throws here, and the
        // exception skips the select-bar transparency and both sound assignments.
        pi_oPanel.Transparency = System.Convert.ToByte(iTransparency);
        pi_oPanel.SelectBarTransparency = System.Convert.ToByte(iTransparency);

        if (sClickSound != null) {
          if (m_fBuildAbsolutePath) sClickSound = Application.StartupPath + @"\" + sClickSound;
          // The click sound always sets the sound device. The focus sound below sets it only if no
          // device is set yet, so one device serves both sounds.
          pi_oPanel.SoundDevice = m_oAppDevice;
          pi_oPanel.AssignSoundFile(sClickSound, zControls.SoundType.PreventReentry);
        }

        if (sFocusSound != null) {
          if (pi_oPanel.SoundDevice == null) pi_oPanel.SoundDevice = m_oAppDevice;
          if (m_fBuildAbsolutePath) sFocusSound = Application.StartupPath + @"\" + sFocusSound;
          pi_oPanel.AssignSoundFile(sFocusSound, zControls.SoundType.PreventNone);
        }
      }
      catch (System.Exception ex) {
        WriteLog("SetPBProperties: " + ex.ToString());
      }
      // A ZOrder of 1 brings the list to the front and 0 sends it to the back. Any other number
      // leaves the stacking order unchanged.
      if (sZ != null && sZ != "") {
        if (System.Convert.ToInt32(sZ) == 1) {
          pi_oPanel.BringToFront();
        }
        if (System.Convert.ToInt32(sZ) == 0) {
          pi_oPanel.SendToBack();
        }
      }
      // The radius and both text offsets are applied only when a Radius node gave a value. The
      // offsets stay 0 unless its attributes set them.
      if (iRadius != 65535) {
        pi_oPanel.Radius = iRadius;
        pi_oPanel.TextOffsetX = iRadiusX;
        pi_oPanel.TextOffsetY = iRadiusY;
      }
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "CaptionAlign"), ref sAlign);
      // SetPBAlignment is called even without a CaptionAlign node, in which case sAlign is passed
      // as null.
      SetPBAlignment(sAlign, ref pi_oPanel, true);
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "TabIndex"), ref iTabIndex);
      if (oNode != null) {
        pi_oPanel.TabIndex = iTabIndex;
      }
      // ScrollButtons is changed only when the node exists, so a skin without it keeps the
      // control's current setting.
      oNode = oXml.ApplySetting(oRoot.SelectSingleNode(xPath + "ScrollButtons"), ref fScrollButtons);
      if (oNode != null) {
        pi_oPanel.ScrollButtons = fScrollButtons;
      }
    }
    #endregion
  }
}
