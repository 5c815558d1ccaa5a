/*
 * Sets up the main window of a phone-control program: its constants, the state fields the form
 * keeps, the process entry point, disposal and window-message handling. Main either prints an
 * encrypted PIN for the command-line "-crypt" mode, or hands the window of an already running
 * instance to the foreground and quits. Otherwise it installs a global UI-thread exception
 * handler, builds the form and runs it only when the constructor obtained a license. Once running,
 * WndProc reacts to the low-memory notice and a show/hide toggle message. It also drains queued
 * Meedio client messages into the Meedio play-state flags.
 */
using System;
using System.Net.Sockets;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Xml;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Resources;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Meedio;
using MeedioClient;

namespace PhoneCtl.NET
{
	[LicenseProvider(typeof(Xheo.Licensing.ExtendedLicenseProvider))]
	[SuppressUnmanagedCodeSecurity]
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Standard Win32 message numbers: 6 is WM_ACTIVATE, 28 (0x1C) is WM_ACTIVATEAPP and 65
		/// (0x41) is WM_COMPACTING, the low-memory notice that WndProc turns into a forced garbage
		/// collection.
		/// </summary>
		private const int		WM_ACTIVATE						= 6;
		private const int		WM_ACTIVATEAPP					= 28;
		private const int		WM_COMPACTING					= 65;
		/// <summary>
		/// Win32 app-command codes already shifted into the high word of a WM_APPCOMMAND lParam, so
		/// they can be compared with the lParam as is; for example 524288 = 8 * 65536 for mute and
		/// 917504 = 14 * 65536 for play/pause, with the codes 8 to 14 running in order.
		/// </summary>
		private const long		APPCOMMAND_VOLUME_MUTE			= 524288L;
		private const long		APPCOMMAND_VOLUME_DOWN			= 589824L;
		private const long		APPCOMMAND_VOLUME_UP			= 655360L;
		private const long		APPCOMMAND_MEDIA_NEXTTRACK		= 720896L;
		private const long		APPCOMMAND_MEDIA_PREVIOUSTRACK	= 786432L;
		private const long		APPCOMMAND_MEDIA_STOP			= 851968L;
		private const long		APPCOMMAND_MEDIA_PLAY_PAUSE		= 917504L;
		/// <summary>
		/// Play-state values; 0, 1 and 3 are named here and no constant has the value 2.
		/// </summary>
		private const int		ISSTOPPED						= 0;
		private const int		ISPLAYING						= 1;
		private const int		ISPAUSED						= 3;
		private const int		IPC_ISPLAYING					= 104;
		private const int		IPC_SETVOLUME					= 122;
		private const int		APPCOMMAND_WINAMP_PLAY			= 40045;
		private const int		APPCOMMAND_WINAMP_PLAY_PAUSE	= 40046;
		private const int		APPCOMMAND_WINAMP_STOP			= 40047;
		/// <summary>
		/// Private window messages: 1025 and 1026 are WM_USER (1024) plus 1 and plus 2, and 1912 is
		/// also above WM_USER, so none of them clashes with a system message number; WndProc acts
		/// on WM_SHOWHIDE and WM_MEEDIO.
		/// </summary>
		private const int		WM_USER_PLAYSTATE_STATUS		= 3072;
		private const int		WM_USER_PLAYSTATE_PAUSE			= 3073;
		private const int		WM_USER_PLAYSTATE_RESUME		= 3074;
		private const int		WM_USER_TMRHIDESTAT				= 1025;
		private const int		WM_SHOWHIDE						= 1026;
		private const int		WM_MEEDIO						= 1912;
		private const int		m_cMAXTIMEOUT					= 25;
		private const int		m_cMAXPBCOUNT					= 8;
		private const string	m_cSONYERICSSON					= "SONYERICSSON";
		private const string	m_cNOKIA						= "NOKIA";
		private const string	m_cMOTOROLA						= "MOTOROLA";
		private const string	m_cNOKIASPEC					= "NOKIA_SPEC";
		private const string	m_cSIEMENS						= "SIEMENS";
		private const string	m_cSIEMENSSPEC					= "SIEMENS_SPEC";
		private const string	m_cWMP							= "WMPLAYER";
		private const string	m_cWINAMP						= "WINAMP";
		private const string	m_cFRODOPLAYER					= "FRODOPLAYER";
		private const string	m_cMEEDIO						= "MEEDIO";
		private const string	m_cNOIMAGE						= "NO_IMAGE";
		private const string	m_cNOCAPTION					= "NO_CAPTION";
		private const string	m_cREADY						= "READY";
		private const string	m_cSIM_PIN						= "SIM PIN";
		private const string	m_cSIM_PUK						= "SIM PUK";
		private const string	m_cCRYKEY						= "@1715";
		private const string	m_cUCS2							= "UCS2";
		/// <summary>
		/// Composite format strings for remote replies; formatting the header with the ok element
		/// gives "&lt;PhoneControl.NET&gt;&lt;Ok /&gt;&lt;/PhoneControl.NET&gt;", and nesting the
		/// error element inside it wraps a reason in the same root element.
		/// </summary>
		private const string	m_cREMOTEHEADER					= "<PhoneControl.NET>{0}</PhoneControl.NET>";
		private const string	m_cREMOTEERROR					= "<Error reason=\"{0}\" />";
		private const string	m_cREMOTEOK						= "<Ok />";
		/// <summary>
		/// Reason texts begin with a two-digit code; m_cPARAMETERERROR needs a string.Format
		/// argument for its {0}, so formatting it with "X" gives "30 - Parameter error in user
		/// function X!".
		/// </summary>
		private const string	m_cINVALIDRECIPIENT				= "01 - Invalid recipient (name or number not found)!";
		private const string	m_cNOBLUETOOTH					= "20 - No Bluetooth configured!";
		private const string	m_cPARAMETERERROR				= "30 - Parameter error in user function {0}!";

