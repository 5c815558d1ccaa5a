/*
 * Holds the editable properties of a panel control for a property-grid designer: colors, font,
 * transparency, geometry, images, caption and alignment, plus design data such as id, tab index,
 * tooltip and code. The constructor fills in the defaults. The Top, Left, Width and Height
 * accessors are hidden from the grid and read and write parts of the same location and size fields
 * as Location and Size. TranslatePropName turns a property name into its target name and returns
 * null for names it does not handle; subclasses such as zListboxProps fall back to it. Clone makes
 * a shallow copy.
 */
using System;


namespace PhoneCtlDesigner
{
	//************************************************************************************
	public class zPanelProps : zProps
	{
		/// <summary>
		/// The constructor does not set this field. A new panel therefore has a null Id, Caption,
		/// Tooltip and Code, Location (0,0), zero AdjustX, AdjustY, ZOrder and TabIndex, no images,
		/// and CustomDrawn false.
		/// </summary>
		private string				m_sId;
		private System.Drawing.Color m_oFillColor;
		private	System.Drawing.Color m_oFontColor;
		private int					m_iTransparency;
		private System.Drawing.Font	m_oFont;
		private bool				m_fCustomDrawn;
		private System.Drawing.Size	m_oSize;
		private System.Drawing.Point m_oLocation;
		private zBitmap				m_oImage;
		private System.Drawing.ContentAlignment m_oImageAlign;
		private string				m_sCaption;
		private System.Drawing.ContentAlignment m_oCaptionAlign;
		private zBitmap				m_oBackgroundImage;
		private bool				m_fVisible;
		private int					m_iRadius;
		private int					m_iAdjustX;
		private int					m_iAdjustY;
		private int					m_iZOrder;
		private int					m_iTabIndex;
		/// <summary>
		/// Set only in the constructor and read-only afterwards through Type.
		/// </summary>
		private string				m_sType;		
		private string				m_sTooltip;
		private string				m_sCode;		
		private bool				m_fExport;		
		
		
		/// <summary>
		/// Chains to the typed constructor with null, so the type becomes "Panel".
		/// </summary>
		public zPanelProps() : this(null) {}
		/// <summary>
		/// A new panel with the defaults of zPanel; a null type gives "Panel".
		/// </summary>
		public zPanelProps(string pi_sType)
		{
			m_sType			= (pi_sType == null) ? "Panel" : pi_sType;
			// Fill and font colors default to steel blue and white.
			m_oFillColor	= System.Drawing.Color.SteelBlue;
			m_oFontColor	= System.Drawing.Color.White;
			// Transparency defaults to 200 on the 0-255 scale the property describes; the setter
			// stores any int without checking that range.
			m_iTransparency	= 200;
			// Each instance creates its own Font object, and Clone later shares it between copies
			// instead of creating another.
			m_oFont			= new System.Drawing.Font("Tahoma", 10);
			// The default size is 100 wide by 45 high.
			m_oSize			= new System.Drawing.Size(100, 45);
			m_oImageAlign	= System.Drawing.ContentAlignment.MiddleCenter;
			m_oCaptionAlign	= System.Drawing.ContentAlignment.MiddleCenter;
			m_fVisible		= true;
			m_iRadius		= 8;
			// Export starts true, so a new panel is included unless the flag is cleared.
			m_fExport		= true;
		}
		
		
		[System.ComponentModel.CategoryAttribute("Design"), System.ComponentModel.DescriptionAttribute("Gives you an information of what kind this control is. (Read only)")]
		public string Type
		{
			get { return this.m_sType; }
		}

