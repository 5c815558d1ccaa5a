/*
 * Edits an XML configuration document in a tree-and-grid form, guided by a second XML definition
 * document found beside the executable. The constructor loads the definition document (caption,
 * icons, default file name) and the configuration file; the Load event mirrors the configuration's
 * elements into the tree, and each tree node keeps its XmlNode in Tag. Selecting a node fills the
 * content box and attribute grid, and SetupContextMenu looks up the node's path in the definition
 * document to build the append menu and description and to choose the editor control through
 * EvalOptions. Edits only raise the Valid flag; UpdateData later writes the controls back into the
 * current XmlNode and sets Dirty, which Save clears and closing checks. Every structural change
 * rebuilds the whole tree and selects a node again by its FullPath.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Xml;

namespace PhoneCtlConfig
{
	/// <summary>
	/// Configuration tool for PhoneControl.NET.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView tvwMain;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label lblText1;
		private System.Windows.Forms.Panel pnlSettings;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnSave;		
		private System.Windows.Forms.Label lblText2;
		private System.Windows.Forms.TextBox txtContent;

		/// <summary>
		/// File name of the configuration document; a defaultFile attribute in the definition
		/// document can replace it, and the constructor then prefixes the startup directory.
		/// </summary>
		private string m_sCfgName = "PhoneCtl.Config.xml";
		/// <summary>
		/// Search pattern for the definition document; only the first match in the startup
		/// directory is loaded.
		/// </summary>
		private string m_sTagsName = "*.Tags.xml";
		/// <summary>
		/// Caption of every message box; an appName attribute in the definition document can
		/// replace it.
		/// </summary>
		private string m_sAppName = "PhoneControl.NET Configurator";
		private System.Windows.Forms.DataGrid grdAttribs;
        private System.Data.DataSet dsAttribs;
		private System.Data.DataTable tblAttribs;
		private System.Data.DataColumn colName;
		private System.Data.DataColumn colValue;
		private System.Windows.Forms.ContextMenu mnuPopupTree;
		private System.Windows.Forms.MenuItem mnuInsert;
		private System.Windows.Forms.MenuItem mnuDelete;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.ContextMenu mnuPopupGrid;
		private System.Windows.Forms.Button btnSelInput;
		private System.Windows.Forms.OpenFileDialog dlgOpen;
		private System.Windows.Forms.TextBox txtXML;
		private System.Windows.Forms.TabPage tabXml;
		private System.Windows.Forms.TabPage tabDefault;
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.ComboBox cboOptions;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.NumericUpDown spnValue;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip ttpMain;

		// XML data
		private System.Xml.XmlDocument m_oXMLCfg = null;
		/// <summary>
		/// Definition document: queried by element path under Culture elements for descriptions,
		/// allowed children and "__" option attributes, and scanned for __icon attributes.
		/// </summary>
		private System.Xml.XmlDocument m_oXMLTags = null;
		/// <summary>
		/// Tree node whose data the content box and grid show; UpdateData writes into the XmlNode
		/// held in its Tag.
		/// </summary>
		private System.Windows.Forms.TreeNode m_oCurTreeNode = null;
		
		// status flags
		private bool m_fIsDirty = false;
		/// <summary>
		/// True once the configuration document has changed in memory since the last load or
		/// successful save; frmMain_Closing asks before discarding.
		/// </summary>
		private bool Dirty
		{
			get {return m_fIsDirty;}
			set {m_fIsDirty = value;}
		}

		private bool m_fValidated = false;
		/// <summary>
		/// True when the controls may hold edits not yet written to the XML node; edit and
		/// Validating events set it, and callers of UpdateData decide whether to clear it.
		/// </summary>
		private bool Valid
		{
			get {return m_fValidated;}
			set {m_fValidated = value;}
		}

		// Input form for arbitrary text values
		private frmInput m_oInput = new frmInput("Enter text:");

		// handle free text
		private string m_sFreeText = "Free text";
		/// <summary>
		/// Read from the root attribute allowFreeText; only the exact text "True" turns it on, so
		/// "true" leaves it off.
		/// </summary>
		private bool m_fFreeText = false;

		// Resource handling
		private ResourceManager m_oResMgr = new ResourceManager("PhoneCtlConfig.Resource",Assembly.GetExecutingAssembly());
		private CultureInfo m_oCurCulture = CultureInfo.CurrentUICulture;

		// Functions for strings from resource file
		private string GetResString(string pi_sResString)
		{
			// ResourceManager returns null for an unknown key; a literal backslash-n sequence in a
			// resource string becomes a CRLF line break.
			string sRes = m_oResMgr.GetString(pi_sResString);
			if (sRes != null)
			{
				sRes = sRes.Replace(@"\n","\r\n");
			}
			return sRes;
		}

		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dgcText;
		private System.Windows.Forms.DataGridBoolColumn dgcBool;

		/// <summary>
		/// Grid row picked by the last right-click; mnuAttribs2_Click writes the chosen value into
		/// this row and sets it back to -1, which means no row.
		/// </summary>
		private int m_iCurRow = -1;
		/// <summary>
		/// Set in grdAttribs_MouseDown just before SetupContextMenu reads it, and set back to null
		/// afterwards so later calls from the tree do not see a stale hit.
		/// </summary>
		private System.Windows.Forms.DataGrid.HitTestInfo m_oHitTestInfo = null;
		private System.Windows.Forms.Button btnAppendChild;
		private System.Windows.Forms.Button btnDeleteItem;
		private System.Windows.Forms.Button btnCopyItem;
		private System.Windows.Forms.ContextMenu mnuPopupAppend;

		/// <summary>
		/// Dialog filter stored by SelectFile for the grid's select-file menu item.
		/// </summary>
		private string m_sFileMask = null;
		/// <summary>
		/// Set by the last file or rfile option evaluated; decides whether a chosen file path is
		/// made relative to the startup directory.
		/// </summary>
		private bool m_fRelPath = false;

		/// <summary>
		/// Element names in the order their icons were added: name i uses image i + 1, because
		/// image 0 is the blank placeholder.
		/// </summary>
		private System.Collections.ArrayList m_sIconNames = new ArrayList();
		private System.Windows.Forms.ImageList imlIcons;

	

		public frmMain()
		{
			InitializeComponent();


			// load xml files
            try
			{
				// With no matching file, sTags[0] throws and the outer catch reports the missing
				// definition file.
				string[] sTags = Directory.GetFiles(Application.StartupPath,m_sTagsName);
				m_oXMLTags = new XmlDataDocument();
				m_oXMLTags.Load(sTags[0]);
				// load image definitions
				XmlNode oAttr1 = m_oXMLTags.DocumentElement.Attributes.GetNamedItem("image");
				// The image path is used as written, so a relative path resolves against the
				// current directory; a failed load keeps the designer image.
				if (oAttr1 != null)
				{
					try
					{
						panel3.BackgroundImage = System.Drawing.Image.FromFile(oAttr1.Value.ToString());
					}
					catch (Exception) 
					{
					}
				}
				// Caption, appName, defaultFile and icon attributes replace their defaults only
				// when present and non-empty.
				oAttr1 = m_oXMLTags.DocumentElement.Attributes.GetNamedItem("caption");
				if (oAttr1 != null)
				{
					if (oAttr1.Value.ToString() != "")
					{
						this.Text = oAttr1.Value.ToString();
					}
				}
				oAttr1 = m_oXMLTags.DocumentElement.Attributes.GetNamedItem("appName");
				if (oAttr1 != null)
				{
					if (oAttr1.Value.ToString() != "")
					{
						m_sAppName = oAttr1.Value.ToString();
					}
				}
				oAttr1 = m_oXMLTags.DocumentElement.Attributes.GetNamedItem("defaultFile");
				if (oAttr1 != null)
				{
					if (oAttr1.Value.ToString() != "")
					{
						// Only a file name is expected here: the startup directory is prefixed
						// further down, so "My.xml" becomes StartupPath\My.xml.
						m_sCfgName = oAttr1.Value.ToString();
					}
				}
				oAttr1 = m_oXMLTags.DocumentElement.Attributes.GetNamedItem("icon");
				if (oAttr1 != null)
				{
					try
					{
						if (oAttr1.Value.ToString() != "")
						{
							base.Icon = new Icon(oAttr1.Value.ToString());
						}
					}
					catch (Exception) 
					{
					}
				}
				// The blank image at index 0 is what AddNode gives to every element without its
				// own icon.
				imlIcons.Images.Add(new Bitmap(16,16));
				foreach (XmlNode oNode in m_oXMLTags.DocumentElement.SelectNodes("//*"))
				{
					if (oNode.Attributes != null)
					{
						XmlNode oAttr = oNode.Attributes.GetNamedItem("__icon");
						if ((oAttr != null) && (oAttr.InnerText != ""))
						{
							try
							{
								// The image is added before the name and FromFile throws before
								// either, so a file that fails to load leaves both lists unchanged
								// and their indices aligned.
								imlIcons.Images.Add(System.Drawing.Image.FromFile(Application.StartupPath + "\\" + oAttr.InnerText));
								m_sIconNames.Add(oNode.Name);
							}
							catch (Exception) 
							{
							}
						}
					}
				}
				// A count of 1 means only the placeholder exists, so the tree is left without
				// images.
				if (imlIcons.Images.Count == 1)
				{
					tvwMain.ImageList = null;
				}
			}
			catch (Exception) 
			{
				MessageBox.Show(this,m_sTagsName + GetResString("strNotFound"),m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
                Application.Exit();
			}
			// Resources must be ready before the texts are set, and the configuration is loaded
			// here while the tree itself is only built in frmMain_Load.
			m_sCfgName = Application.StartupPath + "\\" + m_sCfgName;
			InitTooltips();
			InitText();
			LoadXmlFile();
			// Removes the nodes placed by the designer; SetupTreeView fills the tree when the form
			// loads.
			tvwMain.Nodes.Clear();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.tvwMain = new System.Windows.Forms.TreeView();
			this.mnuPopupTree = new System.Windows.Forms.ContextMenu();
			this.mnuInsert = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnSelInput = new System.Windows.Forms.Button();
			this.lblText1 = new System.Windows.Forms.Label();
			this.pnlSettings = new System.Windows.Forms.Panel();
			this.spnValue = new System.Windows.Forms.NumericUpDown();
			this.btnFile = new System.Windows.Forms.Button();
			this.cboOptions = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.grdAttribs = new System.Windows.Forms.DataGrid();
			this.mnuPopupGrid = new System.Windows.Forms.ContextMenu();
			this.dsAttribs = new System.Data.DataSet();
			this.tblAttribs = new System.Data.DataTable();
			this.colName = new System.Data.DataColumn();
			this.colValue = new System.Data.DataColumn();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dgcText = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgcBool = new System.Windows.Forms.DataGridBoolColumn();
			this.txtContent = new System.Windows.Forms.TextBox();
			this.lblText2 = new System.Windows.Forms.Label();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.tabMain = new System.Windows.Forms.TabControl();
			this.tabDefault = new System.Windows.Forms.TabPage();
			this.btnCopyItem = new System.Windows.Forms.Button();
			this.btnDeleteItem = new System.Windows.Forms.Button();
			this.btnAppendChild = new System.Windows.Forms.Button();
			this.tabXml = new System.Windows.Forms.TabPage();
			this.txtXML = new System.Windows.Forms.TextBox();
			this.lblDesc = new System.Windows.Forms.Label();
			this.ttpMain = new System.Windows.Forms.ToolTip(this.components);
			this.mnuPopupAppend = new System.Windows.Forms.ContextMenu();
			this.imlIcons = new System.Windows.Forms.ImageList(this.components);
			this.panel3.SuspendLayout();
			this.pnlSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spnValue)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdAttribs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsAttribs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tblAttribs)).BeginInit();
			this.tabMain.SuspendLayout();
			this.tabDefault.SuspendLayout();
			this.tabXml.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvwMain
			// 
			this.tvwMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tvwMain.BackColor = System.Drawing.Color.GhostWhite;
			this.tvwMain.ContextMenu = this.mnuPopupTree;
			this.tvwMain.Font = new System.Drawing.Font("Tahoma", 10F);
			this.tvwMain.FullRowSelect = true;
			this.tvwMain.HideSelection = false;
			this.tvwMain.ImageList = this.imlIcons;
			this.tvwMain.Location = new System.Drawing.Point(4, 4);
			this.tvwMain.Name = "tvwMain";
			this.tvwMain.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 new System.Windows.Forms.TreeNode("Communication"),
																				 new System.Windows.Forms.TreeNode("Design (skin)"),
																				 new System.Windows.Forms.TreeNode("KeyMap"),
																				 new System.Windows.Forms.TreeNode("Language"),
																				 new System.Windows.Forms.TreeNode("Other")});
			this.tvwMain.PathSeparator = "/";
			this.tvwMain.Size = new System.Drawing.Size(272, 260);
			this.tvwMain.Sorted = true;
			this.tvwMain.TabIndex = 1;
			this.ttpMain.SetToolTip(this.tvwMain, "Right click a node to get the options.");
			this.tvwMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvwMain_KeyDown);
			this.tvwMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwMain_AfterSelect);
			this.tvwMain.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvwMain_BeforeSelect);
			this.tvwMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvwMain_MouseDown);
			this.tvwMain.Validating += new System.ComponentModel.CancelEventHandler(this.tvwMain_Validating);
			// 
			// mnuPopupTree
			// 
			this.mnuPopupTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuInsert,
																						 this.mnuDelete,
																						 this.mnuCopy});
			this.mnuPopupTree.Popup += new System.EventHandler(this.mnuPopupTree_Popup);
			// 
			// mnuInsert
			// 
			this.mnuInsert.Index = 0;
			this.mnuInsert.Text = "&Append child";
			// 
			// mnuDelete
			// 
			this.mnuDelete.Index = 1;
			this.mnuDelete.Text = "&Delete item";
			this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 2;
			this.mnuCopy.Text = "&Copy item";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.Controls.Add(this.btnSelInput);
			this.panel3.Controls.Add(this.lblText1);
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(714, 108);
			this.panel3.TabIndex = 18;
			// 
			// btnSelInput
			// 
			this.btnSelInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelInput.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelInput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSelInput.Location = new System.Drawing.Point(583, 78);
			this.btnSelInput.Name = "btnSelInput";
			this.btnSelInput.Size = new System.Drawing.Size(28, 20);
			this.btnSelInput.TabIndex = 7;
			this.btnSelInput.Text = "...";
			this.btnSelInput.Click += new System.EventHandler(this.btnSelInput_Click);
			// 
			// lblText1
			// 
			this.lblText1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblText1.BackColor = System.Drawing.Color.Transparent;
			this.lblText1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblText1.Location = new System.Drawing.Point(8, 80);
			this.lblText1.Name = "lblText1";
			this.lblText1.Size = new System.Drawing.Size(567, 20);
			this.lblText1.TabIndex = 8;
			this.lblText1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlSettings
			// 
			this.pnlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSettings.AutoScroll = true;
			this.pnlSettings.Controls.Add(this.spnValue);
			this.pnlSettings.Controls.Add(this.btnFile);
			this.pnlSettings.Controls.Add(this.cboOptions);
			this.pnlSettings.Controls.Add(this.panel1);
			this.pnlSettings.Controls.Add(this.txtContent);
			this.pnlSettings.Controls.Add(this.lblText2);
			this.pnlSettings.Location = new System.Drawing.Point(288, 4);
			this.pnlSettings.Name = "pnlSettings";
			this.pnlSettings.Size = new System.Drawing.Size(299, 284);
			this.pnlSettings.TabIndex = 19;
			this.pnlSettings.Resize += new System.EventHandler(this.pnlSettings_Resize);
			// 
			// spnValue
			// 
			this.spnValue.BackColor = System.Drawing.Color.GhostWhite;
			this.spnValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.spnValue.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.spnValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.spnValue.Location = new System.Drawing.Point(64, 0);
			this.spnValue.Name = "spnValue";
			this.spnValue.Size = new System.Drawing.Size(80, 23);
			this.spnValue.TabIndex = 9;
			this.ttpMain.SetToolTip(this.spnValue, "Enter the content here.");
			this.spnValue.Visible = false;
			this.spnValue.Paint += new System.Windows.Forms.PaintEventHandler(this.spnValue_Paint);
			this.spnValue.Validating += new System.ComponentModel.CancelEventHandler(this.spnValue_Validating);
			this.spnValue.ValueChanged += new System.EventHandler(this.spnValue_ValueChanged);
			// 
			// btnFile
			// 
			this.btnFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnFile.Location = new System.Drawing.Point(272, 0);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(27, 24);
			this.btnFile.TabIndex = 8;
			this.btnFile.Text = "...";
			this.btnFile.Visible = false;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// cboOptions
			// 
			this.cboOptions.BackColor = System.Drawing.Color.GhostWhite;
			this.cboOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboOptions.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cboOptions.Location = new System.Drawing.Point(64, 0);
			this.cboOptions.Name = "cboOptions";
			this.cboOptions.Size = new System.Drawing.Size(200, 24);
			this.cboOptions.TabIndex = 5;
			this.ttpMain.SetToolTip(this.cboOptions, "Enter the content here.");
			this.cboOptions.Visible = false;
			this.cboOptions.SelectedIndexChanged += new System.EventHandler(this.cboOptions_SelectedIndexChanged);
			this.cboOptions.Validating += new System.ComponentModel.CancelEventHandler(this.cboOptions_Validating);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.grdAttribs);
			this.panel1.Location = new System.Drawing.Point(0, 40);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(299, 244);
			this.panel1.TabIndex = 4;
			// 
			// grdAttribs
			// 
			this.grdAttribs.AlternatingBackColor = System.Drawing.Color.GhostWhite;
			this.grdAttribs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grdAttribs.BackColor = System.Drawing.Color.GhostWhite;
			this.grdAttribs.BackgroundColor = System.Drawing.Color.White;
			this.grdAttribs.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.grdAttribs.CaptionBackColor = System.Drawing.Color.CornflowerBlue;
			this.grdAttribs.CaptionFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.grdAttribs.CaptionForeColor = System.Drawing.Color.White;
			this.grdAttribs.CaptionText = "Attributes";
			this.grdAttribs.ContextMenu = this.mnuPopupGrid;
			this.grdAttribs.DataMember = "tblAttribs";
			this.grdAttribs.DataSource = this.dsAttribs;
			this.grdAttribs.FlatMode = true;
			this.grdAttribs.Font = new System.Drawing.Font("Tahoma", 10F);
			this.grdAttribs.ForeColor = System.Drawing.Color.Black;
			this.grdAttribs.GridLineColor = System.Drawing.Color.DarkGray;
			this.grdAttribs.HeaderBackColor = System.Drawing.Color.Orange;
			this.grdAttribs.HeaderFont = new System.Drawing.Font("Tahoma", 9F);
			this.grdAttribs.HeaderForeColor = System.Drawing.Color.Black;
			this.grdAttribs.LinkColor = System.Drawing.Color.Teal;
			this.grdAttribs.Location = new System.Drawing.Point(0, 0);
			this.grdAttribs.Name = "grdAttribs";
			this.grdAttribs.ParentRowsBackColor = System.Drawing.Color.Lavender;
			this.grdAttribs.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
			this.grdAttribs.PreferredColumnWidth = 120;
			this.grdAttribs.RowHeaderWidth = 17;
			this.grdAttribs.SelectionBackColor = System.Drawing.Color.RoyalBlue;
			this.grdAttribs.SelectionForeColor = System.Drawing.Color.White;
			this.grdAttribs.Size = new System.Drawing.Size(299, 244);
			this.grdAttribs.TabIndex = 3;
			this.grdAttribs.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									this.dataGridTableStyle1});
			this.ttpMain.SetToolTip(this.grdAttribs, "Right click the mouse to get a list of attributes / values.");
			this.grdAttribs.Validating += new System.ComponentModel.CancelEventHandler(this.grdAttribs_Validating);
			this.grdAttribs.Leave += new System.EventHandler(this.grdAttribs_Leave);
			this.grdAttribs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdAttribs_MouseDown);
			// 
			// mnuPopupGrid
			// 
			this.mnuPopupGrid.Popup += new System.EventHandler(this.mnuPopupGrid_Popup);
			// 
			// dsAttribs
			// 
			this.dsAttribs.DataSetName = "Attribs";
			this.dsAttribs.Locale = new System.Globalization.CultureInfo("de-DE");
			this.dsAttribs.Tables.AddRange(new System.Data.DataTable[] {
																		   this.tblAttribs});
			// 
			// tblAttribs
			// 
			this.tblAttribs.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.colName,
																			  this.colValue});
			this.tblAttribs.TableName = "tblAttribs";
			// 
			// colName
			// 
			this.colName.ColumnName = "Name";
			// 
			// colValue
			// 
			this.colValue.ColumnName = "Value";
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.grdAttribs;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												   this.dgcText,
																												   this.dgcBool});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "";
			// 
			// dgcText
			// 
			this.dgcText.Format = "";
			this.dgcText.FormatInfo = null;
			this.dgcText.MappingName = "Value";
			this.dgcText.Width = 120;
			// 
			// dgcBool
			// 
			this.dgcBool.FalseValue = false;
			this.dgcBool.MappingName = "";
			this.dgcBool.NullValue = ((object)(resources.GetObject("dgcBool.NullValue")));
			this.dgcBool.TrueValue = true;
			this.dgcBool.Width = 75;
			// 
			// txtContent
			// 
			this.txtContent.BackColor = System.Drawing.Color.GhostWhite;
			this.txtContent.Font = new System.Drawing.Font("Tahoma", 10F);
			this.txtContent.Location = new System.Drawing.Point(64, 0);
			this.txtContent.Name = "txtContent";
			this.txtContent.Size = new System.Drawing.Size(199, 24);
			this.txtContent.TabIndex = 2;
			this.txtContent.Text = "";
			this.ttpMain.SetToolTip(this.txtContent, "Enter the content here.");
			this.txtContent.TextChanged += new System.EventHandler(this.txtContent_TextChanged);
			this.txtContent.Validating += new System.ComponentModel.CancelEventHandler(this.txtContent_Validating);
			this.txtContent.Leave += new System.EventHandler(this.txtContent_Leave);
			// 
			// lblText2
			// 
			this.lblText2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblText2.Location = new System.Drawing.Point(8, 1);
			this.lblText2.Name = "lblText2";
			this.lblText2.Size = new System.Drawing.Size(56, 24);
			this.lblText2.TabIndex = 0;
			this.lblText2.Text = "Content:";
			this.lblText2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(439, 436);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 24);
			this.btnExit.TabIndex = 5;
			this.btnExit.Text = "&Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSave.Location = new System.Drawing.Point(527, 436);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 24);
			this.btnSave.TabIndex = 6;
			this.btnSave.Text = "&Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// dlgOpen
			// 
			this.dlgOpen.Filter = "XML files|*.xml|All files|*.*";
			// 
			// tabMain
			// 
			this.tabMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabMain.Controls.Add(this.tabDefault);
			this.tabMain.Controls.Add(this.tabXml);
			this.tabMain.Location = new System.Drawing.Point(8, 112);
			this.tabMain.Name = "tabMain";
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(599, 320);
			this.tabMain.TabIndex = 4;
			this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
			this.tabMain.TabIndexChanged += new System.EventHandler(this.tabMain_TabIndexChanged);
			// 
			// tabDefault
			// 
			this.tabDefault.BackColor = System.Drawing.Color.White;
			this.tabDefault.Controls.Add(this.btnCopyItem);
			this.tabDefault.Controls.Add(this.btnDeleteItem);
			this.tabDefault.Controls.Add(this.btnAppendChild);
			this.tabDefault.Controls.Add(this.tvwMain);
			this.tabDefault.Controls.Add(this.pnlSettings);
			this.tabDefault.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabDefault.Location = new System.Drawing.Point(4, 22);
			this.tabDefault.Name = "tabDefault";
			this.tabDefault.Size = new System.Drawing.Size(591, 294);
			this.tabDefault.TabIndex = 0;
			this.tabDefault.Text = "Default";
			// 
			// btnCopyItem
			// 
			this.btnCopyItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCopyItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCopyItem.Location = new System.Drawing.Point(192, 268);
			this.btnCopyItem.Name = "btnCopyItem";
			this.btnCopyItem.Size = new System.Drawing.Size(84, 20);
			this.btnCopyItem.TabIndex = 22;
			this.btnCopyItem.Text = "Copy item";
			this.btnCopyItem.Click += new System.EventHandler(this.btnCopyItem_Click);
			// 
			// btnDeleteItem
			// 
			this.btnDeleteItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDeleteItem.Location = new System.Drawing.Point(96, 268);
			this.btnDeleteItem.Name = "btnDeleteItem";
			this.btnDeleteItem.Size = new System.Drawing.Size(92, 20);
			this.btnDeleteItem.TabIndex = 21;
			this.btnDeleteItem.Text = "Delete item";
			this.btnDeleteItem.Click += new System.EventHandler(this.btnDeleteItem_Click);
			// 
			// btnAppendChild
			// 
			this.btnAppendChild.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAppendChild.Enabled = false;
			this.btnAppendChild.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAppendChild.Location = new System.Drawing.Point(4, 268);
			this.btnAppendChild.Name = "btnAppendChild";
			this.btnAppendChild.Size = new System.Drawing.Size(88, 20);
			this.btnAppendChild.TabIndex = 20;
			this.btnAppendChild.Text = "Append child";
			this.btnAppendChild.Click += new System.EventHandler(this.btnAppendChild_Click);
			// 
			// tabXml
			// 
			this.tabXml.BackColor = System.Drawing.Color.White;
			this.tabXml.Controls.Add(this.txtXML);
			this.tabXml.Location = new System.Drawing.Point(4, 22);
			this.tabXml.Name = "tabXml";
			this.tabXml.Size = new System.Drawing.Size(591, 294);
			this.tabXml.TabIndex = 1;
			this.tabXml.Text = "Xml";
			// 
			// txtXML
			// 
			this.txtXML.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtXML.BackColor = System.Drawing.Color.Gainsboro;
			this.txtXML.Location = new System.Drawing.Point(4, 4);
			this.txtXML.Multiline = true;
			this.txtXML.Name = "txtXML";
			this.txtXML.ReadOnly = true;
			this.txtXML.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtXML.Size = new System.Drawing.Size(583, 284);
			this.txtXML.TabIndex = 0;
			this.txtXML.Text = "";
			// 
			// lblDesc
			// 
			this.lblDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDesc.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDesc.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblDesc.Location = new System.Drawing.Point(16, 434);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(407, 32);
			this.lblDesc.TabIndex = 19;
			// 
			// imlIcons
			// 
			this.imlIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imlIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imlIcons.TransparentColor = System.Drawing.Color.White;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(616, 470);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.tabMain);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.panel3);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PhoneControl.NET Configurator";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.panel3.ResumeLayout(false);
			this.pnlSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spnValue)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdAttribs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsAttribs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tblAttribs)).EndInit();
			this.tabMain.ResumeLayout(false);
			this.tabDefault.ResumeLayout(false);
			this.tabXml.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Builds the tree once the form loads, after the constructor has loaded the
			// configuration document.
			SetupTreeView();
		}

		private void InitTooltips()
		{
			// Replaces the designer tooltips with localized ones; a key missing from the resources
			// leaves an empty tooltip.
			this.ttpMain.SetToolTip(this.btnSave,GetResString("btnSaveTT"));
			this.ttpMain.SetToolTip(this.btnExit,GetResString("btnExitTT"));
			this.ttpMain.SetToolTip(this.btnSelInput,GetResString("btnSelInputTT"));
			this.ttpMain.SetToolTip(this.lblDesc,GetResString("lblDescTT"));
			this.ttpMain.SetToolTip(this.spnValue,GetResString("spnValueTT"));
			this.ttpMain.SetToolTip(this.cboOptions,GetResString("cboOptionsTT"));
			this.ttpMain.SetToolTip(this.txtContent,GetResString("txtContentTT"));
			this.ttpMain.SetToolTip(this.btnFile,GetResString("btnFileTT"));
			this.ttpMain.SetToolTip(this.grdAttribs,GetResString("grdAttribsTT"));
			this.ttpMain.SetToolTip(this.tvwMain,GetResString("tvwMainTT"));
			this.ttpMain.SetToolTip(this.txtXML,GetResString("txtXMLTT"));
		}

		private void InitText()
		{
			this.btnExit.Text = GetResString("btnExit");
			this.btnSave.Text = GetResString("btnSave");
			this.tabMain.TabPages[0].Text = GetResString("tabMain1");
			this.tabMain.TabPages[1].Text = GetResString("tabMain2");
			this.grdAttribs.CaptionText = GetResString("grdAttribs");
			this.lblText2.Text = GetResString("lblContent");
			this.colName.Caption = GetResString("colName");
			this.colValue.Caption = GetResString("colValue");
			this.btnAppendChild.Text = GetResString("btnAppendChild");
			this.btnDeleteItem.Text = GetResString("btnDeleteItem");
			this.btnCopyItem.Text = GetResString("btnCopyItem");
			
			// The menu items reuse the button keys, so the tree menu and the buttons carry the
			// same texts.
			this.mnuInsert.Text = GetResString("btnAppendChild");
			this.mnuDelete.Text = GetResString("btnDeleteItem");
			this.mnuCopy.Text = GetResString("btnCopyItem");
		}

		private void SetupTreeView()
		{
			this.Cursor = Cursors.WaitCursor;
			// The rebuild replaces every tree node, so the current one is found again by its path.
			string sPath = (m_oCurTreeNode != null ? m_oCurTreeNode.FullPath : null);
			m_oCurTreeNode = null;
			try
			{
				// The root label gets the root's id attribute appended through GetNameWithId, as
				// every other element does in AddNode.
				XmlNode oAttr = m_oXMLCfg.DocumentElement.Attributes.GetNamedItem("id");
				string sName = GetNameWithId(m_oXMLCfg.DocumentElement.Name,(oAttr == null ? null : oAttr.InnerText));
				tvwMain.Nodes.Clear(); // start with empty tree..
				tvwMain.Nodes.Add(new TreeNode(sName));
				TreeNode oNode = tvwMain.Nodes[0];
				// AddNode fills the whole tree below the root recursively before the root is
				// tagged and expanded.
				AddNode(m_oXMLCfg.DocumentElement,oNode);
				// tag current node
				oNode.Tag = m_oXMLCfg.DocumentElement;
				if (tvwMain.Nodes.Count > 0)
				{
					// expand first "level" node
					tvwMain.Nodes[0].Expand();
				}
				// Selecting the node again raises AfterSelect, which refills the content box and
				// grid from the rebuilt node.
				if (sPath != null)
				{
					this.FindNode(tvwMain.Nodes[0],sPath);
				}
			}
			catch (Exception) 
			{
			}
			// A document without a root element, such as one left by a failed load, throws inside
			// the try; the tree stays empty and the cursor is still reset.
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Walks the XML depth first and adds one tree node per element child, skipping text and
		/// comment nodes; each node carries its XmlNode in Tag. Because the tree is sorted, labels
		/// appear alphabetically, not in document order. Example: if "Key" is at index 2 of
		/// m_sIconNames, its nodes use image 3.
		/// </summary>
		private void AddNode(XmlNode pi_oXmlNode, TreeNode pi_oTreeNode)
		{
			if (pi_oXmlNode.HasChildNodes)
			{
				XmlNode oXmlNode;
				TreeNode oTreeNode;
				XmlNodeList oNodeList = pi_oXmlNode.ChildNodes;
				for (int i= 0;i <= oNodeList.Count - 1;i++)
				{
					oXmlNode = pi_oXmlNode.ChildNodes[i];
					if (oXmlNode.NodeType == XmlNodeType.Element)
					{
						int iIndex = m_sIconNames.IndexOf(oXmlNode.Name);
						XmlNode oAttr = oXmlNode.Attributes.GetNamedItem("id");
						string sName = GetNameWithId(oXmlNode.Name,(oAttr == null ? null : oAttr.InnerText));
						if (iIndex == -1)
						{
							oTreeNode = new TreeNode(sName,0,0);
						}
						else
						{
							oTreeNode = new TreeNode(sName,iIndex + 1,iIndex + 1);
						}
						// tag the node
						oTreeNode.Tag = oXmlNode;
						pi_oTreeNode.Nodes.Add(oTreeNode);
						AddNode(oXmlNode,oTreeNode);
					}
				}
			}
		}

		/// <summary>
		/// Searches depth first for the first node whose FullPath (labels joined by "/") equals the
		/// given path and selects it. Siblings with the same element name and no id share one path,
		/// so the first in tree order always wins. Returns false when nothing matches, leaving the
		/// selection as it was.
		/// </summary>
		private bool FindNode(TreeNode pi_oTreeNode,string pi_sPath)
		{
			TreeNode oNode;
			// The root itself is compared too: the loop below compares its children only.
			if (pi_oTreeNode.Parent == null && pi_sPath == pi_oTreeNode.FullPath)
			{
				tvwMain.SelectedNode = pi_oTreeNode;
				return true;
			}
			for (int i = 0;i <= pi_oTreeNode.Nodes.Count - 1;i++)
			{
				oNode = pi_oTreeNode.Nodes[i];
				if (pi_sPath == oNode.FullPath)
				{
					tvwMain.SelectedNode = oNode;
					oNode.Expand();
					oNode.EnsureVisible();
					return true;
				}
				if (FindNode(oNode,pi_sPath)) 
				{
					return true; 
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the tree label: "Key" with id "F1" gives "Key  [F1]" with two spaces; a null id
		/// leaves the name unchanged, while an empty id gives "Key  []".
		/// </summary>
		private string GetNameWithId(string pi_sName, string pi_sId)
		{
			if  (pi_sId != null)
			{
				pi_sName += "  [" + pi_sId + "]";
			}
			return pi_sName;
		}

		private void tvwMain_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Pending edits belong to the node that is still current, so they are written here before
		/// AfterSelect moves m_oCurTreeNode to the new node.
		/// </summary>
		private void tvwMain_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (Valid == true)
			{
				UpdateData();
				Valid = false;
			}
		}

		private void tvwMain_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if (tvwMain.SelectedNode != null)
			{
				m_oCurTreeNode = tvwMain.SelectedNode;
				// Every node carries its XmlNode in Tag, the root included, as set by
				// SetupTreeView.
				XmlNode oNode = (XmlNode)m_oCurTreeNode.Tag;
				// The path is built from XML element names, not tree labels: a Key under KeyMap
				// under the root Config gives "/Config/KeyMap/Key".
				string sPath = GetPathFromNode(oNode); // get full path from treenode
				this.SetupContextMenu(sPath,oNode.InnerText,false); // setup tree context menu
				if (oNode != null)
				{
					// Content is only shown for a leaf or for an element whose first child is
					// text; UpdateData uses the same test, so an element with child elements keeps
					// its content.
					if ((oNode.HasChildNodes == false) || (oNode.HasChildNodes == true && oNode.FirstChild.NodeType == XmlNodeType.Text))
					{
						this.txtContent.Text = oNode.InnerText;
					}
					else
					{
						this.txtContent.Text = "";
					}
					// Setting txtContent.Text just raised TextChanged, which set Valid; clearing
					// it keeps a mere selection from counting as an edit.
					Valid = false;
					this.dsAttribs.Tables[0].Rows.Clear(); // clear the datagrid
					// update attributes grid
					string sAttr;
					string sValue;
					foreach (XmlAttribute oAttribute in oNode.Attributes)
					{
						sAttr = oAttribute.Name;
						sValue = oAttribute.InnerText;
						if (sValue == null)
						{
							sValue = "";
						}
						// One grid row per attribute of the selected element, as name and value.
						this.dsAttribs.Tables[0].Rows.Add(new string[]{sAttr,sValue});
					}
				}
			}
			// SetupContextMenu may set the combo box or spin box, and their change events set
			// Valid; clearing it again means only later user input counts.
			Valid = false;

			// The root element can be neither deleted nor copied, so those commands are disabled
			// for it.
			if ((m_oCurTreeNode != null) && (m_oCurTreeNode == this.tvwMain.Nodes[0]))
			{
				this.mnuDelete.Enabled = false;
				this.mnuCopy.Enabled = false;
				this.btnCopyItem.Enabled = false;
				this.btnDeleteItem.Enabled = false;
			}
			else
			{
				this.mnuDelete.Enabled = true;
				this.mnuCopy.Enabled = true;
				this.btnCopyItem.Enabled = true;
				this.btnDeleteItem.Enabled = true;
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Walks parent links up to the element just below the document node, prefixing "/" and
		/// each name. Returns null for a null node.
		/// </summary>
		private string GetPathFromNode(XmlNode pi_oNode)
		{
			string sPath = null;
			XmlNode oNode = pi_oNode;
			while (oNode != null)
			{
				sPath = "/" + oNode.Name + sPath;
				oNode = oNode.ParentNode;
				if ((oNode == null) || (oNode.Name == "#document")) break;
			}
			return sPath;
		}

		/// <summary>
		/// Looks up the definition node for the given path, sets the description label and the
		/// append menu from it, then sets up the editor controls or, for a grid right-click, the
		/// grid menu. Returns true only when a value menu for a grid cell was built, which tells
		/// grdAttribs_MouseDown not to start editing the cell.
		/// </summary>
		private bool SetupContextMenu(string pi_sTag,string pi_sValue, bool pi_fIsGrid)
		{
			string sDesc = null;
			int iCount = 0;
			XmlNode oNode = null;
			XmlNodeList oNodeList = null;
			try
			{
				// get description, childs and attributes from xml node + culture information
				string sCulture = m_oCurCulture.Name; // start with current culture
				// The leading "/" is removed so the path is searched below a Culture element, e.g.
				// "descendant::Culture[@id='de-DE']/Config/KeyMap". On no match the Culture with
				// an empty id is tried; the loop runs at most twice.
				while ((oNode = m_oXMLTags.SelectSingleNode(string.Format("descendant::Culture[@id='{0}']/{1}",sCulture,pi_sTag.Substring(1)))) == null)
				{
					// no match, try default and try again
					if (sCulture != "")
					{
						sCulture = "";
					}
					else
					{
						break;
					}
				}
				if (oNode != null)
				{
					// format description and limit to 2 lines
					sDesc = oNode.InnerText;
					if (sDesc != "")
					{
						// Keeps only the text before the first line break (CRLF or LF), if there is one.
						int iPos = sDesc.IndexOfAny("\r\n".ToCharArray());
						if (iPos > -1)
						{
							sDesc = sDesc.Substring(0,iPos);
						}
					}
					// save child nodes for context menu
					oNodeList = oNode.ChildNodes;
				}
			}
			catch (Exception) {}

			// Now setup context menu
			mnuPopupAppend.MenuItems.Clear(); // tree menu
			if (oNodeList != null && oNodeList.Count > 0)
			{
				foreach (XmlNode item in oNodeList)
				{
					if (item.NodeType == XmlNodeType.Element)
					{
						// Each allowed child becomes a menu item whose text mnuFreeText_Click uses
						// as the new element's name.
						mnuPopupAppend.MenuItems.Add(new MenuItem(item.Name,new EventHandler(mnuFreeText_Click)));
						iCount ++;
					}
				}
				if (m_fFreeText) 
				{
					mnuPopupAppend.MenuItems.Add(new MenuItem("-"));
				}
			}
			this.lblDesc.Text = sDesc;

			// In free-text mode a "Free text" item is always offered, and the enabled state of the
			// append menu and button is left as it was.
			if (m_fFreeText)
			{
				mnuPopupAppend.MenuItems.Add(new MenuItem(m_sFreeText,new EventHandler(mnuFreeText_Click)));
			}
			else
			{
				if (oNodeList == null || iCount	== 0)
				{
					this.mnuInsert.Enabled = false;
					this.btnAppendChild.Enabled = false;
				}
				else
				{
					this.mnuInsert.Enabled = true;
					this.btnAppendChild.Enabled = true;
				}
			}
			mnuInsert.MenuItems.Clear();
			// The append items are merged into the tree menu's Append child entry, so the context
			// menu and the button's popup offer the same list.
			mnuInsert.MergeMenu(mnuPopupAppend);

			if (oNode != null)
			{
				// Outside free-text mode the grid shows only when the definition node has
				// attributes and the first one is not a "__" special attribute; a definition whose
				// first attribute is __options hides the grid.
				this.grdAttribs.Visible = (m_fFreeText ? true : (oNode.Attributes.Count > 0 && !oNode.Attributes[0].Name.StartsWith("__")));

				// Here we walk through all attributes and setup the form values
				// Special attributes are prefixed with two underscores.
				iCount = 0;
				XmlAttributeCollection oAttr = null;
				try
				{
					oAttr = oNode.Attributes;
				}
				catch (Exception) {}

				// SetupControls shows the plain text box; special attributes below may then
				// replace it. A grid right-click skips this so the panel editor stays as it is.
				if (!pi_fIsGrid)
				{
					this.SetupControls();
				}

				// grid menu
				mnuPopupGrid.MenuItems.Clear();
				if (oAttr != null && oAttr.Count > 0)
				{
					// special case: a selection list should be opened
					// and the row number is valid otherwise no action in this step
					if(m_oHitTestInfo != null && 
						m_oHitTestInfo.Column == 1 && 
						pi_fIsGrid != false)
					{
						if (m_oHitTestInfo.Row < this.dsAttribs.Tables[0].Rows.Count)
						{
							try
							{
								// The clicked row's attribute name picks the definition attribute
								// of the same name; a value like "select::A|B" turns into a menu
								// with A and B. A name not in the definition throws, is caught,
								// and the method returns false.
								string sAttrib = this.dsAttribs.Tables[0].Rows[m_oHitTestInfo.Row]["Name"].ToString();
								if (sAttrib != null && sAttrib != "")
								{
									// reset menu
									this.mnuPopupGrid.MenuItems.Clear();
									//Force sub list
									bool fSuccess = this.EvalOptions("options",oNode.Attributes.GetNamedItem(sAttrib).InnerText, pi_sValue, true);
									return fSuccess ;
								}
							}
							catch (Exception) {}
						}
						else
						{
							// A row index past the table, such as the grid's empty new-row line,
							// builds no menu.
							return false;
						}
					}
					else
					{
						// Process all attributes
						foreach (XmlAttribute oAttribute in oAttr)
						{
							if (oAttribute.Name.StartsWith("__") == false)
							{
								// skip already available attributes
								if (this.IsAttributeInCollection(oAttribute.Name.ToString()) == false)
								{
									// Offers every ordinary definition attribute not yet in the
									// grid; mnuAttribs_Click adds the chosen one as a row.
									mnuPopupGrid.MenuItems.Add(new MenuItem(oAttribute.Name,new EventHandler(mnuAttribs_Click)));
									iCount ++;
								}
							}
							else
							{
								// special attribute: setup the matching control
								this.txtContent.Visible = false;
								// The "__" prefix is removed, e.g. "__options" becomes "options",
								// which is the only name EvalOptions acts on; the text box is
								// hidden first so EvalOptions can show the right editor.
								this.EvalOptions(oAttribute.Name.Substring(2), oAttribute.InnerText, pi_sValue, false);
							}
						}
						return false;
					}
				}
			}
			else
			{
				// enable value menu item:
				this.grdAttribs.Visible = m_fFreeText;
				// Without a definition node the element gets the plain text box, and the grid
				// shows only in free-text mode.
				this.SetupControls();
			}
			return false;
		}

		private void SetupControls()
		{
			this.txtContent.Visible = true;
			// The text box fills the panel from its left edge with a 2-pixel margin: client width
			// 299 with Left 64 gives 233. The combo and spin boxes take the same width.
			this.txtContent.Width = this.pnlSettings.ClientSize.Width - this.txtContent.Left - 2;
			this.btnFile.Visible = false;
			this.cboOptions.Visible = false;
			this.cboOptions.Width = this.txtContent.Width;
			this.spnValue.Visible = false;
			this.spnValue.Width = this.txtContent.Width;
		}

		/// <summary>
		/// Parses an option value "type::a|b|c" and shows a matching editor in the panel, or fills
		/// the grid value menu when pi_fIsGrid is set. Returns true only when grid menu items were
		/// added. An empty value or an attribute other than "options" does nothing and returns
		/// false.
		/// </summary>
		private bool EvalOptions(string pi_sAttrib, string pi_sValue, string pi_sSelValue, bool pi_fIsGrid)
		{
			bool fSuccess = false;
			if (pi_sValue != null && pi_sValue != "")
			{
				string sValue = pi_sValue;
				if (!pi_fIsGrid)
				{
					this.cboOptions.Items.Clear();
				}
				if (pi_sAttrib.ToLower() == "options")
				{
					// "value::0|100|5" gives type "value" and options 0, 100 and 5; for file types
					// the whole remainder after "::" is kept in sValue as the dialog filter.
					string sType = sValue.Substring(0,sValue.IndexOf("::"));
					sValue = sValue.Substring(sValue.IndexOf("::") + 2);
					string[] sOptions = sValue.Split(@"|".ToCharArray());

					// first parameter: number/range
					switch (sType.ToLower())
					{
						case "select":
							// populate controls from array options
							string[] sNodeOptions;
							string sItem;
							// A leading "&" refers to the configuration itself: "&Key|id" lists
							// the id attribute of every Key element through GetNodesCollection.
							if (sOptions[0].StartsWith("&"))
							{
								// resolve referenced options list
								sNodeOptions = GetNodesCollection(sOptions[0].Substring(1),sOptions[1]);
								if (sNodeOptions != null)
								{
									if (!pi_fIsGrid)
									{
										cboOptions.Items.AddRange(sNodeOptions);
									}
									else
									{
										foreach(string sTmp in sNodeOptions)
										{
											this.mnuPopupGrid.MenuItems.Add(new MenuItem(sTmp,new EventHandler(mnuAttribs2_Click)));										
										}
										fSuccess = true;
									}
								}
							}
							else if (!pi_fIsGrid)
							{
								cboOptions.Items.AddRange(sOptions);
							}
							else
							{
								foreach(string sTmp in sOptions)
								{
									this.mnuPopupGrid.MenuItems.Add(new MenuItem(sTmp,new EventHandler(mnuAttribs2_Click)));										
								}
								fSuccess = true;
							}
							// For the grid only the menu is needed, so the panel setup below is
							// skipped.
							if (pi_fIsGrid) { break; }
							// setup control visibility
							this.cboOptions.Visible = true;
							// setup default value
							for (int i= 0;i<cboOptions.Items.Count;i++)
							{
								sItem = cboOptions.Items[i].ToString().ToUpper();
								// cut off description
								int iPos = sItem.IndexOf("\u00A0");
								if (iPos > -1)
								{
									sItem = sItem.Substring(0,iPos);
								}
								if (sItem.Equals(pi_sSelValue.ToUpper()))
								{
									cboOptions.SelectedIndex = i;
									break;
								}
							}
							break;
						case "bool":
							// initialize bool controls
							if (!pi_fIsGrid)
							{
								cboOptions.Items.AddRange(new string[]{"True","False"});
								// setup control visibility
								this.cboOptions.Visible = true;
								// setup default value
								cboOptions.SelectedIndex = (pi_sSelValue.ToLower().Equals("true")? 0: 1);
							}
							else
							{
								// handle bool grid action
								this.mnuPopupGrid.MenuItems.AddRange(new MenuItem[]{new MenuItem("True",new EventHandler(mnuAttribs2_Click)),new MenuItem("False",new EventHandler(mnuAttribs2_Click))});
								fSuccess = true;
							}
							break;
						case "color":
							if (!pi_fIsGrid)
							{
								// textbox only
								this.txtContent.Visible = true;
								// Colors are edited as text; this width uses the panel's full
								// width with no margin.
								this.txtContent.Width = this.pnlSettings.Width - this.txtContent.Left;
							}
							break;
						case "file":
							this.m_fRelPath = false;
							// file stores absolute paths and rfile stores paths relative to the
							// startup directory; the choice reaches btnFile_Click and
							// mnuAttribs2_Click through m_fRelPath.
							fSuccess = this.SelectFile(sValue,false,pi_fIsGrid);
							break;
						case "rfile":
							this.m_fRelPath = true;
							fSuccess = this.SelectFile(sValue,true,pi_fIsGrid);
							break;
						case "value":
							// spin box
							if (!pi_fIsGrid)
							{
								// setup control visibility
								this.spnValue.Visible = true;
								// setup default value
								this.spnValue.Minimum = int.Parse(sOptions[0]);
								this.spnValue.Maximum = int.Parse(sOptions[1]);
								if (sOptions.Length > 2)
								{
									this.spnValue.Increment = int.Parse(sOptions[2]);
								}
								try
								{
									// A trailing percent sign is dropped, so "75%" sets 75; a
									// value that does not parse or lies outside the range is
									// ignored and the spin box keeps its old value.
									this.spnValue.Value = int.Parse(pi_sSelValue.Replace("%",""));
								}
								catch (Exception) {}
							}
							break;
					}
				}
			}
			return fSuccess;
		}

		/// <summary>
		/// In the panel, shows the "..." button beside a narrowed text box and stores the filter in
		/// its Tag for btnFile_Click; for the grid, adds a single select-file menu item and keeps
		/// the filter in m_sFileMask. Returns true only in the grid case.
		/// </summary>
		private bool SelectFile(string pi_sValue, bool pi_fRelative,bool pi_fIsGrid)
		{
			bool fSuccess = false;
			if (!pi_fIsGrid)
			{
				//file
				this.btnFile.Visible = true;
				this.txtContent.Visible = true;
				// Leaves room for the button plus 5 pixels, the same formula pnlSettings_Resize
				// uses.
				this.txtContent.Width = this.pnlSettings.ClientSize.Width - this.txtContent.Left - this.btnFile.Width - 5;
				this.btnFile.Tag = pi_sValue;
			}
			else
			{
				// add menu item
				MenuItem oFileMenu = new MenuItem(this.GetResString("strSelectFile"),new EventHandler(mnuAttribs2_Click));
				// save filter mask for later use
				this.m_sFileMask = pi_sValue;
				this.mnuPopupGrid.MenuItems.Add(oFileMenu);
				fSuccess = true;
			}
			return fSuccess;
		}

		// Resolve options for attributes
		private string[] GetNodesCollection(string pi_sNodeName, string pi_sAttrib) 
		{
			XmlNodeList oNodes;
			string[] sNames;
			int index;
			try 
			{
				oNodes = m_oXMLCfg.SelectNodes("descendant::" + pi_sNodeName);
				if (oNodes != null && oNodes.Count > 0)
				{
					sNames = new string[oNodes.Count];
					index=0;
					foreach (XmlNode oRow in oNodes)
					{
						if (pi_sAttrib != null) 
						{
							sNames[index] = oRow.Attributes.GetNamedItem(pi_sAttrib).InnerText.ToString();
						} 
						else 
						{
							sNames[index] = oRow.Name;
						}
						index++;
					}
					return(sNames);
				}
				else 
				{
					return null;
				}
			}
			catch (Exception) 
			{
				return null;
			}
		}

		// handle onchange events for attributes and content
		private void grdAttribs_Leave(object sender, System.EventArgs e)
		{
			// Writes grid edits back to the XML node when focus leaves the grid; Valid stays set.
			if (Valid == true)
			{
				UpdateData();
			}
		}
		
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Pending edits are written to the XML node first so the save includes them.
			if (Valid == true)
			{
				UpdateData();
			}
			SaveXmlFile();
		}

		private bool SaveXmlFile()
		{
			// save the document
			try 
			{
				// Saves to the file currently loaded, which btnSelInput_Click may have changed;
				// Dirty is cleared only on success.
				m_oXMLCfg.Save(m_sCfgName);
				this.Dirty = false;
			}
			catch (System.Exception err)
			{
				MessageBox.Show(this,GetResString("strErrSave") + err.ToString(),m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
				// Returning false lets frmMain_Closing keep the form open after a failed save.
				return false;
			}
			return true;
		}

		private bool LoadXmlFile()
		{
			try 
			{
				// A fresh document replaces the old one before loading, so a failed load leaves an
				// empty document in the field; btnSelInput_Click restores the previous one.
				m_oXMLCfg = new XmlDataDocument();
				m_oXMLCfg.Load(m_sCfgName);
				m_oXMLCfg.CreateNavigator();
				XmlNode oAttr = m_oXMLCfg.DocumentElement.Attributes.GetNamedItem("allowFreeText");
				if (oAttr != null) 
				{
					m_fFreeText = ((oAttr.InnerText == "True") ? true : false);
				}
				else
				{
					m_fFreeText = false;
				}
				Dirty = false;
				tvwMain.Focus();
				return true;
			}
			catch (System.Exception)
			{
				MessageBox.Show(this,GetResString("strErrLoad"),m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Copies the content box and every grid row into the XmlNode of the current tree node,
		/// setting Dirty on each real change. Callers check Valid first; this method never clears
		/// it.
		/// </summary>
		private void UpdateData()
		{
			this.Cursor = Cursors.WaitCursor;
			if (m_oCurTreeNode != null)
			{
				XmlNode oNode = (XmlNode)m_oCurTreeNode.Tag;
				// check for text content first
				if (oNode != null)
				{
					if ((oNode.HasChildNodes == false) || (oNode.HasChildNodes == true && oNode.FirstChild.NodeType == XmlNodeType.Text))
					{
						if (oNode.InnerText != txtContent.Text)
						{
							oNode.InnerText = txtContent.Text;
							this.Dirty = true;
						}
					}
					foreach (DataRow oRow in	dsAttribs.Tables[0].Rows)
					{
						// An id row also renames the tree node, using the same label format as
						// AddNode.
						if (oRow.ItemArray[0].ToString() == "id")
						{
							string sName = GetNameWithId(oNode.Name,oRow.ItemArray[1].ToString());
							if (!m_oCurTreeNode.Text.Equals(sName))
							{
								m_oCurTreeNode.Text = sName;
								this.Dirty = true;
							}
						}
						XmlNode oAttr = oNode.Attributes.GetNamedItem(oRow.ItemArray[0].ToString());
						if (oAttr != null)
						{
							// Only a changed value is written, so an unchanged grid does not mark
							// the document dirty.
							if (oAttr.InnerText != oRow.ItemArray[1].ToString())
							{
								oAttr.InnerText = oRow.ItemArray[1].ToString();
								this.Dirty = true;
							}
						}
						else
						{
							// maybe changed..
							if (oRow.ItemArray[0] != null)
							{
								try
								{
									// A row whose name is not yet an attribute, e.g. one added
									// through the grid menu, becomes a new attribute; VerifyName
									// rejects names XML cannot take and a message names the row.
									XmlAttribute oNewAttr = m_oXMLCfg.CreateAttribute(XmlConvert.VerifyName(oRow.ItemArray[0].ToString()));
									oNewAttr.InnerText = oRow.ItemArray[1].ToString();
									oNode.Attributes.Append(oNewAttr);
								}
								catch (Exception)
								{
									MessageBox.Show(this,GetResString("strErrName") + oRow.ItemArray[0].ToString(),m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
								}
							}
							// Dirty is set for a new row even when creating the attribute failed.
							this.Dirty = true;
						}
					}
				}
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Shows m_oInput modally with the given prompt and start text and returns the entered text
		/// on OK, or null otherwise; a null prompt keeps the prompt of the previous call.
		/// </summary>
		private string Input(string pi_sPrompt, string pi_sText)
		{
			if (pi_sPrompt != null)
			{
				this.m_oInput.Prompt = pi_sPrompt;
			}
			this.m_oInput.Input = pi_sText;
			if (this.m_oInput.ShowDialog(this) == DialogResult.OK)
			{
				return m_oInput.Input;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// A null name, as from a cancelled input, does nothing. Spaces, colons and dots are
		/// removed first, so "Key Map 2.0" becomes "KeyMap20".
		/// </summary>
		private void AppendItem(string pi_sName)
		{
			if (pi_sName != null)
			{
				string sElementName = pi_sName.Replace(" ","");
				sElementName = sElementName.Replace(":","");
				sElementName = sElementName.Replace(".","");
				XmlNode oTmpNode;
				try
				{
					// VerifyName refuses what XML cannot take as a name, such as a leading digit.
					oTmpNode = m_oXMLCfg.CreateElement(XmlConvert.VerifyName(sElementName));
				}
				catch (Exception)
				{
					MessageBox.Show(this,GetResString("strErrName") + sElementName,m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
				((XmlNode)m_oCurTreeNode.Tag).AppendChild(oTmpNode);
				this.Dirty = true;
				// The parent's path is taken before the rebuild discards every tree node, and the
				// parent is then selected again by that path.
				string sPath = m_oCurTreeNode.FullPath;
				this.SetupTreeView();
				this.FindNode(tvwMain.Nodes[0],sPath);
			}
		}

		private void mnuDelete_Click(object sender, System.EventArgs e)
		{
			this.DeleteItem();
		}

		private void DeleteItem()
		{
			if (m_oCurTreeNode != null && m_oCurTreeNode != this.tvwMain.Nodes[0])
			{
				XmlNode oTmpNode = (XmlNode)this.tvwMain.SelectedNode.Tag;
				oTmpNode.ParentNode.RemoveChild(oTmpNode);
				this.Dirty = true;
				// After deleting, the previous sibling in tree order is selected, or the parent
				// when the node was first.
				TreeNode oSelNode = (m_oCurTreeNode.PrevNode != null ? m_oCurTreeNode.PrevNode : m_oCurTreeNode.Parent);
				string sPath = oSelNode.FullPath;
				this.SetupTreeView();
				this.FindNode(tvwMain.Nodes[0],sPath);
			}
		}

		// Get a path relative to current startup dir (to allow portable installations)
		private string GetRelPath(string pi_sFilename)
		{
			if (pi_sFilename.ToLower().StartsWith(Application.StartupPath.ToLower()))
			{
				return pi_sFilename.Substring(Application.StartupPath.Length+1,pi_sFilename.Length-Application.StartupPath.Length-1);
			}
			return pi_sFilename;
		}

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			this.CopyItem();
		}

		/// <summary>
		/// Inserts a deep clone directly after the original in the same parent and rebuilds the
		/// tree. The clone has the same label as the original, so the reselection by path lands on
		/// whichever comes first in tree order.
		/// </summary>
		private void CopyItem()
		{
			if (m_oCurTreeNode != null && m_oCurTreeNode != this.tvwMain.Nodes[0])
			{
				XmlNode oTmpNode = (XmlNode)m_oCurTreeNode.Tag;
				((XmlNode)this.tvwMain.SelectedNode.Tag).ParentNode.InsertAfter(oTmpNode.CloneNode(true),oTmpNode);
				this.Dirty = true;
				this.SetupTreeView();
			}
		}

		private void tvwMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Right-clicking selects the node under the cursor so the context menu acts on it;
				// empty space clears the selection.
				tvwMain.SelectedNode = tvwMain.GetNodeAt(e.X,e.Y);
			}
		}

		private void tvwMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.F5)
			{
				// F5 rebuilds the tree from the in-memory document; Delete removes the current
				// element as the Delete item command does.
				SetupTreeView();
				e.Handled = true;
			}
			if (e.KeyCode == System.Windows.Forms.Keys.Delete)
			{
				DeleteItem();
				e.Handled = true;
			}
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// an edit not yet written, e.g. a value picked in the combo box, is a change too
			if (Valid == true)
			{
				UpdateData();
			}
			if (Dirty == true)
			{
				// A Yes answer closes without saving, No saves first and keeps the form open if
				// saving fails, and Cancel keeps the form open.
				DialogResult oResult = MessageBox.Show(this,GetResString("strQuit"),m_sAppName,MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
				if (oResult == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
				if (oResult == DialogResult.No)
				{
					if (!SaveXmlFile())
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void mnuFreeText_Click(object sender, System.EventArgs e)
		{
			if (m_oCurTreeNode != null)
			{
				// The menu text decides: the free-text item asks for a name, and any other item's
				// text is itself the new element's name.
				if ((sender as MenuItem).Text == m_sFreeText)
				{
					this.AppendItem(this.Input(this.GetResString("strInpPrompt"),null));
				}
				else
				{
					this.AppendItem((sender as MenuItem).Text);
				}
			}
		}

		// verify if an attribute is already in the grid or not
		private bool IsAttributeInCollection(string pi_sAttrib)
		{
			foreach (DataRow oRow in	dsAttribs.Tables[0].Rows)
			{
				if (pi_sAttrib == oRow.ItemArray[0].ToString())
				{
					// match found
					return true;
				}
			}
			return false;
		}

		private void mnuAttribs_Click(object sender, System.EventArgs e)
		{
			// check value: only add values not already in table
			if (this.IsAttributeInCollection((sender as MenuItem).Text))
			{
				return;
			}
			// The new row gets only a name; the next UpdateData creates the attribute from it,
			// which is why Valid is set.
			System.Data.DataRow oTmpRow = dsAttribs.Tables[0].NewRow();
			oTmpRow["Name"] = (sender as MenuItem).Text;
			this.dsAttribs.Tables[0].Rows.Add(oTmpRow);
			this.grdAttribs.Refresh();
			Valid = true;
		}

		private void mnuAttribs2_Click(object sender, System.EventArgs e)
		{
			// user selection in value menu
			if (this.m_iCurRow != -1)
			{
				string sValue = null;
				// special handling for file list:
				// it requires a call of the file dialog window
				if ((sender as MenuItem).Text.Equals(this.GetResString("strSelectFile")))
				{
					// a selection from menu
					this.dlgOpen.Filter = this.m_sFileMask;
					if (this.dlgOpen.ShowDialog(this) == DialogResult.OK) 
					{
						if (this.m_fRelPath)
						{
							// A cancelled dialog leaves sValue null, so the row and m_iCurRow stay
							// unchanged.
							sValue = this.GetRelPath(this.dlgOpen.FileName);
						}
						else
						{
							sValue = this.dlgOpen.FileName;
						}
					}
				}
				else
				{
					// simple value menu entry: get value from menu state
					sValue = (sender as MenuItem).Text;
				}
				if (sValue != null)
				{
					System.Data.DataRow oTmpRow = this.dsAttribs.Tables[0].Rows[this.m_iCurRow];
					oTmpRow["Value"] = sValue;
					this.grdAttribs.Refresh();
					this.m_iCurRow = -1;
					// allow changes to be saved immediately!
					Valid = true;
				}
			}
		}

		private void btnSelInput_Click(object sender, System.EventArgs e)
		{
			// select other input config file
			this.dlgOpen.Filter = "XML files|*.xml|All files|*.*";
			if (dlgOpen.ShowDialog(this) == DialogResult.OK)
			{
				// A file that does not load leaves the one loaded before, and its name, in place.
				string sCfgName = this.m_sCfgName;
				XmlDocument oXMLCfg = this.m_oXMLCfg;
				this.m_sCfgName = this.dlgOpen.FileName;
				if (!this.LoadXmlFile())
				{
					this.m_sCfgName = sCfgName;
					this.m_oXMLCfg = oXMLCfg;
					return;
				}
				// The label shows the loaded path, and later saves go to this file.
				this.lblText1.Text = m_sCfgName;
				this.SetupTreeView(); // reload
			}
		}

		private void mnuPopupTree_Popup(object sender, System.EventArgs e)
		{
		
		}

		private void tabMain_TabIndexChanged(object sender, System.EventArgs e)
		{
			// TabIndexChanged follows the TabIndex property, not a switch between tabs; tab
			// switches are handled in tabMain_SelectedIndexChanged.
			this.txtXML.Text = m_oXMLCfg.InnerXml; // setup xml output
		}

		private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// handle changes before switching
			if (this.Valid)
			{
				this.UpdateData();
			}
			// save and reload, because free text may have been added..
			TabControl t = (TabControl)sender;
			// Index 1 is the Xml tab: the document is saved to memory and shown as UTF-8 text; the
			// stream grows beyond the initial 32000 bytes as needed. Any other tab rebuilds the
			// tree.
			if (t.SelectedIndex == 1)
			{
				MemoryStream oMemStream = new MemoryStream(32000);
				m_oXMLCfg.Save(oMemStream);
				this.txtXML.Text = Encoding.UTF8.GetString(oMemStream.ToArray()); // setup xml output
				return;
			}
			this.SetupTreeView();
		}

		private void cboOptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The combo writes through the text box, which UpdateData reads; text after a
			// non-breaking space is a description and is dropped.
			string sValue = cboOptions.Text;
			int iPos = sValue.IndexOf("\u00A0");
			if (iPos > -1)
			{
				this.txtContent.Text = sValue.Substring(0,iPos);
			}
			else
			{
				this.txtContent.Text = sValue;
			}
			// mark values as valid..
			this.Valid = true;
		}

		private void spnValue_ValueChanged(object sender, System.EventArgs e)
		{
			// Like the combo box, the spin box passes its value to the text box that UpdateData
			// reads.
			this.txtContent.Text =spnValue.Value.ToString();
			Valid = true;
		}

		private void btnFile_Click(object sender, System.EventArgs e)
		{
			// The filter was stored in Tag by SelectFile.
			this.dlgOpen.Filter = (string)this.btnFile.Tag;
			if (dlgOpen.ShowDialog(this) == DialogResult.OK) 
			{
				if (m_fRelPath)
				{
					this.txtContent.Text = this.GetRelPath(this.dlgOpen.FileName);
				}
				else
				{
					this.txtContent.Text = this.dlgOpen.FileName;
				}
			}
		}

		/// <summary>
		/// Keeps the editor widths in line with the panel, using the same formulas as SelectFile
		/// and SetupControls.
		/// </summary>
		private void pnlSettings_Resize(object sender, System.EventArgs e)
		{
			if (this.btnFile.Visible)
			{
				this.txtContent.Width = this.pnlSettings.ClientSize.Width - this.txtContent.Left - this.btnFile.Width - 5;
			}
			else
			{
				this.txtContent.Width = this.pnlSettings.ClientSize.Width - this.txtContent.Left - 2;
				this.cboOptions.Width = this.txtContent.Width;
				this.spnValue.Width = this.txtContent.Width;
			}
		}

		/// <summary>
		/// Leaving an editor raises Validating, which marks a pending edit even when nothing
		/// changed.
		/// </summary>
		private void spnValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Valid = true;
		}

		private void cboOptions_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Valid = true;
		}

		private void txtContent_TextChanged(object sender, System.EventArgs e)
		{
			this.Valid = true;
		}

		private void txtContent_Leave(object sender, System.EventArgs e)
		{
			// Unlike grdAttribs_Leave, this also clears Valid once the text is written.
			if (this.Valid == true)
			{
				this.UpdateData();
				Valid = false;
			}
		}

		private void txtContent_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Valid = true;
		}

		private void grdAttribs_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Valid = true;
		}

		/// <summary>
		/// Paints the spin box background and a 1-pixel RoyalBlue border over its bounds.
		/// </summary>
		private void spnValue_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// fill inner rectangle with back color
			e.Graphics.FillRectangle(new SolidBrush(spnValue.BackColor),spnValue.Bounds);
			//draw the outer border
			e.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.RoyalBlue),1),spnValue.Bounds);
		}

		private void mnuPopupGrid_Popup(object sender, System.EventArgs e)
		{
		}

		private void grdAttribs_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// HittestInfo has to be checked before  the contextmenu popups
			m_oHitTestInfo = this.grdAttribs.HitTest(new Point(e.X,e.Y));
			// Only a right-click on a grid cell while a tree node is selected builds the value
			// menu, before the context menu opens.
			if(tvwMain.SelectedNode != null &&
				(!m_oHitTestInfo.Equals(System.Windows.Forms.DataGrid.HitTestInfo.Nowhere)) &&
				e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				XmlNode oNode = (XmlNode)tvwMain.SelectedNode.Tag;
				this.m_iCurRow = m_oHitTestInfo.Row;
				if (!this.SetupContextMenu(GetPathFromNode(oNode),oNode.InnerText,true))
				{
					if (m_oHitTestInfo.Column == 1)
					{
						// start editing cell when grid is right clicked
						// but only if no submenu popup ...
						this.grdAttribs.BeginEdit(this.grdAttribs.TableStyles[0].GridColumnStyles[0],this.m_iCurRow);
					}
				}
				m_oHitTestInfo = null;
			}
		}

		private void btnDeleteItem_Click(object sender, System.EventArgs e)
		{
			this.DeleteItem();
		}

		private void btnCopyItem_Click(object sender, System.EventArgs e)
		{
			this.CopyItem();
		}

		private void btnAppendChild_Click(object sender, System.EventArgs e)
		{
			// trying this to get a synced menu
			this.mnuPopupAppend.Show(this.btnAppendChild,new Point(0,0));
		}
	}
}