		private string		m_sAppName;
		private string		m_sCfgName;
		private string		m_sLogName;
		private string		m_sSettings;
		private string		m_sRecvBuffer;
		private string		m_sCurCallerName;
		private string		m_sCurCallerNumber;
		private string		m_sCaptMobile;
		private string		m_sCaptWork;
		private string		m_sCaptHome;
		private string		m_sCaptFax;
		private string		m_sCaptOther;
		private string		m_sCKPD;
		private string		m_sCSQ;
		private string		m_sCBC;
		private string		m_sCLCC;
		private string		m_sCLIP;
		private string		m_sCPBR;
		private string		m_sCPBS;
		private string		m_sCPMS;
		private string		m_sCMGF;
		private string		m_sCMGR;
		private string		m_sCMGS;
		private string		m_sCHUP;
		private string		m_sCSCS;
		private string		m_sCNMI;
		private string		m_sCRC;
		private string		m_sCMTI;
		private string		m_sRING;
		private string		m_sCRING;
		private string		m_sGMI;
		private string		m_sCPAS;
		private string		m_sCPIN;
		private string		m_sCREG;
		private string		m_sCMGD;
		private string		m_sCMGW;
		private string		m_sCGSN;
		private string		m_sCMGL;
		private string		m_sCOPS;
		private string		m_sCKEV;
		private string		m_sCIEV;
		private string		m_sCLCK;
		private string		m_sCD;
		private string		m_sCE;
		private string		m_sCZ;
		private string		m_sCA;
		private string		m_sCLCKFac;
		private string		m_sLoadingMsg;
		private string		m_sCallFrom;
		private string		m_sSMSFrom;
		private string		m_sSMSText;
		private string		m_sDialingText;
		private string		m_sDialerText;
		private string		m_sSMSOK;
		private string		m_sSMSError;
		private string		m_sUnknown;
		private string		m_sOKText;
		private string		m_sCancelText;
		private string		m_sWindowSize;
		private string		m_sBGImage;
		private string		m_sCurName;
		private string		m_sMainFontColor;
		private string		m_sWindowToSwitch;
		private string		m_sPhoneVendor;
		private string		m_sRealVendor;
		private string		m_sEOL;
		private string		m_sCR;
		private string		m_sLF;
		private string		m_sSignalQuality;
		private string		m_sCurrentCallNumber;
		private string		m_sPlayerProcName;
		private string		m_sPlayerCaptName;
		private string		m_sMediaPlayerName;
		private string		m_sCfgVendor;
		private string		m_sCfgPort;
		private string		m_sCfgDesign;
		private string		m_sCfgCaption;
		private string		m_sCfgLanguage;
		private string		m_sStartupMode;
		private string		m_sOSKProcName;
		private string		m_sOSKExecutable;
		private string		m_sCNMIMode;
		private string		m_sCharSet;
		private string		m_sAddInitString;
		private string		m_sAddDeinitString;
		private string		m_sClipMode;
		private string		m_sCRCMode;
		private string		m_sDesignFileDay;
		private string		m_sDesignFileNight;
		private string		m_sCurDesignFile;
		private string		m_sLanguage;
		private string		m_sSMSTextColor;
		private string		m_sSMSTextBackColor;
		private string		m_sPIN;
		private string		m_sIMEI1;
		private string		m_sIMEI2;
		private string		m_sRereadPhonebook;
		private string		m_sRemoteMode;
		private string		m_sSMSStore;
		private string		m_sSMSBackImg;
		private string		m_sKeysLockedImg;
		private string		m_sMeedioHost;
		private string		m_sMeedioPwd;
		private string		m_sMeedioSystem;
		private string		m_sKeyMapFile;
		private string[]	m_sKeyMapFiles;
		private string		m_sKeyMapSymbol;
		private string		m_sCurKeyMap;
		private string		m_sCurKeyMapDesc;
		private string		m_sKeysLocked;
		private string		m_sKeysUnlocked;
		private string		m_sCommRoot;
		private string		m_sSunDataFile;
		private string		m_sLastKeystroke;
		private string		m_sOperator;
		private string		m_sOKString;
		private string		m_sPromptString;
		private string		m_sErrorString1;
		private string		m_sErrorString2;
		private string		m_sBusyString1;
		private string		m_sBusyString2;
		private string		m_sBusyString3;
		private string		m_sMagicWord;
		private string		m_sMagicWordExe;
		private string		m_sBTDevice;
		private string		m_sHandshake;
		private string		m_sPreInit;
		private string		m_sModeOn;
		private string		m_sModeOff;
		private string		m_sModePostOn;
		private string		m_sSMSTemplateFile;
		private string		m_sSMSCategory;
		private string		m_sAfterDial;