		/// <summary>
		/// No uniqueness check is made here; the value is stored as given, including null.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Design"), System.ComponentModel.DescriptionAttribute("Get an unique identifier (name) for this control.")]
		public string Id
		{
			get { return this.m_sId; }
			set { this.m_sId = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the color that will be set, when this control is visible and it has no focus.")]
		public System.Drawing.Color FillColor
		{
			get { return this.m_oFillColor; }
			set { this.m_oFillColor = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the color that will be used to draw the Caption.")]
		public System.Drawing.Color FontColor
		{
			get { return this.m_oFontColor; }
			set { this.m_oFontColor = value; }
		}

		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the basic transparency (0-255) of this control.")]
		public int Transparency
		{
			get { return this.m_iTransparency; }
			set { this.m_iTransparency = value; }
		}
		
		/// <summary>
		/// Stored as any int; the 0 and 1 named in the description are not enforced.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set positoin of this control. 0 means in back, 1 means in the front.")]
		public int ZOrder
		{
			get { return this.m_iZOrder; }
			set { this.m_iZOrder = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the font that will be used to draw the Caption.")]
		public System.Drawing.Font Font
		{
			get { return this.m_oFont; }
			set { this.m_oFont = value; }
		}

		[System.ComponentModel.CategoryAttribute("Skining"), System.ComponentModel.DescriptionAttribute("Get/set the flag to control whether this panel has its own skin (see also BackgoundImage).\nAs long as no image is given, this control will have no background.")]
		public bool CustomDrawn
		{
			get { return this.m_fCustomDrawn; }
			set { this.m_fCustomDrawn = value; }
		}

		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the flag that controls the visibilty of the panel.")]
		public bool Visible
		{
			get { return this.m_fVisible; }
			set { this.m_fVisible = value; }
		}
		
		
		[System.ComponentModel.CategoryAttribute("Layout"), System.ComponentModel.DescriptionAttribute("Get/set the dimensions of this control.")]
		public System.Drawing.Size Size
		{
			get { return this.m_oSize; }
			set { this.m_oSize = value; }
		}

		[System.ComponentModel.CategoryAttribute("Layout"), System.ComponentModel.DescriptionAttribute("Get/set the position of this control.")]
		public System.Drawing.Point Location
		{
			get { return this.m_oLocation; }
			set { this.m_oLocation = value; }
		}

		/// <summary>
		/// Changes the Y member of the location field in place. This works because m_oLocation is a
		/// field; assigning to a member of a struct returned by a property would not compile.
		/// Browsable(false) keeps Top, Left, Width and Height out of the grid, where Location and
		/// Size already show them.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Layout"), System.ComponentModel.BrowsableAttribute(false)]
		public int Top
		{
			get { return this.m_oLocation.Y; }
			set { this.m_oLocation.Y = value; }
		}
		
		[System.ComponentModel.BrowsableAttribute(false), System.ComponentModel.CategoryAttribute("Layout")]
		public int Left
		{
			get { return this.m_oLocation.X; }
			set { this.m_oLocation.X = value; }
		}
		
		/// <summary>
		/// Uses the same in-place update on the size field, so setting Width keeps Height unchanged
		/// and Size reflects the change at once.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Layout"), System.ComponentModel.BrowsableAttribute(false)]
		public int Width
		{
			get { return this.m_oSize.Width; }
			set { this.m_oSize.Width = value; }
		}

		[System.ComponentModel.CategoryAttribute("Layout"), System.ComponentModel.BrowsableAttribute(false)]
		public int Height
		{
			get { return this.m_oSize.Height; }
			set { this.m_oSize.Height = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the radius for drawing the corners of this control.")]
		public int Radius
		{
			get { return this.m_iRadius; }
			set { this.m_iRadius = value; }
		}

		/// <summary>
		/// The offsets are plain ints with no limits, and negative values are stored as given.
		/// </summary>
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the amount of adjusting the left position of Caption and Image (can be a negativ value as well).")]
		public int AdjustX
		{
			get { return this.m_iAdjustX; }
			set { this.m_iAdjustX = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the amount of adjusting the top position of Caption and Image (can be a negativ value as well).")]
		public int AdjustY
		{
			get { return this.m_iAdjustY; }
			set { this.m_iAdjustY = value; }
		}

		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.EditorAttribute(typeof(PhoneCtlDesigner.zBitmapEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DescriptionAttribute("Get/set the picture which will be drawn onto the panel.")]
		public zBitmap Image
		{
			get { return this.m_oImage; }
			set { this.m_oImage = value; }
		}

		[System.ComponentModel.CategoryAttribute("Skining"), System.ComponentModel.DescriptionAttribute("Get/set the picture which will be used to draw the panels background."), System.ComponentModel.EditorAttribute(typeof(PhoneCtlDesigner.zBitmapEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public zBitmap BackgroundImage
		{
			get { return this.m_oBackgroundImage; }
			set { this.m_oBackgroundImage = value; }
		}

		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the alignment (positioning) for the Image.")]
		public System.Drawing.ContentAlignment ImageAlign
		{
			get { return this.m_oImageAlign; }
			set { this.m_oImageAlign = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the alignment (positioning) for the Caption.")]
		public System.Drawing.ContentAlignment CaptionAlign
		{
			get { return this.m_oCaptionAlign; }
			set { this.m_oCaptionAlign = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the text displayed within this control.")]
		public string Caption
		{
			get { return this.m_sCaption; }
			set { this.m_sCaption = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the tab index for this control.")]
		public int TabIndex
		{
			get { return this.m_iTabIndex; }
			set { this.m_iTabIndex = value; }
		}

		[System.ComponentModel.CategoryAttribute("Other"), System.ComponentModel.DescriptionAttribute("Get/set the tooltip for this control.")]
		public string Tooltip
		{
			get { return this.m_sTooltip; }
			set { this.m_sTooltip = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Other"), System.ComponentModel.DescriptionAttribute("Get/set the code for this control.")]
		public string Code
		{
			get { return this.m_sCode; }
			set { this.m_sCode = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Other"), System.ComponentModel.DescriptionAttribute("Get/set whether this control will be exported or not.")]
		public bool Export
		{
			get { return this.m_fExport; }
			set { this.m_fExport = value; }
		}
		//--------------------------------------------------------------------------------
		protected override string TranslatePropName(string pi_sPropName)
		{
			// Maps a property name of this class to its target name. Some entries are renamed,
			// such as Caption to Text, image properties get a leading asterisk, and Id, Visible,
			// ZOrder, Tooltip, Code and Export give an empty string. Names not listed, including
			// Type, Size, Location, FillColor and Font, return null, and subclasses call this as
			// their fallback.
			switch (pi_sPropName)
			{
				case "Id":				return "";
				case "Visible":			return "";
				case "FontColor":		return "ForeColor";
				case "Caption":			return "Text";
				case "CaptionAlign":	return "TextAlign";
				case "AdjustX":			return "TextOffsetX";
				case "AdjustY":			return "TextOffsetY";
				case "BackgroundImage":	return "*BackgndImage";
				case "Image":			return "*Image";
				case "X":				return "Left";
				case "Y":				return "Top";
				case "ZOrder":			return "";
				case "Tooltip":			return "";
				case "Code":			return "";
				case "Export":			return "";
				// Every unmatched name returns null, not the empty string used above; keep the two
				// apart when adding cases, since subclasses pass their unknown names through here.
				default:				return null;
			}
		}
		//--------------------------------------------------------------------------------
		protected override object Clone()
		{
			// MemberwiseClone is shallow. The copy has the runtime type of the instance, including
			// zListboxProps, and shares the Font and zBitmap objects with the original, while
			// value fields such as Size and Location are copied.
			return this.MemberwiseClone();
		}
	}
}
