/*
 * Settings objects for the designed window, edited in the PropertyGrid when no control is
 * selected. WindowPropsBase holds what every window has: size, background image and export
 * information. WindowProps adds the skin's battery and SMS images, padding, title and colours.
 * After a property changes, TranslatePropName decides how the caller applies it to the window
 * panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Properties of the design window shown in the grid when no control is selected.
	/// SetWindowProperty calls TranslatePropName by reflection (public, declared in the class): null
	/// sets the window panel's property of the same name, "" only repaints, "*Name" sets the image of
	/// a zBitmap.
	/// </summary>
	public class WindowPropsBase
	{
		/// <summary>
		/// 800x600 equals the initial size of pnlWindow in frmMain.
		/// </summary>
		private Size     m_oSize = new Size(800, 600);
		private zBitmap  m_oBackgroundImage = null;
		private string[] m_aAdditionalInfo = null;

		[Category("Layout"), Description("Get/set the dimensions of the window.")]
		public Size Size
		{
			get { return m_oSize; }
			set { m_oSize = value; }
		}

		[Category("Skining"), Editor(typeof(zBitmapEditor), typeof(UITypeEditor)), Description("Get/set the picture drawn as the window's background.")]
		public zBitmap BackgroundImage
		{
			get { return m_oBackgroundImage; }
			set { m_oBackgroundImage = value; }
		}

		[Category("Other"), Description("Get/set additional information handed to the export provider.")]
		public string[] AdditionalInfo
		{
			get { return m_aAdditionalInfo; }
			set { m_aAdditionalInfo = value; }
		}

		/// <summary>
		/// Traced: "BackgroundImage" gives "*BackgroundImage", "Size" gives null, and any other
		/// name such as "AdditionalInfo" gives "". Only those two names therefore reach the panel.
		/// </summary>
		public virtual string TranslatePropName(string pi_sPropName)
		{
			switch (pi_sPropName)
			{
				case "BackgroundImage":	return "*BackgroundImage";
				case "Size":			return null;
				default:				return "";
			}
		}
	}

	/// <summary>
	/// The PhoneControl window: battery and SMS images, padding, title and fonts.
	/// </summary>
	public class WindowProps : WindowPropsBase
	{
		private zBitmap m_oBatteryLow = null;
		private zBitmap m_oBatteryVeryLow = null;
		private zBitmap m_oSMSTextBackImage = null;
		/// <summary>
		/// Title defaults are Tahoma 20 in white; SMS text defaults to black on white.
		/// </summary>
		private Font    m_oFont = new Font("Tahoma", 20);
		private Color   m_oFontColor = Color.White;
		private Color   m_oSMSTextColor = Color.Black;
		private Color   m_oSMSTextBackColor = Color.White;
		private string  m_sTitle = "PhoneControl.NET";

		[Category("Skining"), Editor(typeof(zBitmapEditor), typeof(UITypeEditor)), Description("Get/set the picture shown when the battery is low.")]
		public zBitmap BatteryLow
		{
			get { return m_oBatteryLow; }
			set { m_oBatteryLow = value; }
		}

		[Category("Skining"), Editor(typeof(zBitmapEditor), typeof(UITypeEditor)), Description("Get/set the picture shown when the battery is very low.")]
		public zBitmap BatteryVeryLow
		{
			get { return m_oBatteryVeryLow; }
			set { m_oBatteryVeryLow = value; }
		}

		[Category("Skining"), Editor(typeof(zBitmapEditor), typeof(UITypeEditor)), Description("Get/set the picture behind the SMS text.")]
		public zBitmap SMSTextBackImage
		{
			get { return m_oSMSTextBackImage; }
			set { m_oSMSTextBackImage = value; }
		}

		/// <summary>
		/// The four padding values start at 0, like every auto-property here without an
		/// initialiser.
		/// </summary>
		[Category("Layout")]
		public int PaddingLeft { get; set; }

		[Category("Layout")]
		public int PaddingTop { get; set; }

		[Category("Layout")]
		public int PaddingRight { get; set; }

		[Category("Layout")]
		public int PaddingBottom { get; set; }

		[Category("Title"), Description("Get/set the top of the title.")]
		public int TitleTop { get; set; }

		[Category("Title"), Description("Get/set the left of the title.")]
		public int TitleLeft { get; set; }

		[Category("Title"), Description("Sample text of the title; it is not saved.")]
		public string Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; }
		}

		[Category("Title"), Description("Get/set the font of the title.")]
		public Font Font
		{
			get { return m_oFont; }
			set { m_oFont = value; }
		}

		[Category("Title"), Description("Get/set the color of the title.")]
		public Color FontColor
		{
			get { return m_oFontColor; }
			set { m_oFontColor = value; }
		}

		[Category("Appearance"), Description("Get/set the color of the SMS text.")]
		public Color SMSTextColor
		{
			get { return m_oSMSTextColor; }
			set { m_oSMSTextColor = value; }
		}

		[Category("Appearance"), Description("Get/set the background color of the SMS text.")]
		public Color SMSTextBackColor
		{
			get { return m_oSMSTextBackColor; }
			set { m_oSMSTextBackColor = value; }
		}

		[Category("Appearance"), Description("Get/set whether the phone number is shown in the phonebook buttons.")]
		public bool ShowNumberInButton { get; set; }

		[Category("Layout"), Description("Get/set whether the phonebook is resized with the window.")]
		public bool ResizePhonebook { get; set; }

		/// <summary>
		/// Width and Height are read-only shortcuts into Size, hidden from the grid by
		/// Browsable(false); for the default 800x600 they give 800 and 600.
		/// </summary>
		[Browsable(false)]
		public int Width
		{
			get { return Size.Width; }
		}

		[Browsable(false)]
		public int Height
		{
			get { return Size.Height; }
		}

		/// <summary>
		/// The override only delegates, yet reflection that looks for the method declared on the
		/// runtime type needs it here. None of WindowProps' own properties has a case, so each of
		/// them, such as "BatteryLow" or "Font", gets "" and only repaints. A new property that
		/// must reach the panel needs a case in one of these methods.
		/// </summary>
		public override string TranslatePropName(string pi_sPropName)
		{
			return base.TranslatePropName(pi_sPropName);
		}
	}
}