		private bool		m_fGotData;
		private bool		m_fIsRinging;
		private bool		m_fPhoneAbsent;
		private bool		m_fCallerAnnounced;
		private bool		m_fLogEnabled;
		private bool		m_fMusicStopped;
		private bool		m_fShowNumber;
		private bool		m_fMuteMic;
		private bool		m_fVolumeControlled;
		private bool		m_fUseOSK;
		private bool		m_fUseClip;
		private bool		m_fUseCLCC;
		private bool		m_fUseCRC;
		private bool		m_fUseCNMI;
		private bool		m_fResizePB;
		private bool		m_fQuoteKeypad;
		private bool		m_fTerminateKeypad;
		private bool		m_fCheckPhone;
		private bool		m_fSendInProcess;
		private bool		m_fRestoreVolume;
		private bool		m_fRestoreVolumeSMS;
		private bool		m_fBuildAbsolutePath;
		private bool		m_fUseCPAS;
		private bool		m_fQuoteDial;
		private bool		m_fTerminateDial;
		private bool		m_fIgnoreMS;
		private bool		m_fInit;
		private bool		m_fUsePIN;
		private bool		m_fQuotePIN;
		private bool		m_fSMSTextMode;
		private bool		m_fUseCBC;
		private bool		m_fUseCSQ;
		private bool		m_fTODA;
		private bool		m_fSMSStoreSent;
		private bool		m_fTaskbar;
		private bool		m_fMultiplePB;
		private bool		m_fHandlingIncomingCall;
		private bool		m_fQuickInfo;
		private bool		m_fUseReset;
		private bool		m_fHideOnRemote;
		private bool		m_fIsInCall;
		private bool		m_fInitDone;
		private bool		m_fPopupOnHide;
		/// <summary>
		/// Set to true by WndProc for every message drained from the Meedio client queue, whatever
		/// its subject; nothing in this code resets it.
		/// </summary>
		private bool		m_fGotMeedioMsg;
		/// <summary>
		/// Set to true as soon as any WM_MEEDIO arrives while a client object exists, even if the
		/// queue turns out to be empty.
		/// </summary>
		private bool		m_fMeedioConnected;
		/// <summary>
		/// The DVD flags follow the "video" play-state subject and the two flags below follow the
		/// "music" subject; each pair is derived from one state string, so at most one flag of a
		/// pair is true at a time.
		/// </summary>
		private bool		m_fMeedioDVDIsPlaying;
		private bool		m_fMeedioDVDIsPaused;
		private bool		m_fMeedioIsPlaying;
		private bool		m_fMeedioIsPaused;
		private bool		m_fRemoteKeysLocked;
		private bool		m_fDontHandleKeys;
		private bool		m_fLockPhone;
		private bool		m_fAutoDayTime;
		private bool		m_fAutoNightTime;
		private bool		m_fAllowTransparency;
		private bool		m_fSendLogEnabled;
		private bool		m_fIsSymbianOS;
		private bool		m_fUseTooltip;
		private bool		m_fReadAllSMS;
		private bool		m_fCheckTimerStopped;
		private bool		m_fTimedOut;
		private bool		m_fUseCyclicCheck;
		private bool		m_fCTS;
		private bool		m_fUseCTS;
		private bool		m_fUseCD;
		private bool		m_fQuitOnRemote;
		private bool		m_fNoDesign;
		private bool		m_fUseBT;
		private bool		m_fControlHeadset;
		private bool		m_fHSPOnStartup;
		private bool		m_fDontFilterHash;
		private bool		m_fMuteLine;
		private bool		m_fMuteDigital;
		private bool		m_fMutePhone;
		private bool		m_fMuteAux;
		private bool		m_fMuteCD;
		private bool		m_fAnimateOnClick;
		private bool		m_fUseMode;
		private bool		m_fEvSendReceived;

