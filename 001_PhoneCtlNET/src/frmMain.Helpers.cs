/*
 * Reads per-control layout from an XML skin document into the form's custom panels and buttons,
 * and drives the AT command exchange with the phone over the serial control. SetPanelProperties
 * and SetButtonProperties look up elements under a Panels/Panel or Buttons/Button node keyed by
 * id. They keep built-in defaults for anything absent and hand font size, alignment and style
 * parsing to small converters. SendATCommand waits for any running send, then SendCOMMessage holds
 * m_oSendLock while it writes and polls m_sRecvBuffer until a final reply arrives or the
 * timer-driven timeout hits. Timeouts feed EscalateTimeout, which reports the loss, turns the tray
 * icon red and from the second level re-initialises the phone through ReInitPhone.
 */
namespace PhoneCtl.NET
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data;
	using System.Text;
	using System.Threading;
	using System.Xml;
	using System.Security.Cryptography;
	using System.Runtime.InteropServices;
	using Xheo.Licensing;
	using Microsoft.DirectX.DirectSound;
	using zPDUTools;
	using zControls;
	using Timer = System.Threading.Timer;

	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Serialises SendCOMMessage so only one command is written and awaited on the port at a
		/// time; m_fSendInProcess mirrors it for callers that poll instead of blocking.
		/// </summary>
		private readonly object m_oSendLock = new object();
		// set while a re-init runs, and for good once the window closes
		private bool m_fReInit;
		// set while the tray menu runs its message loop
		private bool m_fTrayMenuOpen;

		#region Helper Functions
		/// <summary>
		/// Applies the skin entry for one panel. Every setting starts from the default below and is
		/// replaced only when its element exists. 65535 marks position, size and radius as unset,
		/// so those properties keep their current values. pi_fCanBeHidden decides whether the
		/// Visible setting is honoured at all.
		/// </summary>
		private void SetPanelProperties(XmlDocument pi_oDoc, string pi_sPanelName, ref zControls.zPanel pi_oPanel, bool pi_fCanBeHidden)
		{
			zTools l_oTools = new zTools();
			XmlNode l_oNode = null;
			XmlElement l_oRoot = null;

			string l_sFontName = "Tahoma";
			float l_fFontSize = 20f;
			string l_sFontSize = "20";
			string l_sFontColor = "White";
			string l_sFontStyle = "Normal";
			string l_sFillColor = "Blue";
			int l_iTransparency = 255;
			// The trailing slash lets each lookup append a child path, e.g. for id pnlMain the
			// fill colour is read from descendant::Panels/Panel[@id='pnlMain']/FillColor.
			string l_sXPath = string.Format("descendant::Panels/Panel[@id='{0}']/", pi_sPanelName);
			string l_sCaption = null;
			string l_sCaptionAlign = null;
			string l_sImage = null;
			string l_sImageAlign = null;
			int l_iTop = 65535;
			int l_iLeft = 65535;
			int l_iWidth = 65535;
			int l_iHeight = 65535;
			bool l_fCustomDrawn = false;
			string l_sBackImage = null;
			string l_sZOrder = null;
			int l_iRadius = 65535;
			int l_iRadiusAdjustX = 0;
			int l_iRadiusAdjustY = 0;
			bool l_fVisible = true;
			int l_iTabIndex = -1;

			l_oRoot = pi_oDoc.DocumentElement;

			//Get Panel settings
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "FillColor"), ref l_sFillColor);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Transparency"), ref l_iTransparency);

			//Get Font
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Name"), ref l_sFontName);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Color"), ref l_sFontColor);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Size"), ref l_sFontSize);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Style"), ref l_sFontStyle);
			// Converted after all font reads, so the string default is used whether or not
			// Font/Size was present.
			l_fFontSize = ConvertFontSize(l_sFontSize);

			//Get Coordinates
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Position[@id='Top']"), ref l_iTop);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Position[@id='Left']"), ref l_iLeft);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Size[@id='Height']"), ref l_iHeight);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Size[@id='Width']"), ref l_iWidth);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Visible"), ref l_fVisible);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "ZOrder"), ref l_sZOrder);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "CustomDrawn"), ref l_fCustomDrawn);
			// Only when a node comes back for CustomDrawn is its backgroundImage attribute read.
			if(l_oNode != null)
			{
				l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("backgroundImage"), ref l_sBackImage);
			}
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Radius"), ref l_iRadius);
			if(l_oNode != null)
			{
				try
				{
					// A bad adjust attribute is logged instead of aborting the whole panel; any
					// offset not yet read stays at 0.
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("adjustX"), ref l_iRadiusAdjustX);
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("adjustY"), ref l_iRadiusAdjustY);					
				}
				catch(Exception e)
				{
					WriteLog("Settings Error: " + e.ToString());
				}
				
			}
				
			//Set it
			if(l_fCustomDrawn)
			{
				try
				{
					// A missing or unreadable background image is only logged, and the panel still
					// switches to custom drawing below without it.
					if(l_sBackImage != null)
					{
						if(m_fBuildAbsolutePath)
						{
							// Relative skin paths are resolved against the program folder, e.g.
							// Images\bg.bmp becomes StartupPath\Images\bg.bmp.
							l_sBackImage = Application.StartupPath + @"\" + l_sBackImage;
						}
						pi_oPanel.BackgndImage = new Bitmap(l_sBackImage);
					}
				}
				catch(Exception e)
				{
					WriteLog("Image not found: " + l_sBackImage + "\r\n" + e);
				}
			}
			pi_oPanel.CustomDrawn = l_fCustomDrawn;
			if(pi_fCanBeHidden)
			{
				pi_oPanel.Visible = l_fVisible;
			}
			// Position is applied only when both Top and Left were given; one coordinate alone is
			// ignored.
			if((l_iTop != 65535) && (l_iLeft != 65535))
			{
				// For any panel whose name starts with pnlSQ, the coordinates move pnlQS and the
				// panel itself keeps its location, while the size below is still applied to the
				// panel itself.
				if(pi_oPanel.Name.StartsWith("pnlSQ"))
				{
					//Special handling for SQ as here only one location setting is used for all four panels
					pnlQS.Location = new System.Drawing.Point(l_iLeft, l_iTop);
				}
				else
				{
					pi_oPanel.Location = new System.Drawing.Point(l_iLeft, l_iTop);
				}
				
			}
			// As with position, both Width and Height must be present.
			if((l_iWidth != 65535) && (l_iHeight != 65535))
			{
				pi_oPanel.Size =  new System.Drawing.Size(l_iWidth, l_iHeight);
			}
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Image"), ref l_sImage);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "ImageAlign"), ref l_sImageAlign);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Caption"), ref l_sCaption);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "CaptionAlign"), ref l_sCaptionAlign);
			// Radius and both text offsets are set together, and only when a Radius value was
			// read.
			if((l_iRadius != 65535))
			{
				pi_oPanel.Radius = l_iRadius;
				pi_oPanel.TextOffsetX = l_iRadiusAdjustX;
				pi_oPanel.TextOffsetY = l_iRadiusAdjustY;
			}
			// An absent or empty Image clears any existing image, and so does the no-image
			// keyword, which is compared case-insensitively. A path that fails to load is logged
			// and also clears it.
			if((l_sImage != null) && (l_sImage != ""))
			{
				//Image overwrites caption!
				try
				{
					if(l_sImage.ToUpper() == m_cNOIMAGE)
					{
						pi_oPanel.Image = null;
					}
					else
					{
						if(m_fBuildAbsolutePath)
						{
							l_sImage = Application.StartupPath + @"\" + l_sImage;
						}
						pi_oPanel.Image = new System.Drawing.Bitmap(l_sImage);
					}
				}
				catch(Exception e)
				{
					WriteLog("Image not found: " + l_sImage + "\r\n" + e);
					pi_oPanel.Image = null;
				}
			}
			else
			{
				pi_oPanel.Image = null;
			}
			// Caption follows the same rule as Image: an empty or absent value, or the no-caption
			// keyword, leaves the panel without text.
			if((l_sCaption != null) && (l_sCaption != ""))
			{
				if(l_sCaption.ToUpper() == m_cNOCAPTION)
				{
					pi_oPanel.Text = null;
				}
				else
				{
					pi_oPanel.Text = l_sCaption;
				}
			}
			else
			{
				pi_oPanel.Text = null;
			}
			// ZOrder 1 brings the panel forward and 0 sends it back; any other number leaves the
			// order alone. The value must parse as an integer.
			if((l_sZOrder != null) && (l_sZOrder != ""))
			{
				if(Convert.ToInt32(l_sZOrder) == 1)
				{
					pi_oPanel.BringToFront();
				}
				if(Convert.ToInt32(l_sZOrder) == 0)
				{
					pi_oPanel.SendToBack();
				}
			}
			// Runs after caption and image are set; empty values keep the panel's current
			// alignment.
			SetPanelAlignment(l_sCaptionAlign, ref pi_oPanel, true);
			SetPanelAlignment(l_sImageAlign, ref pi_oPanel, false);
			// Transparency is assigned last here, so a value above 255 makes Convert.ToByte throw
			// only after font and colours are already set. Unknown colour names from
			// Color.FromName yield a colour whose ARGB is 0 rather than an error.
			try
			{
				pi_oPanel.Font = new System.Drawing.Font(l_sFontName, l_fFontSize, GetFontStyle(l_sFontStyle));
				pi_oPanel.ForeColor = System.Drawing.Color.FromName(l_sFontColor);
				pi_oPanel.FillColor = System.Drawing.Color.FromName(l_sFillColor);
				pi_oPanel.Transparency = Convert.ToByte(l_iTransparency);
			}
			catch(Exception e)
			{
				WriteLog("SetPanelProperties: " + e.ToString());
			}

			// TabIndex is read last and assigned only when its element exists, so the default of
			// -1 is never applied.
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "TabIndex"), ref l_iTabIndex);
			if(l_oNode != null)
			{
				pi_oPanel.TabIndex = l_iTabIndex;
			}
		}

		/// <summary>
		/// Applies the skin entry for one button using the same default-then-override scheme as
		/// SetPanelProperties. It also sets focus colours, sounds, state images and an OnClick
		/// action string. Unlike panels, Visible is always applied, and a missing Image or Caption
		/// leaves the button's current image and text untouched.
		/// </summary>
		private void SetButtonProperties(XmlDocument pi_oDoc, string pi_sButtonName, ref zButton pi_oButton)
		{
			zTools l_oTools = new zTools();
			XmlNode l_oNode = null;
			XmlElement l_oRoot = null;

			string l_sFontName = "Tahoma";
			string l_sFontSize = "12";
			float l_fFontSize = 20f;
			string l_sFontColor = "White";
			string l_sFontStyle = "Normal";
			string l_sFillColor = "Blue";
			string l_sFocusFillColor = "Red";
			int l_iTransparency = 255;
			int l_iFocusTransparency = 255;
			string l_sXPath = string.Format("descendant::Buttons/Button[@id='{0}']", pi_sButtonName);
			string l_sOnClickSound = null;
			string l_sOnFocusSound = null;
			string l_sCaption = null;
			string l_sCaptionAlign = null;
			string l_sImage = null;
			string l_sImageAlign = null;
			int l_iTop = 65535;
			int l_iLeft = 65535;
			int l_iWidth = 65535;
			int l_iHeight = 65535;
			int l_iRadius = 65535;
			int l_iRadiusAdjustX = 0;
			int l_iRadiusAdjustY = 0;
			bool l_fVisible = true;
			bool l_fCustomDrawn = false;
			string l_sNormalImage = null;
			string l_sFocusedImage = null;
			string l_sClickedImage = null;
			string l_sZOrder = null;
			int l_iTabIndex = -1;
			string l_sOnClick = null;

			l_oRoot = pi_oDoc.DocumentElement;

			//If button not defined at all ... leave
			l_oNode = l_oRoot.SelectSingleNode(l_sXPath);
			// With no Button element for this id, the button keeps its designer settings entirely.
			if(l_oNode == null)
			{
				return;
			}
			l_sXPath += "/";

			//Get Button settings
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "FillColor"), ref l_sFillColor);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "FocusColor"), ref l_sFocusFillColor);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Transparency"), ref l_iTransparency);
			// Focus transparency falls back to the normal transparency unless FocusTransparency is
			// given.
			l_iFocusTransparency = l_iTransparency;
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "FocusTransparency"), ref l_iFocusTransparency);

			//Get Font settings
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Name"), ref l_sFontName);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Color"), ref l_sFontColor);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Size"), ref l_sFontSize);
			l_fFontSize = ConvertFontSize(l_sFontSize);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Font/Style"), ref l_sFontStyle);

			//Get sound settings
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "OnClickSound"), ref l_sOnClickSound);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "OnFocusSound"), ref l_sOnFocusSound);

			//Get Coordinates and size
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Visible"), ref l_fVisible);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "ZOrder"), ref l_sZOrder);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Position[@id='Top']"), ref l_iTop);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Position[@id='Left']"), ref l_iLeft);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Size[@id='Height']"), ref l_iHeight);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Size[@id='Width']"), ref l_iWidth);

			//Get Image(+alignment) & Caption(+align) which are used if button is not OwnerDrawn
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Image"), ref l_sImage);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "ImageAlign"), ref l_sImageAlign);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Caption"), ref l_sCaption);
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "CaptionAlign"), ref l_sCaptionAlign);

			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "Radius"), ref l_iRadius);
			if(l_oNode != null)
			{
				try
				{
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("adjustX"), ref l_iRadiusAdjustX);
					l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("adjustY"), ref l_iRadiusAdjustY);					
				}
				catch(Exception e)
				{
					WriteLog("Settings Error: " + e.ToString());
				}
				
			}
			/// OwnerDrawn Stuff
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "CustomDrawn"), ref l_fCustomDrawn);
			// The three state images are attributes on the CustomDrawn element and are read only
			// when a node comes back for it.
			if(l_oNode != null)
			{
				l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("normalImage"), ref l_sNormalImage);
				l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("focusedImage"), ref l_sFocusedImage);
				l_oTools.ApplySetting(l_oNode.Attributes.GetNamedItem("clickedImage"), ref l_sClickedImage);
			}

			//Button Images
			if(l_fCustomDrawn)
			{
				// A failing bitmap is logged with all three paths, and the state images after it
				// in the sequence are not loaded, so those states keep whatever they had.
				try
				{
					if(m_fBuildAbsolutePath)
					{
						if(l_sNormalImage != null)
						{
							l_sNormalImage = Application.StartupPath + @"\" + l_sNormalImage;
						}
						if(l_sFocusedImage != null)
						{
							l_sFocusedImage = Application.StartupPath + @"\" + l_sFocusedImage;
						}
						if(l_sClickedImage != null)
						{
							l_sClickedImage = Application.StartupPath + @"\" + l_sClickedImage;
						}
					}
					if((l_sNormalImage != null) && (l_sNormalImage.ToUpper() != m_cNOIMAGE))
					{
						pi_oButton.ButtonImageNormal = new Bitmap(l_sNormalImage);
					}
					if((l_sFocusedImage != null) && (l_sFocusedImage.ToUpper() != m_cNOIMAGE))
					{
						pi_oButton.ButtonImageFocused = new Bitmap(l_sFocusedImage);
					}
					if((l_sClickedImage != null) && (l_sClickedImage.ToUpper() != m_cNOIMAGE))
					{
						pi_oButton.ButtonImageClicked = new Bitmap(l_sClickedImage);
					}
				}
				catch(Exception e)
				{
					WriteLog("Image not found: " + l_sNormalImage + ", " + l_sFocusedImage + ", " + l_sClickedImage + "\r\n" + e);
				}
			}
			pi_oButton.CustomDrawn = l_fCustomDrawn;

			//Apply visible, size, coordinates
			pi_oButton.Visible = l_fVisible;
			if((l_iTop != 65535) && (l_iLeft != 65535))
			{
				pi_oButton.Location = new System.Drawing.Point(l_iLeft, l_iTop);
			}
			if((l_iWidth != 65535) && (l_iHeight != 65535))
			{
				pi_oButton.Size =  new System.Drawing.Size(l_iWidth, l_iHeight);
			}
			if((l_iRadius != 65535))
			{
				pi_oButton.Radius = l_iRadius;
				pi_oButton.TextOffsetX = l_iRadiusAdjustX;
				pi_oButton.TextOffsetY = l_iRadiusAdjustY;
			}

			//Assign non-OWnerdrawn stuff
			if((l_sImage != null) && (l_sImage != ""))
			{
				//Image overwrites caption!
				try
				{
					if(l_sImage.ToUpper() == m_cNOIMAGE)
					{
						pi_oButton.Image = null;
					}
					else
					{
						if(m_fBuildAbsolutePath)
						{
							l_sImage = Application.StartupPath + @"\" + l_sImage;
						}
						pi_oButton.Image = new System.Drawing.Bitmap(l_sImage);
					}
					
				}
				catch(Exception e)
				{
					WriteLog("Image not found: " + l_sImage + "\r\n" + e);
					pi_oButton.Image = null;
				}
			}
			if((l_sCaption != null) && (l_sCaption != ""))
			{
				if(l_sCaption.ToUpper() == m_cNOCAPTION)
				{
					pi_oButton.Text = null;
				}
				else
				{
					pi_oButton.Text = l_sCaption;
				}
				
			}
			if((l_sZOrder != null) && (l_sZOrder != ""))
			{
				if(Convert.ToInt32(l_sZOrder) == 1)
				{
					pi_oButton.BringToFront();
				}
				if(Convert.ToInt32(l_sZOrder) == 0)
				{
					pi_oButton.SendToBack();
				}
			}
			SetButtonAlignment(l_sCaptionAlign, ref pi_oButton, true);
			SetButtonAlignment(l_sImageAlign, ref pi_oButton, false);
			// Transparency and FocusTransparency are converted before the sounds. An out-of-range
			// value therefore throws and is logged, and the sound assignments after it are
			// skipped.
			try
			{
				pi_oButton.Font = new System.Drawing.Font(l_sFontName, l_fFontSize, GetFontStyle(l_sFontStyle));
				pi_oButton.ForeColor = System.Drawing.Color.FromName(l_sFontColor);
				if(l_sFocusFillColor == null)
				{
					pi_oButton.FocusFillColor = Color.Empty;
				}
				else
				{
					pi_oButton.FocusFillColor = System.Drawing.Color.FromName(l_sFocusFillColor);
				}
				pi_oButton.FillColor = System.Drawing.Color.FromName(l_sFillColor);
				pi_oButton.Transparency = Convert.ToByte(l_iTransparency);
				pi_oButton.FocusTransparency = Convert.ToByte(l_iFocusTransparency);
				// The click sound sets the sound device unconditionally. The focus sound below
				// fills it in only if it is still null, so an existing device is kept when only a
				// focus sound is configured.
				if(l_sOnClickSound != null)
				{
					if(m_fBuildAbsolutePath)
					{
						l_sOnClickSound = Application.StartupPath + @"\" + l_sOnClickSound;
					}
					pi_oButton.SoundDevice = m_oAppDevice;
					//Assign ON CLICK Sound
					pi_oButton.AssignSoundFile(l_sOnClickSound, zControls.SoundType.ClickSound);
				}
				if(l_sOnFocusSound != null)
				{
					if(m_fBuildAbsolutePath)
					{
						l_sOnFocusSound = Application.StartupPath + @"\" + l_sOnFocusSound;
					}
					if(pi_oButton.SoundDevice == null)
					{
						pi_oButton.SoundDevice = m_oAppDevice;
					}
					//Assign ON FOCUS Sound
					pi_oButton.AssignSoundFile(l_sOnFocusSound, zControls.SoundType.FocusSound);
				}
			}
			catch(Exception e)
			{
				WriteLog("SetButtonProperties: " + e.ToString());
			}
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "TabIndex"), ref l_iTabIndex);
			if(l_oNode != null)
			{
				pi_oButton.TabIndex = l_iTabIndex;
			}
			// The OnClick text is stored in Tag for the click handling to interpret; buttons
			// without it keep their previous Tag.
			l_oNode = l_oTools.ApplySetting(l_oRoot.SelectSingleNode(l_sXPath + "OnClick"), ref l_sOnClick);
			if (l_oNode != null)
			{
				pi_oButton.Tag = l_sOnClick;
			}
			// Every configured button takes the form-wide animation flag, whatever the skin holds.
			pi_oButton.AnimateOnClick = m_fAnimateOnClick;
		}


		/// <summary>
		/// Cuts the value at the first '.' or ',', so both separator styles parse the same way on
		/// any culture. For example, "15.75" and "15,75" both become "15" and return 15f, and "12"
		/// returns 12f. The fraction is dropped, not rounded, and null or empty input gives 12f.
		/// </summary>
		private float ConvertFontSize(string pi_sSize)
		{
			//This is a stupid conversion routine!!!
			//It is here because some settings which use a float value for
			//fontsize contain a seperator in system specific format (e.g. 15,75)
			//whereas other settings are without (e.g. 12)

			string sFontSize = pi_sSize;
			if((sFontSize != null) && (sFontSize != ""))
			{
				if(sFontSize.IndexOf(".") > -1)
				{
					sFontSize = sFontSize.Substring(0, sFontSize.IndexOf("."));
				}
				if(sFontSize.IndexOf(",") > -1)
				{
					sFontSize = sFontSize.Substring(0, sFontSize.IndexOf(","));
				}
				return Convert.ToSingle(Convert.ToDouble(sFontSize));
			}
			return 12f;
		}

		/// <summary>
		/// Sets TextAlign when pi_fTextAlign is true, otherwise ImageAlign. A null or empty value
		/// keeps the current alignment, and an exception from the assignment is logged rather than
		/// passed on.
		/// </summary>
		private void SetButtonAlignment(string pi_sAlignment, ref zButton pi_oButton, bool pi_fTextAlign)
		{
			//Handler for alignment setting
			if((pi_sAlignment == null) || (pi_sAlignment == ""))
			{
				return;
			}
			try
			{
				if(pi_fTextAlign)
				{
					pi_oButton.TextAlign = TranslateAlignment(pi_sAlignment);
				}
				else
				{
					pi_oButton.ImageAlign = TranslateAlignment(pi_sAlignment);
				}
			}
			catch(Exception)
			{
				WriteLog("Wrong Button alignment: " + pi_sAlignment);
			}
		}

		/// <summary>
		/// Panel counterpart of SetButtonAlignment, with the same rules.
		/// </summary>
		private void SetPanelAlignment(string pi_sAlignment, ref zPanel pi_oPanel, bool pi_fTextAlign)
		{
			//Handler for alignment setting
			if((pi_sAlignment == null) || (pi_sAlignment == ""))
			{
				return;
			}
			try
			{
				if(pi_fTextAlign)
				{
					pi_oPanel.TextAlign = TranslateAlignment(pi_sAlignment);
				}
				else
				{
					pi_oPanel.ImageAlign = TranslateAlignment(pi_sAlignment);
				}
			}
			catch(Exception)
			{
				WriteLog("Wrong Panel alignment: " + pi_sAlignment);
			}
		}

		/// <summary>
		/// List box counterpart of SetButtonAlignment, with the same rules.
		/// </summary>
		private void SetPBAlignment(string pi_sAlignment, ref zListbox pi_oPanel, bool pi_fTextAlign)
		{
			//Handler for alignment setting
			if((pi_sAlignment == null) || (pi_sAlignment == ""))
			{
				return;
			}
			try
			{
				if(pi_fTextAlign)
				{
					pi_oPanel.TextAlign = TranslateAlignment(pi_sAlignment);
				}
				else
				{
					pi_oPanel.ImageAlign = TranslateAlignment(pi_sAlignment);
				}
			}
			catch(Exception)
			{
				WriteLog("Wrong Phonebook alignment: " + pi_sAlignment);
			}
		}

		/// <summary>
		/// Matches the nine ContentAlignment names case-insensitively, e.g. "middleCenter" gives
		/// MiddleCenter. Any other name yields the value 0, which the caller then assigns. Callers
		/// filter out null and empty values first, since ToUpper on null would throw.
		/// </summary>
		private ContentAlignment TranslateAlignment(string pi_sAlignment)
		{
			switch(pi_sAlignment.ToUpper())
			{
				case "TOPLEFT":		return ContentAlignment.TopLeft;
				case "TOPCENTER":	return ContentAlignment.TopCenter;
				case "TOPRIGHT":	return ContentAlignment.TopRight;
				case "MIDDLELEFT":	return ContentAlignment.MiddleLeft;
				case "MIDDLECENTER":	return ContentAlignment.MiddleCenter;
				case "MIDDLERIGHT":	return ContentAlignment.MiddleRight;
				case "BOTTOMLEFT":	return ContentAlignment.BottomLeft;
				case "BOTTOMCENTER":	return ContentAlignment.BottomCenter;
				case "BOTTOMRIGHT":	return ContentAlignment.BottomRight;
				default:
				return 0;
			}
		}

		/// <summary>
		/// Matching is case-insensitive and recognises only a single style. A combined value such
		/// as "Bold, Italic" falls to the default Regular, as does any unknown name.
		/// </summary>
		private System.Drawing.FontStyle GetFontStyle(string pi_sFontStyleName)
		{
			switch(pi_sFontStyleName.ToLower())
			{
				case "regular":
				case "normal":
					return FontStyle.Regular;
				case "bold":
					return FontStyle.Bold;
				case "italic":
					return FontStyle.Italic;
				case "underline":
					return FontStyle.Underline;
				case "strikeout":
					return FontStyle.Strikeout;
				default:
					return FontStyle.Regular;
			}
		}

		/// <summary>
		/// The TripleDES key is the 16-byte MD5 digest of m_cCRYKEY's ASCII bytes, and ECB mode
		/// needs no IV. EncryptString and DecryptString therefore build the same cipher
		/// independently and round-trip each other's output. Input is encoded as ASCII, so
		/// characters outside it become '?' before encryption.
		/// </summary>
		private static string EncryptString(string pi_sText)
		{
			//Encode a string - retval is base64
			MD5CryptoServiceProvider l_oMD5Hasher;
			TripleDESCryptoServiceProvider l_oDESCrypto;
			byte[] l_oData;

			l_oMD5Hasher = new MD5CryptoServiceProvider();
			l_oDESCrypto = new TripleDESCryptoServiceProvider();
			l_oDESCrypto.Key = l_oMD5Hasher.ComputeHash(Encoding.ASCII.GetBytes(m_cCRYKEY));
			l_oDESCrypto.Mode = System.Security.Cryptography.CipherMode.ECB;

			l_oData = Encoding.ASCII.GetBytes(pi_sText);

			return Convert.ToBase64String(l_oDESCrypto.CreateEncryptor().TransformFinalBlock(l_oData, 0, l_oData.Length));
		}

		/// <summary>
		/// Inverse of EncryptString. Invalid base64, or ciphertext whose padding does not check
		/// out, is logged and yields null, so callers must handle a null result.
		/// </summary>
		private string DecryptString(string pi_sCryptText)
		{
			//Decode a string - input is base64

			//Decode a base64 string
			MD5CryptoServiceProvider l_oMD5Hasher = new MD5CryptoServiceProvider();
			TripleDESCryptoServiceProvider l_oDESCrypto = new TripleDESCryptoServiceProvider();
			l_oDESCrypto.Key = l_oMD5Hasher.ComputeHash(Encoding.ASCII.GetBytes(m_cCRYKEY));
			l_oDESCrypto.Mode = System.Security.Cryptography.CipherMode.ECB;

			try
			{
				byte[] l_oData = Convert.FromBase64String(pi_sCryptText);

				return Encoding.ASCII.GetString(l_oDESCrypto.CreateDecryptor().TransformFinalBlock(l_oData, 0, l_oData.Length));
			}
			catch(Exception e)
			{
				WriteLog("Error decrypting PIN\n" + e.ToString());
			}
			return null;
		}

		/// <summary>
		/// Uses the form's default timeout.
		/// </summary>
		private void SendATCommand(string pi_sCmd)
		{
			SendATCommand(pi_sCmd, m_iDefaultTimeout);
		}

		/// <summary>
		/// Prefixes AT and upper-cases the command, e.g. "+cpin?" is sent as "AT+CPIN?". While
		/// another send is marked in progress it polls every 200 ms. After m_cMAXTIMEOUT polls it
		/// returns without sending anything.
		/// </summary>
		private void SendATCommand(string pi_sCmd, int pi_iTimeOut)
		{
			int l_iWaitCtr = 0;
			while(m_fSendInProcess)
			{
				Thread.Sleep(200);
				// DoEvents keeps the window and the port's events running while this waits on the
				// UI thread.
				Application.DoEvents();
				l_iWaitCtr += 1;
				if(l_iWaitCtr >= m_cMAXTIMEOUT)
				{
					//We tried m_cMAXTIMEOUT/5 sec - if there is no answer
					//the send may have been lost ...
					//We leave and hope for the best ... 
					return;
				}
			}
			// Unless m_fEvSendReceived is set, the previous reply, data flag and ringing flag are
			// cleared, so the wait loop in SendCOMMessage sees only the reply to this command.
			if(!m_fEvSendReceived)
			{
				m_sRecvBuffer = null;
				m_fGotData = false;
				m_fIsRinging = false;
			}
			SendCOMMessage("AT" + pi_sCmd.ToUpper(), pi_iTimeOut);
			m_fSendInProcess = false;

		}

		/// <summary>
		/// Writes one line to the port. For a positive timeout it then polls until m_sRecvBuffer
		/// holds an OK, error, prompt or busy reply or m_fTimedOut becomes true; the timer started
		/// below runs COMTimeout at the deadline. A closed port, a COM exception or bytes left in
		/// the output buffer all count as a timeout, and escalation runs after the lock is
		/// released.
		/// </summary>
		private void SendCOMMessage(string pi_sMsg, int pi_iTimeOut)
		{
			//Synchronized access to the port
			Monitor.Enter(m_oSendLock);
			m_fSendInProcess = true;

			// Once escalated, every command gets exactly 3 seconds whatever was requested. A 10
			// second request becomes a 3100 ms timer, and a timeout of 0 also becomes 3, so the
			// call then waits for a reply.
			if(m_iEscalationLevel >= 1)
			{
				//Slow machine?
				//Last 3 seconds Phone answered - 3 more seconds for this command
				pi_iTimeOut = 3;
			}

			if(comMain.PortOpen)
			{
				m_fTimedOut = false;
				if (pi_iTimeOut > 0)
				{
					// Fires once, 100 ms after the requested seconds: a 5 second timeout is due at
					// 5100 ms.
					m_oTmrCOMTimeout = new Timer(new TimerCallback(COMTimeout), null, (pi_iTimeOut * 1000) + 100, Timeout.Infinite);
				}
				try
				{
					comMain.Output = pi_sMsg + m_sCR;
					//Force OS to be in sync ...
					Application.DoEvents();
					
				    // Commands that contain the PIN assignment are logged with the PIN masked. An
				    // IndexOf of at least 1 matches it anywhere after the first character, which
				    // covers the AT prefix.
				    if (m_fSendLogEnabled)
				    {
				        if (pi_sMsg.IndexOf(m_sCPIN + "=") >= 1)
				        {
				            WriteLog("COM: >" + m_sCPIN + "=xxxx");
				        }
				        else
				        {
				            WriteLog("COM: >" + pi_sMsg);
				        }
				    }
					
					if (pi_iTimeOut > 0)
					{
						//Wait for a response from the port.
						do
						{
							Application.DoEvents();
							Thread.Sleep(100);
							if(IsOK(m_sRecvBuffer) || IsError(m_sRecvBuffer) || IsPrompt(m_sRecvBuffer) || IsBusy(m_sRecvBuffer))
							{
								m_fGotData = true;
							}
						} while ((!m_fGotData) && (!m_fTimedOut));
					}
				}
				catch(System.Runtime.InteropServices.COMException)
				{
					m_fTimedOut = true;
				}
			}
			else
			{
				WriteLog("Port not open. Escalating timeout!");
				m_fTimedOut = true;
			}
			if(m_oTmrCOMTimeout != null)
			{
				m_oTmrCOMTimeout.Dispose();
				m_oTmrCOMTimeout = null;
			}
			m_fSendInProcess = false;
			Monitor.Exit(m_oSendLock);
			// Checked after the lock is released. Bytes still waiting to leave the port mark the
			// exchange as failed even when a reply was seen.
			if(comMain.OutBufferCount != 0)
			{
				m_fTimedOut = true;
			}
			if(m_fTimedOut)
			{
				WriteLog("**** TIMEOUT ****");
				EscalateTimeout();
			}
		}

		/// <summary>
		/// Each call reports ConnectionLost to remote clients and raises the escalation level by
		/// one. From level 2 on, every further call also starts a phone re-init.
		/// </summary>
		private void EscalateTimeout()
		{
			SendRemoteEvent("<ConnectionLost/>");
			m_iEscalationLevel += 1;
			//Indicate connection problems by red icon
			try
			{
				Icon oIcon = new Icon(Application.StartupPath + @"\Icons\NotifyIcon2.ico");
				// on the window's thread, which paints the tray icon
				if (InvokeRequired)
					BeginInvoke(new MethodInvoker(delegate { nfyMain.Icon = oIcon; }));
				else
					nfyMain.Icon = oIcon;
			}
			catch(Exception)
			{
				//Doesnt really matter if icon is not found ...
			}
			if(m_iEscalationLevel >= 2)
			{
				// on the window's thread: a status check or a remote client may have timed out. A
				// status check does not wait for it, as the re-init waits for the check to end.
				if (InvokeRequired)
					BeginInvoke(new DelegateReInitPhone(ReInitPhone), false);
				else
					ReInitPhone(false);
			}
		}

		private void ReInitPhone()
		{
			ReInitPhone(false);
		}

		/// <summary>
		/// Closes the port and pauses 500 ms before InitPhone reconnects. The normal tray icon is
		/// restored and ConnectionRecovered is announced only if the phone was found. m_fReInit is
		/// cleared in finally, so a failing InitPhone still allows later attempts.
		/// </summary>
		private void ReInitPhone(bool pi_fInit2Direct)
		{
			// one at a time: a re-init queued while one runs would run inside its DoEvents
			if (m_fReInit) return;
			m_fReInit = true;
			try
			{
				StopCheckTimer();
				try
				{
					comMain.PortOpen = false;
					Thread.Sleep(500);
				}
				catch(System.Runtime.InteropServices.COMException)
				{
					//perhaps never ... but ... hey ... its M$ ...
				}
				InitPhone(false, pi_fInit2Direct);
				// Read after InitPhone returns, so that call's outcome decides whether recovery is
				// announced.
				if(!m_fPhoneAbsent)
				{
					try
					{
						//Indicate connection established
						nfyMain.Icon = new Icon(Application.StartupPath + @"\Icons\NotifyIcon1.ico");
					}
					catch(Exception)
					{
						//Doesnt really matter if icon is not found ...
					}
					SendRemoteEvent("<ConnectionRecovered/>");
				}
			}
			finally
			{
				m_fReInit = false;
			}
		}

		/// <summary>
		/// Acts only on an open port: it drops the link, shows zero signal and escalates as for a
		/// timeout. It then starts a one-shot ReConnect timer after m_iReconnectTimeout and a
		/// repeating SignalFlash timer every m_iSignalFlashTimeout. Because EscalateTimeout is
		/// called, a disconnect at escalation level 1 or more also starts a re-init.
		/// </summary>
		private void ForceDisconnect()
		{
			if(comMain.PortOpen)
			{
				comMain.PortOpen = false;
				ApplySignalQuality(0);
				EscalateTimeout();
				WriteLog("Port closed by user!");
				m_oTmrReconnect = new Timer(new TimerCallback(ReConnect), true, m_iReconnectTimeout, Timeout.Infinite);
				m_oTmrSignalFlash = new Timer(new TimerCallback(SignalFlash), null, m_iSignalFlashTimeout, m_iSignalFlashTimeout);
			}
		}

		/// <summary>
		/// Parses the text after the end-of-line and m_sCMTI prefix. For data "SM,3" the store is
		/// SM and the index 3, and ReadIncomingSMS is scheduled 500 ms later with that pair. Fewer
		/// than two comma-separated fields schedule nothing, and the index must be an integer.
		/// </summary>
		private void HandleIncomingSMS()
		{

			//Stop the predefined timer ( a reason why this functions is called )
			StopCheckTimer();

			string l_sData = GetStringAfter(m_sEOL + m_sCMTI + ": ", true);
			if(l_sData != null)
			{
				TimerIncomingSMS l_oSMSData;
				string[] aTokens = l_sData.Split(',');
				if(aTokens.Length > 1)
				{
					l_oSMSData = new TimerIncomingSMS();
					l_oSMSData.MessageStore = aTokens[0];
					l_oSMSData.Index = Convert.ToInt32(aTokens[1]);
					//Start shortly after data arrived
					m_oTmrIncomingSMS = new Timer(new TimerCallback(ReadIncomingSMS), l_oSMSData, 500, Timeout.Infinite);
				}
			}
			// The data flag is reset and the periodic check restarted whether or not a message was
			// scheduled.
			m_fGotData = false;
			StartCheckTimer();
		}

		#endregion
	}
}
