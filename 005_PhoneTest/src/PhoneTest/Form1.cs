/*
 * Lists the machine's serial ports in a grid, marks Bluetooth, infrared, modem and out-of-range
 * ports, and sends AT commands to a chosen port to show the reply. The constructor detects helper
 * processes and asks the user about the phone type before it calls InitCOMS, because the resulting
 * flags decide which port gets a hint. Refresh calls InitCOMS again. When a Bluetooth stack
 * process is found, a BTHelper is created, and its callbacks only set three ManualResetEvents;
 * InquireBT and the wizard handler reset each event, start an asynchronous call and wait on it
 * with a timeout. The wizard lets the user pick a device, prefers the SPP service, connects, reads
 * the assigned port number, selects that port in the list and disconnects.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using JH.CommBase;
using zBTHelper;
using System.Resources;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;
namespace PhoneTest
{
	/// <summary>
	/// The PhoneTest application is used to test serial port's compatibility.
	/// By navigating among the available serial ports and clicking the Test button,
	/// you can determine which serial port can work properly. And the output field 
	/// lists the response from mobile phone's AT command entry. 
	/// The Bluetooth Wizard allows you to discover nearby Bluetooth devices and
	/// select which device to connect to. The connection is made via Serial Port 
	/// Profile or Dial-up Networking.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.StatusBarPanel pnlOne;
		private System.Windows.Forms.StatusBarPanel pnlStatus;
		private System.Windows.Forms.StatusBarPanel pnlThree;
		private System.Windows.Forms.StatusBarPanel pnlVendor;
		private System.Windows.Forms.StatusBar stbMain;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.TextBox txtOutput;
		private System.Windows.Forms.ImageList imlGrid;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnDevMgr;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.StatusBarPanel pnlSymbian;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Button btnBTWiz;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button btnSelInput;
		private System.Windows.Forms.ListView lvwPorts;
		private System.Windows.Forms.ColumnHeader col1;
		private System.Windows.Forms.ColumnHeader col2;
		private System.Windows.Forms.ColumnHeader col3;
	
		/// <summary>
		/// Title used for every message box.
		/// </summary>
		private string				m_sAppName		=	"PhoneControl.NET PhoneTest";
		/// <summary>
		/// Ports numbered above this get image 0 and the unsupported hint in InitCOMS;
		/// btnTest_Click only warns about them and still tests them.
		/// </summary>
		private int					m_iMaxCOM		=	16;
		/// <summary>
		/// Set when an mRouter process is found; it leads to a yes/no prompt and to the mRouter
		/// hint on the first Bluetooth port.
		/// </summary>
		private bool				m_fmRouter		=	false;
		/// <summary>
		/// Set when the user answers yes to either phone prompt in the constructor; it picks which
		/// Bluetooth port gets the phone hint and makes the wizard prefer DUN.
		/// </summary>
		private bool				m_fSymbianOS	=	false;
		/// <summary>
		/// Stays true only if a stack process was found and the BTHelper setup did not throw.
		/// </summary>
		private bool				m_fBTStackSvr	=	false;
		private bool				m_fActiveSync	=	false;
		/// <summary>
		/// Start value that the lowest Bluetooth port number replaces; 99 left in place means no
		/// Bluetooth port was seen.
		/// </summary>
		private int					m_iFirstBtPort	=	99;
		/// <summary>
		/// Stays 99 unless a later Bluetooth port is numbered exactly one above the current first.
		/// </summary>
		private int					m_iSecondBtPort	=	99;
		/// <summary>
		/// Highest Bluetooth port number; 0 means none was found.
		/// </summary>
		private int					m_iLastBtPort	=	0;
		/// <summary>
		/// Created only when a stack process is running; while it is null, InitCOMS leaves the
		/// wizard button disabled.
		/// </summary>
		private BTHelper			m_oBTH			=	null;
		private BTDevice			m_oBTDev		=	null;
		/// <summary>
		/// Each event is reset before its asynchronous BTHelper call and set by the matching
		/// callback, so every wait ends on that Set or on its timeout.
		/// </summary>
		private ManualResetEvent	m_oWaitInqry	=	new System.Threading.ManualResetEvent(false);
		private ManualResetEvent	m_oWaitDiscover	=	new System.Threading.ManualResetEvent(false);
		private ManualResetEvent	m_oWaitConnect	=	new System.Threading.ManualResetEvent(false);
		/// <summary>
		/// After the first inquiry attempt, even one that timed out, the wizard skips inquiry on
		/// later clicks.
		/// </summary>
		private bool				m_fInquired		=	false;
		private ResourceManager		m_oResMgr		=	new ResourceManager("PhoneTest.Resource", 
														Assembly.GetExecutingAssembly()); 
		private string				m_cPreferredPhoCo=  null;
		private string				m_cForSymbianOS		=  null;
		private string				m_cPreferredmRouter		=  null;
		private string				m_cUnsupportedPhoCo		=  null;
		/// <summary>
		/// Prefix joined with a port number to build and compare port item texts.
		/// </summary>
		private string 				m_cCOM = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
			// The strings must be loaded before InitCOMS, which builds hints and item texts from
			// them.
			m_cPreferredPhoCo = GetResString("strRecommendedPhoCo");
			m_cForSymbianOS		=	GetResString("strOnSymbian");
			m_cPreferredmRouter		=	GetResString("strRecommendedmRouter");
			m_cUnsupportedPhoCo		=	GetResString("strNotSupported");
			m_cCOM		=	GetResString("strCOM");
			Process[] pcsPhoneTest = null;
			// The process lookup tries the full name first and then a short alternative name.
			pcsPhoneTest = Process.GetProcessesByName("mRouterRuntime");
			m_fmRouter = (pcsPhoneTest.Length > 0);
			if (!m_fmRouter)
			{
				pcsPhoneTest = Process.GetProcessesByName("mRoute~2");
				m_fmRouter = (pcsPhoneTest.Length > 0);
			}
			pcsPhoneTest = Process.GetProcessesByName("wcescomm");
			m_fActiveSync = (pcsPhoneTest.Length > 0);

			// The Bluetooth stack is detected the same way, with a second, shorter process name.
			pcsPhoneTest = Process.GetProcessesByName("BtTray");
			m_fBTStackSvr = (pcsPhoneTest.Length > 0);
			if (!m_fBTStackSvr)
			{
				pcsPhoneTest = Process.GetProcessesByName("BtStac~1");
				m_fBTStackSvr = (pcsPhoneTest.Length > 0);
			}

			// With no stack process the helper stays null and btnBTWiz keeps its designer state,
			// which is disabled.
			if (m_fBTStackSvr)
				try
				{
					// contruct a BTHelper object 
					m_oBTH = new BTHelper();
					// A result of 0 shows a notice and hides the wizard, and no events are
					// registered.
					if (m_oBTH.DeviceUp() == 0)
					{
						MessageBox.Show(this, 
							GetResString("msgBTNotRunning"),
							m_sAppName, MessageBoxButtons.OK, 
							MessageBoxIcon.Stop);
						btnBTWiz.Visible = false;
					}
					else
					{
						// Initialize and register event delegates.
						m_oBTH.InitSPP();
						m_oBTH.InitDUN();
						m_oBTH.InitHSP();
						// The handlers only release the waits used by InquireBT and
						// btnBTWiz_Click; SPP and DUN state changes both release the same connect
						// wait.
						m_oBTH.InquiryComplete += 
							new BTHelper.InquiryCompleteHandler(m_oBTH_InquiryComplete);
						m_oBTH.Discovery += 
							new BTHelper.DiscoveryEventHandler(m_oBTH_Discovery);
						m_oBTH.SPPStateChange += 
							new BTHelper.SPPStateChangeHandler(m_oBTH_SPPStateChange);
						m_oBTH.DUNStateChange += 
							new BTHelper.SPPStateChangeHandler(m_oBTH_SPPStateChange);
						btnBTWiz.Enabled = true;
					}
				}
				catch (Exception ex)
				{
					// Any setup failure hides the wizard and clears the flag; m_oBTH keeps
					// whatever object was built before the throw, and Dispose releases it.
					btnBTWiz.Visible = false;
					m_fBTStackSvr = false;
					MessageBox.Show(this, "BTInit:\n" + ex.ToString(), m_sAppName, 
								     MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}

			if (m_fActiveSync)
			{
				MessageBox.Show(this, 
					GetResString("msgActiveSync"),
					m_sAppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information);	
			}

			// These answers set m_fSymbianOS, which InitCOMS reads, so the prompts must come
			// before the list is filled.
			if (m_fmRouter)
			{
				DialogResult rslt = MessageBox.Show(this, 
					GetResString("msgmRouter"),
					m_sAppName, 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question);
			
				if (rslt	== DialogResult.Yes)
				{
					m_fSymbianOS = true;
					// Panel 4 is written only on this path.
					stbMain.Panels[4].Text = "SymbianOS";
					RegistryKey sbkLM = Registry.LocalMachine;
					// This only tests whether the key exists and shows a notice if it does not;
					// m_fSymbianOS stays true either way.
					RegistryKey sbkMR = sbkLM.OpenSubKey("SOFTWARE\\Symbian\\SymbianConnectRunTime");
					if (sbkMR == null)
					{
						MessageBox.Show(this, 
							GetResString("msgSymbianRuntime"),
							m_sAppName, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Information);
					}
				}
			}
			else
			{
				DialogResult rslt = MessageBox.Show(this, 
					GetResString("msgMoto"),
					m_sAppName, 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question);
			
				if (rslt	== DialogResult.Yes)
				{
					m_fSymbianOS = true;
				}
			}
			
			// The list is filled last, once the flags and resource strings are ready.
			InitCOMS();
		}
		/// <summary>
		/// Rebuilds the list in three passes: the serial device map, then Bluetooth ports from the
		/// Widcomm configuration, then hint assignment, and finally a sort. Any exception aborts
		/// the rest and shows a message, leaving the items added so far.
		/// </summary>
		public void InitCOMS()
		{
			try
			{
				RegistryKey sbkLM1 = Registry.LocalMachine;
				// Each value maps a device name to a port name; the value name, with "\Device\"
				// removed, fills the Name column.
				RegistryKey sbkLM = sbkLM1.OpenSubKey("Hardware\\Devicemap\\Serialcomm");			
				string[] aKeyValuesName = sbkLM.GetValueNames();
				ListViewItem lvwPort = null;
				// The list is cleared so that repeated calls do not duplicate items.
				lvwPorts.Items.Clear();
				foreach(string valueName in aKeyValuesName)
				{
					string strPortName	=	sbkLM.GetValue(valueName).ToString() ;
					string strHint = null;
					int iPortNo = 0;
					//Some COM port names end with '#' eg. "COM2#" (Cradle)
					char[] cPortName	=	strPortName.ToCharArray();
					// For example, "COM2#" becomes "COM2", while a name that already ends in a
					// digit is kept whole.
					if  (cPortName[cPortName.Length - 1] < '0'	|| 
						 cPortName[cPortName.Length - 1] > '9')
					{
						strPortName	=	strPortName.Substring(0,strPortName.Length - 1);
					}
					try
					{
						// This assumes a three-letter prefix such as "COM". If the rest does not
						// parse, iPortNo stays 0 and the port is left out of the list.
						iPortNo	=	int.Parse(strPortName.Substring(3), 
							System.Globalization.NumberStyles.AllowTrailingWhite);
					}
					catch (Exception)
					{
					}
					if (iPortNo != 0)
					{
						// Some ports are not listed as cantidates for the "recommended" port 
						// (but still listed), and will have an nImageIndex set in the respective 
						// section for display purpose
						if (iPortNo > m_iMaxCOM)
						{
							// Above m_iMaxCOM the text is rebuilt from m_cCOM and the number.
							// Image 0 marks the item, and every later image step skips items that
							// have image 0.
							lvwPort	=	lvwPorts.Items.Add(m_cCOM + iPortNo, 0);
							strHint	=	m_cUnsupportedPhoCo;
						}
						else
						{
							// The item is added with no image index; only the name checks below
							// give it one.
							lvwPort	=	lvwPorts.Items.Add(strPortName);
						}
						lvwPort.SubItems.Add(valueName.Replace("\\Device\\",""));

						// Check if the port is a BT port, set a flag (image index) 
						// accordingly. 
						if (valueName.ToLower().IndexOf("btport") >	-1)
						{
							// Example: Bluetooth ports seen as 5 and then 6 give first 5, second 6
							// and last 6.
							if (iPortNo < m_iFirstBtPort)
							{
								m_iFirstBtPort = iPortNo;
							}
							if (iPortNo == m_iFirstBtPort + 1)
							{
								m_iSecondBtPort = iPortNo;
							}
							if (iPortNo > m_iLastBtPort)
							{
								m_iLastBtPort = iPortNo;
							}
							// The name checks run in order, so when a name matches several words
							// the last match sets the image; a name containing both "btport" and
							// "serial" ends with image 4.
							if (lvwPort.ImageIndex != 0)
							{
								lvwPort.ImageIndex = 3;
							}
						}

						// Modems are recognized by their name
						if (valueName.ToLower().IndexOf("bthmodem")   >	-1)
						{
							if (lvwPort.ImageIndex != 0)
							{
								lvwPort.ImageIndex = 7;
							}
						}
						if (valueName.ToLower().IndexOf("ircomm")     >	-1)
						{
							if (lvwPort.ImageIndex != 0)
							{
								lvwPort.ImageIndex = 5;
							}
						}
						if (valueName.ToLower().IndexOf("serial")     >	-1)
						{
							if (lvwPort.ImageIndex != 0)
							{
								lvwPort.ImageIndex = 4;
							}
						}
						// "bthmodem" also contains "modem", so it is excluded here. Without that,
						// the plain modem image would replace image 7.
						if (valueName.ToLower().IndexOf("modem")      >	-1 &&
						   valueName.ToLower().IndexOf("bthmodem") == -1)
						{
							if (lvwPort.ImageIndex != 0)
							{
								lvwPort.ImageIndex = 6;
							}
						}
						// The third sub-item is always added, possibly null, so every registry
						// port has a Hint column for the hint loop below.
						lvwPort.SubItems.Add(strHint);
					}
				}
				// Closed, so that Refresh reads the ports again rather than a copy held open.
				sbkLM.Close();

				// Bluetooth ports have additional info under the Widcomm key path.
				sbkLM = sbkLM1.OpenSubKey("Software\\Widcomm\\BTConfig\\Applications");
				// This key exists only where that Bluetooth stack is installed. Its presence
				// enables the wizard button when the stack helper was created, but a button
				// hidden in the constructor stays hidden.
				if (sbkLM != null)
				{
					btnBTWiz.Enabled		=	(m_oBTH != null);
					aKeyValuesName = sbkLM.GetSubKeyNames();
					foreach(string valueName in aKeyValuesName)
					{
						RegistryKey sbkBT = sbkLM.OpenSubKey(valueName);
						// A missing UUID value converts to 0, so that subkey is skipped.
						int iUUID	= Convert.ToInt32(sbkBT.GetValue("UUID"));

						// For Widcomm BT!
						if (iUUID == 0x1103)
						{
							// A missing port number also converts to 0, and nothing is added.
							int iCom	= Convert.ToInt32(sbkBT.GetValue("ComPortNumber"));
							if (iCom > 0)
							{

								// If the same port number is already in the list, 
								// it should not be added again.
								for (int i = 0; i < lvwPorts.Items.Count; i++)
								{
									// Items are compared by their display text, such as "COM5", so
									// the text built here must match the one built for the registry ports.
									if (lvwPorts.Items[i].Text.Equals(m_cCOM + iCom))
									{
										// Setting the number to 0 serves as the found flag for the
										// check below.
										iCom = 0;
										break;
									}
								}
								if (iCom > 0)
								{
									// Widcomm items get no image index, and they get a hint
									// sub-item only when m_fSymbianOS is set.
									lvwPort = lvwPorts.Items.Add(m_cCOM + iCom);
									lvwPort.SubItems.Add(sbkBT.GetValue("Name").ToString());
									if (m_fSymbianOS)
									{
										lvwPort.SubItems.Add(
											m_cPreferredPhoCo + m_cForSymbianOS);
									}
								}
							}
						}
					}
				}
				
				// The last Bluetooth port gets the Symbian hint, the first gets the mRouter hint,
				// and the second gets the plain hint when not Symbian. A port whose hint is
				// already filled keeps it, so an out-of-range port keeps its unsupported hint.
				// Example: with ports 5, 6 and 7 and both flags set, 7 gets the Symbian hint and
				// image 1, 5 gets the mRouter hint and image 2, and 6 gets none.
				for (int i = 0; i < lvwPorts.Items.Count; i++)
				{
					if (lvwPorts.Items[i].Text.Equals(m_cCOM + m_iLastBtPort) && 
						m_fSymbianOS && lvwPorts.Items[i].SubItems[2].Text == "")
					{
						lvwPorts.Items[i].SubItems[2].Text = 
							m_cPreferredPhoCo + m_cForSymbianOS;
						if (lvwPorts.Items[i].ImageIndex != 0)
						{
							lvwPorts.Items[i].ImageIndex = 1;
						}
					}
					if (lvwPorts.Items[i].Text.Equals(m_cCOM + m_iFirstBtPort) && 
						m_fmRouter && lvwPorts.Items[i].SubItems[2].Text == "")
					{
						lvwPorts.Items[i].SubItems[2].Text = m_cPreferredmRouter;
						if (lvwPorts.Items[i].ImageIndex != 0)
						{
							lvwPorts.Items[i].ImageIndex = 2;
						}
					}
					if (lvwPorts.Items[i].Text.Equals(m_cCOM + m_iSecondBtPort) && 
						!m_fSymbianOS && lvwPorts.Items[i].SubItems[2].Text == "")
					{
						lvwPorts.Items[i].SubItems[2].Text = m_cPreferredPhoCo;
						if (lvwPorts.Items[i].ImageIndex != 0)
						{
							lvwPorts.Items[i].ImageIndex = 1;
						}
					}
				}
				lvwPorts.View = View.Details;
				// Sorts ascending by item text compared as strings, using the Sorting value set in
				// InitializeComponent.
				lvwPorts.Sort();
				
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, 
					GetResString("msgExInitComs")
					+ ex.ToString(),
					m_sAppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The helper is released only on explicit disposal, before the designer components.
			if( disposing )
			{
				if (m_oBTH != null)
				{
					m_oBTH.Dispose();
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.label1 = new System.Windows.Forms.Label();
			this.imlGrid = new System.Windows.Forms.ImageList(this.components);
			this.stbMain = new System.Windows.Forms.StatusBar();
			this.pnlOne = new System.Windows.Forms.StatusBarPanel();
			this.pnlStatus = new System.Windows.Forms.StatusBarPanel();
			this.pnlThree = new System.Windows.Forms.StatusBarPanel();
			this.pnlVendor = new System.Windows.Forms.StatusBarPanel();
			this.pnlSymbian = new System.Windows.Forms.StatusBarPanel();
			this.btnTest = new System.Windows.Forms.Button();
			this.txtOutput = new System.Windows.Forms.TextBox();
			this.btnDevMgr = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.btnBTWiz = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnSelInput = new System.Windows.Forms.Button();
			this.lvwPorts = new System.Windows.Forms.ListView();
			this.col1 = new System.Windows.Forms.ColumnHeader();
			this.col2 = new System.Windows.Forms.ColumnHeader();
			this.col3 = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this.pnlOne)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlThree)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlVendor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlSymbian)).BeginInit();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(568, 20);
			this.label1.TabIndex = 5;
			this.label1.Text = "Please select an COM port and click on \"Test\" or click Close to leave this " +
				"application. ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imlGrid
			// 
			this.imlGrid.ImageSize = new System.Drawing.Size(16, 16);
			this.imlGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlGrid.ImageStream")));
			this.imlGrid.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// stbMain
			// 
			this.stbMain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.stbMain.Location = new System.Drawing.Point(0, 394);
			this.stbMain.Name = "stbMain";
			this.stbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																					   this.pnlOne,
																					   this.pnlStatus,
																					   this.pnlThree,
																					   this.pnlVendor,
																					   this.pnlSymbian});
			this.stbMain.ShowPanels = true;
			this.stbMain.Size = new System.Drawing.Size(584, 20);
			this.stbMain.TabIndex = 11;			
			// 
			// pnlOne
			// 
			this.pnlOne.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.pnlOne.Text = "Status:";
			this.pnlOne.Width = 49;
			// 
			// pnlStatus
			// 
			this.pnlStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.pnlStatus.Text = "...";
			this.pnlStatus.Width = 24;
			// 
			// pnlThree
			// 
			this.pnlThree.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.pnlThree.Text = "Vendor:";
			this.pnlThree.Width = 54;
			// 
			// pnlVendor
			// 
			this.pnlVendor.Text = "...";
			this.pnlVendor.Width = 200;
			// 
			// btnTest
			//
			this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTest.Enabled = false;
			this.btnTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTest.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnTest.Location = new System.Drawing.Point(472, 112);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(104, 24);
			this.btnTest.TabIndex = 1;
			this.btnTest.Text = "Test";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// txtOutput
			//
			this.txtOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtOutput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtOutput.Location = new System.Drawing.Point(12, 288);
			this.txtOutput.Multiline = true;
			this.txtOutput.Name = "txtOutput";
			this.txtOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtOutput.Size = new System.Drawing.Size(448, 100);
			this.txtOutput.TabIndex = 13;
			this.txtOutput.Text = "";
			// 
			// btnDevMgr
			//
			this.btnDevMgr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDevMgr.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDevMgr.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDevMgr.Location = new System.Drawing.Point(472, 176);
			this.btnDevMgr.Name = "btnDevMgr";
			this.btnDevMgr.Size = new System.Drawing.Size(104, 24);
			this.btnDevMgr.TabIndex = 3;
			this.btnDevMgr.Text = "Device manager";
			this.btnDevMgr.Click += new System.EventHandler(this.btnDevMgr_Click);
			// 
			// btnClear
			//
			this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClear.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClear.Location = new System.Drawing.Point(472, 240);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(104, 24);
			this.btnClear.TabIndex = 5;
			this.btnClear.Text = "Clear output";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// btnRefresh
			//
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRefresh.Location = new System.Drawing.Point(472, 144);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(104, 24);
			this.btnRefresh.TabIndex = 2;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnBTWiz
			//
			this.btnBTWiz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBTWiz.Enabled = false;
			this.btnBTWiz.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBTWiz.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnBTWiz.Location = new System.Drawing.Point(472, 208);
			this.btnBTWiz.Name = "btnBTWiz";
			this.btnBTWiz.Size = new System.Drawing.Size(104, 24);
			this.btnBTWiz.TabIndex = 4;
			this.btnBTWiz.Text = "Bluetooth Wizard";
			this.btnBTWiz.Click += new System.EventHandler(this.btnBTWiz_Click);
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnSelInput,
																				 this.label1});
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(730, 108);
			this.panel3.TabIndex = 17;	
			// 
			// btnSelInput
			//
			this.btnSelInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelInput.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelInput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSelInput.Location = new System.Drawing.Point(678, 78);
			this.btnSelInput.Name = "btnSelInput";
			this.btnSelInput.Size = new System.Drawing.Size(28, 20);
			this.btnSelInput.TabIndex = 3;
			this.btnSelInput.Text = "...";
			// 
			// lvwPorts
			//
			this.lvwPorts.AllowColumnReorder = true;
			this.lvwPorts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lvwPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.col1,
																						this.col2,
																						this.col3});
			this.lvwPorts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lvwPorts.FullRowSelect = true;
			this.lvwPorts.GridLines = true;
			this.lvwPorts.HideSelection = false;
			this.lvwPorts.Location = new System.Drawing.Point(12, 112);
			this.lvwPorts.MultiSelect = false;
			this.lvwPorts.Name = "lvwPorts";
			this.lvwPorts.Size = new System.Drawing.Size(448, 172);
			this.lvwPorts.SmallImageList = this.imlGrid;
			this.lvwPorts.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvwPorts.TabIndex = 18;
			this.lvwPorts.View = System.Windows.Forms.View.Details;
			this.lvwPorts.DoubleClick += new System.EventHandler(this.lvwPorts_DoubleClick);
			this.lvwPorts.SelectedIndexChanged += new System.EventHandler(this.lvwPorts_SelectedIndexChanged);
			// 
			// col1
			// 
			this.col1.Text = "Port";
			// 
			// col2
			// 
			this.col2.Text = "Name";
			this.col2.Width = 120;
			// 
			// col3
			// 
			this.col3.Text = "Hint";
			this.col3.Width = 400;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(584, 414);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lvwPorts,
																		  this.btnBTWiz,
																		  this.btnRefresh,
																		  this.btnClear,
																		  this.btnDevMgr,
																		  this.stbMain,
																		  this.txtOutput,
																		  this.btnTest,
																		  this.panel3});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "PhoneControl.NET Phone Test";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.pnlOne)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlThree)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlVendor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlSymbian)).EndInit();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The constructor shows its dialogs and reads the registry before the window first
			// appears.
			Application.Run(new Form1());
		}

		/// <summary>
		/// Gets a specific resource string from the assembly RessourceManager
		/// </summary>
		private string GetResString(string pi_sResString)
		{
			// A literal backslash-n pair in a resource becomes CRLF so that messages can span
			// lines. A missing key or any lookup error returns a fixed placeholder, so callers
			// never receive null.
			try
			{
				string	lcl_cWorkString	=	m_oResMgr.GetString(pi_sResString);
				if(lcl_cWorkString	!= null)
				{
					lcl_cWorkString = lcl_cWorkString.Replace("\\n", "\r\n");
				}
				else
				{
					lcl_cWorkString	=	"{-- ResString not found --}";
				}
				return lcl_cWorkString;
			}
			catch (Exception)
			{
				return 	"{-- ResString not found --}";
			}
		}

		/// <summary>
		/// Runs entirely on the UI thread. It checks availability, opens the port, and sends two AT
		/// command lines, each followed by a 2 s wait and a read of the receive buffer. Both
		/// buttons are re-enabled at the end.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			if (lvwPorts.SelectedIndices.Count == 0)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			btnTest.Enabled = false;
			btnRefresh.Enabled = false;
			stbMain.Panels[1].Text = "...";
			stbMain.Panels[3].Text = "...";
			// Substring(3) below takes the number after a three-character prefix, matching the
			// item text built in InitCOMS.
			string sPort = lvwPorts.SelectedItems[0].Text;
			if (sPort != "")
			{
				string sResp = null;
				if (Convert.ToInt32(sPort.Substring(3)) > m_iMaxCOM)
				{
					MessageBox.Show(
						String.Format(GetResString("msgMaxCom"), m_iMaxCOM), 
						GetResString("strAttention"));
				}
				Com oCom = new Com(sPort);
				CommBase.PortStatus portStatus = oCom.IsPortAvailable(sPort);
				if (portStatus == CommBase.PortStatus.available)
				{
					stbMain.Panels[1].Text = 
						GetResString("strPortAvailable");
					// Lets the status text repaint before the blocking port calls.
					Application.DoEvents();
					oCom.Open();
					try
					{
						sResp = oCom.TransactCmd("ATE0;+CGMI;+CGMM;\r");
						// The wait lets slower replies arrive; the buffer read then replaces the
						// TransactCmd result.
						Thread.Sleep(2000);
						sResp = oCom.ReceiveBuffer;
						// Remove the <OK> for display purposes
						if (sResp.IndexOf("\nOK")	> -1)
						{
							// Example: "\r\nM\r\n\r\nOK\r\n" becomes
							// "<cr><lf>M<cr><lf><cr><cr><lf>". Without OK, the else branch turns
							// "\r\nERROR\r\n" into " ERROR ".
							sResp	=	sResp.Replace("\nOK","");
							sResp	=	sResp.Replace("\r","<cr>");
							sResp	=	sResp.Replace("\n","<lf>");
						}
						else
						{
							sResp	=	sResp.Replace("\r"," ");
							sResp	=	sResp.Replace("\n","");
						}
						stbMain.Panels[3].Text = sResp.Replace("<lf>"," ");
						SetOutput(sResp);

						// Now get some additional info which should basically work with any modem
						sResp = "AT+CSCS=?;+CRC=?;+CLIP=?;+CNMI=?;+CMER=?\r";
						SetOutput(sResp);
						sResp     = oCom.TransactCmd(sResp);
						SetOutput(sResp);
						Thread.Sleep(2000);
						sResp     = oCom.ReceiveBuffer;
						SetOutput(sResp);
					}
					catch (Exception)
					{
						// An exception in either exchange lands here, and the port is still closed
						// below.
						stbMain.Panels[1].Text = 
							GetResString("strNoResponse");
						MessageBox.Show(this, 
							stbMain.Panels[1].Text,
							m_sAppName, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Warning);
					}
					oCom.Close();
				}
				else if (portStatus == CommBase.PortStatus.absent)
				{
					stbMain.Panels[1].Text = 
						GetResString("strPortAbsent");
					MessageBox.Show(this, 
						stbMain.Panels[1].Text,
						m_sAppName, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
				}
				else
				{
					stbMain.Panels[1].Text = 
						GetResString("strPortOccupied");
					MessageBox.Show(this, 
						stbMain.Panels[1].Text,
						m_sAppName, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
				}
			}
			// Reached on every path once an item is selected, including for absent or occupied
			// ports.
			btnTest.Enabled		= true;
			btnRefresh.Enabled	= true;
			this.Cursor = Cursors.Default;
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Replaces the designer texts with localized ones. Panels 0 and 2 are labels, while
			// panels 1 and 3 hold values set elsewhere.
			btnBTWiz.Text	= GetResString("btnBTWiz");
			btnTest.Text	= GetResString("btnTest");
			btnRefresh.Text		= GetResString("btnRefresh");
			btnDevMgr.Text	= GetResString("btnDevMgr");
			btnClear.Text	= GetResString("btnClear");

			label1.Text				= GetResString("lblText");

			col1.Text	=	GetResString("strPort");
			col2.Text	=	GetResString("strName");
			col3.Text	=	GetResString("strHint");
			
			stbMain.Panels[0].Text	=	GetResString("strStatus");
			stbMain.Panels[2].Text	=	GetResString("strVendor");
		}

		private void SetOutput(string pi_sText)
		{
			string sText =null;
			// Carriage returns are marked first, then each LF becomes "<lf>" plus a real CRLF, so
			// the text box still breaks lines; "OK\r\n" appends "OK<cr><lf>" and a new line.
			sText = pi_sText.Replace("\r","<cr>");
			sText = sText.Replace("\n","<lf>\r\n");
			txtOutput.AppendText(sText);
		}

		private void lvwPorts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Enabled on any selection change, including deselection; btnTest_Click checks the
			// selection count itself.
			btnTest.Enabled = true;
		}

		private void btnDevMgr_Click(object sender, System.EventArgs e)
		{
			try
			{
				ProcessStartInfo psiMMC = new ProcessStartInfo();
				Process pcsDevMgr = new Process();
		
				// Run the app
				psiMMC.FileName = "mmc";
				psiMMC.Arguments = @"%systemroot%\system32\devmgmt.msc";

				// necessary to see the COM ports which are assigned to BT:
				psiMMC.EnvironmentVariables.Add("DEVMGR_SHOW_NONPRESENT_DEVICES", "1");
				psiMMC.EnvironmentVariables.Add("DEVMGR_SHOW_DETAILS", "1");

				// Environment variables set on ProcessStartInfo reach the new process only when
				// shell execute is off.
				psiMMC.UseShellExecute = false;
				pcsDevMgr.StartInfo = psiMMC;
				pcsDevMgr.Start();
			}
			catch (Exception)
			{
				// Any start failure shows a notice instead of an exception.
				MessageBox.Show(this, 
					GetResString("msgNoDevManager"),
					m_sAppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Warning); 
			}
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			txtOutput.Text = "";
		}

		private void lvwPorts_DoubleClick(object sender, System.EventArgs e)
		{
			// Runs the same handler as clicking Test, including its selection guard.
			this.InvokeOnClick(btnTest, e);
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			// Re-reads the registry and rebuilds the items and hints.
			InitCOMS();
		}

		private void InquireBT()
		{
			// The reset comes before the start so that an earlier Set cannot end this wait at
			// once; the wait blocks the calling thread for up to 20 s.
			m_oWaitInqry.Reset();
			m_oBTH.StartInquiry();
			m_oWaitInqry.WaitOne(20000, false);
			m_fInquired = true;
		}

		private void btnBTWiz_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// DoEvents lets this status text show before the blocking inquiry.
			stbMain.Panels[1].Text = GetResString("strDiscoverBTDevices");
			Application.DoEvents();
			// Do the inquiry
			if (!m_fInquired)
			{
				InquireBT();
			}

			// Open up the dialog window with Bluetooth devices
			string[] cCapdisp = {GetResString("strBTWizCaption"),
									GetResString("strOK"),
									GetResString("strCancel"),
									GetResString("strBTWizLabel"),
									GetResString("strDevice"),
									GetResString("strType")};
			frmBTManager frm = new frmBTManager(cCapdisp);
			frm.ShowDialog(this);
			// Null when no device was chosen, which skips straight to the cleanup at the end.
			m_oBTDev = frm.SelectedDevice;
			frm.Close();
			if (m_oBTDev != null)
			{
				this.Cursor = Cursors.WaitCursor;
				stbMain.Panels[1].Text = GetResString("strDiscoverBTSvcs");
				Application.DoEvents();
				// Get the services offered by the selected device
				m_oWaitDiscover.Reset();
				// Discover (async. operation)
				m_oBTH.GetServices(m_oBTDev);
				// Waits up to 5 s; the service count is read afterwards whether or not discovery
				// finished.
				m_oWaitDiscover.WaitOne(5000, false);
				if (m_oBTDev.BTServices.Count > 0)
				{
					// SPP is prefferably used
					BTService svc = m_oBTDev.FindService(BTHelper.GuidSPP);
					// Examples: a device offering both services gets DUN under Symbian and SPP
					// otherwise; a device offering only DUN gets DUN.
					if ((m_fSymbianOS && m_oBTDev.FindService(BTHelper.GuidDUN) != null) || svc == null)
					{
						svc = m_oBTDev.FindService(BTHelper.GuidDUN);
					}

					// Now connect and get app state (async. operation) 
					if (svc != null)
					{
						stbMain.Panels[1].Text = 
							String.Format(GetResString("strConnectTo"), svc.Name);
						// Reset before connecting, for the same reason as in InquireBT.
						m_oWaitConnect.Reset();
						if (svc.Guid.Equals(BTHelper.GuidSPP))
						{
							m_oBTH.SPPConnect(m_oBTDev, svc.Name);
						}
						else
						{
							m_oBTH.DUNConnect(m_oBTDev);
						}
						m_oWaitConnect.WaitOne(5000, false);
						// Called after the wait even if it timed out; svc.OpParam is then read as
						// the assigned port number, where 0 means none.
						m_oBTH.GetApplicationState(m_oBTDev,svc.Name);

						// The application state contains the assigned port no
						if (svc.OpParam != 0)
						{
							// select the appropriate port nos.
							foreach(ListViewItem portItem in lvwPorts.Items)
							{
								// Items are matched by text built the same way as in InitCOMS.
								if (portItem.Text.Equals(m_cCOM + svc.OpParam))
								{
									portItem.Selected = true;
								}
							}
							MessageBox.Show(this, 
								String.Format(GetResString("msgUsePort"),
								m_cCOM, svc.OpParam),
								m_sAppName, 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Information);	
	
							// When done, disconnect
							stbMain.Panels[1].Text = 
								GetResString("strDisconnecting");
							if (svc.Guid.Equals(BTHelper.GuidSPP))
							{
								// Disconnects with the same profile used to connect, passing the
								// port number cast to short.
								m_oBTH.SPPDisconnect((short)svc.OpParam);
							}
							else
							{
								m_oBTH.DUNDisconnect((short)svc.OpParam);
							}
						}
						else
						{
							MessageBox.Show(this, 
								GetResString("msgPortNotFound"),
								m_sAppName, 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Warning);
						}
					}
					else
					{
						MessageBox.Show(this, 
							GetResString("msgNoSPPDUN"),
							m_sAppName, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Warning);
					}
				}
				else
				{
					MessageBox.Show(this, 
						GetResString("msgNoServices"),
						m_sAppName, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
				}
			}
			// Reached on every path, including cancel; the status text is cleared.
			this.Cursor = Cursors.Default;
			stbMain.Panels[1].Text = "";
		}
		/// <summary>
		/// The count is ignored; this only ends the wait in InquireBT.
		/// </summary>
		private void m_oBTH_InquiryComplete(int DevicesFound)
		{
			m_oWaitInqry.Set();
		}

		/// <summary>
		/// Registered for both SPP and DUN changes, and it ignores its arguments.
		/// </summary>
		private void m_oBTH_SPPStateChange( 
			BTDevice device, short Port, bool Connected)
		{
			m_oWaitConnect.Set();
		}

		/// <summary>
		/// Only ends the discovery wait in btnBTWiz_Click.
		/// </summary>
		private void m_oBTH_Discovery(BTDevice device, int Services)
		{
			m_oWaitDiscover.Set();
		}
	}
}