		private short		m_iPort;
		private short		m_iSymbianPort;
		private int			m_iEscalationLevel;
		private int			m_iTopBorder;
		private int			m_iLeftBorder;
		private int			m_iRightBorder;
		private int			m_iBottomBorder;
		private int			m_iSignalStrength;
		private int			m_iSignalBars;
		private int			m_iPlayerState;
		private int			m_lOrgNamesHeight;
		private int			m_iTitleLeft;
		private int			m_iTitleTop;
		private int			m_iAudioLevel;
		private int			m_iControlVolume;
		private int			m_iControlVolumeSMS;
		private int			m_iBatteryLevel;
		private int			m_iOrgBatTransparency;
		private int			m_iTopPos;
		private int			m_iLeftPos;
		private int			m_iWidth;
		private int			m_iHeight;
		private int			m_iCallState;
		private int			m_iOrgQSTransparency;
		private int			m_iAutoHideTimeout;
		private int			m_iDefaultTimeout;
		private int			m_iSMSCallerNumberPos;
		private int			m_iSMSCallerNamePos;
		private int			m_iSMSDatePos;
		private int			m_iSMSTimePos;
		private int			m_iLastSMSIndex;
		private int			m_iSMSStoreMode;
		private int			m_iCurPBIndex;
		private int			m_iMeedioPort;
		private int			m_iHidePanelTimeout;
		private int			m_iMouseMoveTimeout;
		private int			m_iMouseStep;
		private int			m_iMouseStepWidth;
		private int			m_iChargerConn;
		private int			m_iKeystrokeCnt;
		private int			m_iKeystrokeTimeout;
		private int			m_iCurKeyMapFile;
		private int			m_iReconnectTimeout;
		private int			m_iSignalFlashTimeout;
		private int			m_iHideMsgBoxTimeout;
		private long		m_lAsteriskPressed;
		private int			m_iOperatorReread;
		private int			m_iCheckPhoneTimeout;
		private int			m_iSMSCategory;
		private int			m_iLastParent;

		private zControls.zListboxItem								m_oCurEntry;
		private System.Xml.XmlDataDocument							m_oXMLDoc;
		private System.Xml.XmlDataDocument							m_oXMLCfg;
		private System.Xml.XmlDataDocument							m_oXMLKeyCfg;
		private System.Drawing.Font									m_oMainFont;
		private System.Drawing.Color								m_oOrgSMSLengthColor;
		private Microsoft.DirectX.DirectSound.Device				m_oAppDevice;
		private object												m_oVoice;
		private System.Drawing.Image[]								m_oImgBattery;
		private System.Drawing.Image								m_oImgKeysLocked;
		private System.Xml.XmlNodeList								m_oLanguageList;
		private System.Xml.XmlNodeList								m_oVendorList;
		private Microsoft.DirectX.DirectSound.SecondaryBuffer		m_oSndBufferCall;
		private Microsoft.DirectX.DirectSound.SecondaryBuffer		m_oSndBufferSMS;
		private Microsoft.DirectX.DirectSound.SecondaryBuffer		m_oSndBufferKey;
		private PhoneCtlPB[]										m_oPhoneBooks;
		private frmQuickInfo										m_oQuickInfo;
		private TCPSvr												m_oRemote;
		private System.Collections.ArrayList						m_oAllSMS;
		private System.Threading.Thread								m_oRestoreVolThread;
		private frmPopup											m_oPopup;
		private frmTooltip											m_oTooltip;
		/// <summary>
		/// WndProc ignores WM_MEEDIO while this client is null, so notifications that arrive before
		/// it is created are dropped.
		/// </summary>
		private MeedioClient.MeedioPluginClientClass				m_oMeedio;
		/// <summary>
		/// Reused as the loop variable of the drain loop in WndProc, so it always holds null after
		/// a WM_MEEDIO has been handled.
		/// </summary>
		private Meedio.IMeedioMessage								m_oMeedioLastMsg;
		/// <summary>
		/// These System.Threading timers call back on thread-pool threads, not on the UI thread
		/// like the Windows Forms timers tmrScroll and tmrAutoHide below.
		/// </summary>
		private System.Threading.Timer								m_oTmrMouseMove;
		private System.Threading.Timer								m_oTmrKeystroke;
		private System.Threading.Timer								m_oTmrReconnect;
		private System.Threading.Timer								m_oTmrSignalFlash;
		private System.Threading.Timer								m_oTmrIncomingSMS;
		private System.Threading.Timer								m_oTmrCOMTimeout;
		private System.Threading.Timer								m_oTmrIncomingCall;
		private System.Threading.Timer								m_oTmrRinging;
		private System.Threading.Timer								m_oTmrHideMsgBox;
		private System.Threading.Timer								m_oTmrHideTooltip;
		private System.Threading.Timer								m_oTmrCheckPhone;
		private System.Threading.Timer								m_oTmrFlashBattery;
		private System.Threading.Timer								m_oTmrInitPhone2;
		private System.Threading.Timer								m_oTmrQuitRemote;
		private System.Threading.Timer								m_oTmrConnectMeedio;
		private System.Threading.Timer								m_oTmrSetFocus;
		private TimerKeyState										m_oKeyState;
		private KeyHelper											m_oKeyHelper;
		private System.DateTime										m_dtDayTime;
		private System.DateTime										m_dtNightTime;
		private System.DateTime										m_dtStartTime;
		private string[,]											m_oSunrise;
		private string[,]											m_oSunset;
		private object												m_oSymbianContacts;
		/// <summary>
		/// Main starts the message loop only when this is non-null after construction; Dispose
		/// releases it and sets it back to null.
		/// </summary>
		private System.ComponentModel.License						m_oLicense;
		private frmSplash											m_oSplash;
		private System.Drawing.Point								m_oLastMousePos;
		private zBTHelper.BTHelper									m_oBTH;
		private zBTHelper.BTDevice									m_oBTDevice;
		private System.Resources.ResourceManager					m_oResMgr;

		/// <summary>
		/// Designer-style container; Dispose releases it together with whatever components were
		/// added to it.
		/// </summary>
		private System.ComponentModel.IContainer					components;
		private System.Windows.Forms.Timer							tmrScroll;
		private System.Windows.Forms.Timer							tmrAutoHide;
		private System.Windows.Forms.TextBox						txtSMS;
		private System.Windows.Forms.NotifyIcon						nfyMain;
		private AxMSCommLib.AxMSComm								comMain;
		private AxMSCommLib.AxMSComm								comSlave;
		private System.Windows.Forms.ToolTip						ttpMain;
		private System.Windows.Forms.HelpProvider					hlpMain;
		private zControls.zButton									btnDialMobile;
		private zControls.zButton									btnDialWork;
		private zControls.zButton									btnDialHome;
		private zControls.zButton									btnDialOther;
		private zControls.zButton									btnCancel;
		private zControls.zButton									btnAccept;
		private zControls.zButton									btnHangUp;
		private zControls.zButton									btnHide;
		private zControls.zButton									btnDial1;
		private zControls.zButton									btnDial2;
		private zControls.zButton									btnDial3;
		private zControls.zButton									btnDial4;
		private zControls.zButton									btnDial5;
		private zControls.zButton									btnDial6;
		private zControls.zButton									btnDial7;
		private zControls.zButton									btnDial8;
		private zControls.zButton									btnDial9;
		private zControls.zButton									btnDial0;
		private zControls.zButton									btnDialPlus;
		private zControls.zButton									btnDialClr;
		private zControls.zButton									btnDialStar;
		private zControls.zButton									btnDialHash;
		private zControls.zButton									btnCloseSMS;
		private zControls.zButton									btnOK;
		private zControls.zButton									btnCloseDial;
		private zControls.zButton									btnSMS;
		private zControls.zButton									btnNoPhone;
		private zControls.zButton									btnSwitchApp;
		private zControls.zButton									btnDialer;
		private zControls.zButton									btnDialFax;
		private zControls.zButton									btnPBSelect;
		private zControls.zButton									btnPB1;
		private zControls.zButton									btnPB2;
		private zControls.zButton									btnPB3;
		private zControls.zButton									btnPB4;
		private zControls.zButton									btnPB5;
		private zControls.zButton									btnPBRefresh;
		private zControls.zButton									btnReplySMS;
		private zControls.zButton									btnPrevSMS;
		private zControls.zButton									btnNextSMS;
		private zControls.zButton									btnDeleteSMS;
		private zControls.zButton									btnRefreshSMS;
		private zControls.zButton									btnBrowseSMS;
		private zControls.zButton									btnReadSMS;
		private zControls.zButton									btnUsr1;
		private zControls.zButton									btnUsr2;
		private zControls.zButton									btnUsr3;
		private zControls.zButton									btnUsr4;
		private zControls.zButton									btnUsr5;
		private zControls.zListbox									lstNames;
		private zControls.zPanel									pnlInfo;
		private zControls.zPanel									pnlCallInfo;
		private zControls.zPanel									pnlSQ2;
		private zControls.zPanel									pnlSQ3;
		private zControls.zPanel									pnlSQ4;
		private zControls.zPanel									pnlSQ5;
		private zControls.zPanel									pnlSQ6;
		private zControls.zPanel									pnlSQ1;
		private zControls.zPanel									pnlSMSLength;
		private zControls.zPanel									pnlReadSMS;
		private zControls.zPanel									pnlDial;
		private zControls.zPanel									pnlBatteryLevel;
		private zControls.zPanel									pnlWait;
		private zControls.zPanel									pnlOperator;
		private zControls.zPanel									pnlCallDateTime;
		private zControls.zPanel									pnlComposeSMS;
		private zControls.zPanel									pnlKeymap;
		private zControls.zPanel									pnlHeadset;
		private System.Windows.Forms.Panel							pnlQS;
		private zControls.zPanel									lblNumber;
		private System.Windows.Forms.ContextMenu					mnuPopTray;
		private System.Windows.Forms.MenuItem						menuItem3;
		private System.Windows.Forms.MenuItem						mnuExtConfig;
		private System.Windows.Forms.MenuItem						mnuQuit;
		private System.Windows.Forms.MenuItem						mnuConfig;
		private System.Windows.Forms.MenuItem						mnuForceDisc;
		private zControls.zListbox									lstPredefSMS;
		private zControls.zButton									btnSwitchMode;
		private System.Windows.Forms.MenuItem						menuItem2;

		/* Clean up any resources being used. */
		protected override void Dispose( bool disposing )
		{
			// Managed objects are released only on an explicit Dispose (disposing true); on the
			// finalizer path only the base class cleanup runs.
			if( disposing )
			{
				// The Bluetooth helper is released first, before the component container and the
				// license.
				if (m_oBTH != null)
				{
					m_oBTH.Dispose();
				}

				if(components != null)
				{
					components.Dispose();
				}

				if(m_oLicense != null)
				{
					m_oLicense.Dispose();
					// Clearing the field makes a repeated Dispose call skip the license instead of
					// disposing it a second time.
					m_oLicense = null;
				}
			}
			// Base cleanup runs last, after this form's own objects have been released.
			base.Dispose(disposing);
		}

		[STAThread]
		static void Main(string[] argv) 
		{			
			// Stays IntPtr.Zero unless another instance with a main window handle is found below.
			IntPtr  hProgram = IntPtr.Zero;
			bool    fFound = false;
			
			// The argument check ignores case, and this mode returns before the single-instance
			// check, so a PIN can be encrypted while another instance is running.
			if(argv.Length > 0 && argv[0].ToLower()=="-crypt")
			{
				// Without a second argument only a hint is shown; otherwise the result of
				// EncryptString is shown for the user to copy into the configuration file.
				if(argv.Length < 2 || argv[1] == null)
					MessageBox.Show(null, "Please enter a PIN to encrypt.", "PhoneControl.NET");
				else
					MessageBox.Show(null, "Your encrypted PIN is:\n\n" + EncryptString(argv[1]) + "\n\nWrite this down and insert it\ninto your configuration file.", "PhoneControl.NET");
				
				return;
			}

			// Looks for processes with this executable's process name and skips this process by
			// comparing Ids; the first other match wins, and its handle is taken even if it is
			// zero.
			foreach(System.Diagnostics.Process oTst in System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName))
			{
				if(oTst.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
				{
					hProgram		= oTst.MainWindowHandle;
					fFound			= true;
					break;
				}
			}
			
			if(fFound)
			{
				// With a zero handle nothing is raised, but this instance still quits below, so
				// only one instance keeps running.
				if(hProgram!=IntPtr.Zero)
				{
					// Win32 show command 10 is SW_SHOWDEFAULT; SetForegroundWindow then activates
					// the other instance's window.
					zControls.User32.ShowWindow			(hProgram, (IntPtr)10);
					zControls.User32.SetForegroundWindow(hProgram);
					// Win32 flags 1 and 2 are SWP_NOSIZE and SWP_NOMOVE and the zero insert-after
					// handle is HWND_TOP, so the window is raised to the top of the Z-order without
					// changing its size or position.
					zControls.User32.SetWindowPos		(hProgram, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, (IntPtr)3);
				}
				
				// No form has been created on this path, so Main simply returns after this call
				// and the process ends.
				Application.Exit();
			}
			else
			{
				// Registered before the form is built, so an exception left unhandled on the UI
				// thread while the message loop runs goes to Application_ThreadException instead
				// of the default dialog.
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);			

				// The command-line arguments are passed on to the form's constructor, which is
				// also where m_oLicense gets its value.
				frmMain				oTst = new frmMain(argv);

				// check if licensed
				if(oTst.m_oLicense != null) {			
					// If no license object was obtained, Application.Run is never called and the
					// process ends without showing the form.
					Application.Run(oTst);
				}
			}
		}
		
		// global exception handling for multi-threaded apps
		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// Exception.ToString includes the type, message and stack trace; after the box is
			// closed the whole application is shut down instead of continuing.
			MessageBox.Show(null, "A unhandled exception has occured:\n" + e.Exception.ToString(), "PhoneControl.NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Application.Exit();
		}

		/* Force GC on special system events. */
		protected void OnCompacting(EventArgs e)
		{
			// Forces a full collection so the process releases managed memory when Windows reports
			// that system memory is low.
			GC.Collect();
		}

		// Windows Message trapping...
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Only WM_COMPACTING, WM_SHOWHIDE and WM_MEEDIO get special handling; every message,
			// handled or not, still reaches base.WndProc at the end.
			switch(m.Msg)
			{
				case WM_COMPACTING:
					OnCompacting(System.EventArgs.Empty);
					break;

				case WM_SHOWHIDE:
					// The message acts as a toggle: a hidden form is brought to the front, a
					// visible one is hidden, so the same message number serves both directions.
					if(IsHidden())
					{
						SendToFront();
					}
					else HideForm();
					break;

				case WM_MEEDIO:
					if(m_oMeedio!=null)
					{
						m_fMeedioConnected=true;
						string		sPS=null;
						// Drains the whole queue in one go, so a single WM_MEEDIO can process
						// several pending messages; the loop ends when GetNextMessage returns
						// null.
						while((m_oMeedioLastMsg=m_oMeedio.GetNextMessage())!=null)
						{
							switch(m_oMeedioLastMsg.Subject)
							{
								case "video.event.play-state-changed":
									// The empty default means a message without a "play-state"
									// value clears both flags, just as any value other than "play"
									// or "pause" (a stop, for example) does.
									sPS=m_oMeedioLastMsg.Get("play-state", "").ToString();
									// Example: "pause" gives playing false and paused true, while
									// "play" gives playing true and paused false.
									if(sPS.Equals("play")) m_fMeedioDVDIsPlaying=true;
									else m_fMeedioDVDIsPlaying=false;
									if(sPS.Equals("pause")) m_fMeedioDVDIsPaused=true;
									else m_fMeedioDVDIsPaused=false;
									break;
								case "music.event.play-state-changed":
									sPS=m_oMeedioLastMsg.Get("play-state", "").ToString();
									if(sPS.Equals("play")) m_fMeedioIsPlaying=true;
									else m_fMeedioIsPlaying=false;
									if(sPS.Equals("pause")) m_fMeedioIsPaused=true;
									else m_fMeedioIsPaused=false;
									break;
							}
							// Messages with other subjects fall through the switch without
							// changing the play flags but still set this flag.
							m_fGotMeedioMsg = true;
						}
					}
					break;
			}
			// Called after the switch so the default form processing also sees the messages
			// handled above.
			base.WndProc(ref m);
		}		
	}
}
