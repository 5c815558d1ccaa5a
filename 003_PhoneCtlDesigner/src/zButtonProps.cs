/*
 * Holds the editable settings of one button as typed properties grouped by Category for a property
 * grid, each backed by a private field whose default is set in the constructor. The four hidden
 * layout properties read and write single parts of the Location and Size fields, so they always
 * agree with those two. Image properties are edited through zBitmapEditor, which replaces the
 * value with a new zBitmap only when a file is confirmed. TranslatePropName overrides the zProps
 * hook that pairs each grid name with a zButton property, and Clone gives a shallow copy.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PhoneCtlDesigner
{
    /// <summary>
    /// Editable settings of one button shown in the property grid. The names of the zButton
    /// properties they set come from TranslatePropName.
    /// </summary>
    public class zButtonProps : zProps
    {
        #region Properties

        /// <summary>
        /// Having no setter, this shows read-only in the grid; its value is fixed by the
        /// constructor and is "Button" unless another type string was passed.
        /// </summary>
        [Category("Design"), Description("Gives you an information of what kind this control is. (Read only)")]
        public string Type
        {
            get
            { return m_sType; }
        }

        /// <summary>
        /// Starts as null because the constructor leaves it unset; TranslatePropName gives it an
        /// empty string.
        /// </summary>
        [Category("Design"), Description("Get an unique identifier (name) for this control.")]
        public string Id
        {
            get
            { return m_sId; }
            set
            { m_sId = value; }
        }

        /// <summary>
        /// Defaults to Silver, the same as FillColor; TranslatePropName pairs it with
        /// FocusFillColor.
        /// </summary>
        [Category("Appearance"), Description("Get/set the color that will be set, when this control gets focused.")]
        public Color FocusColor
        {
            get
            { return m_oFocusColor; }
            set
            { m_oFocusColor = value; }
        }

        [Category("Appearance"), Description("Get/set the color that will be set, when this control is visible and it has no focus.")]
        public Color FillColor
        {
            get
            { return m_oFillColor; }
            set
            { m_oFillColor = value; }
        }

        [Category("Appearance"), Description("Get/set the color that will be used to draw the Caption.")]
        public Color FontColor
        {
            get
            { return m_oFontColor; }
            set
            { m_oFontColor = value; }
        }

        /// <summary>
        /// Defaults to 180; the setter stores any int as given, so keeping it within the 0-255 of
        /// the description is up to whoever sets it.
        /// </summary>
        [Category("Appearance"), Description("Get/set the basic transparency (0-255) of this control.")]
        public int Transparency
        {
            get
            { return m_iTransparency; }
            set
            { m_iTransparency = value; }
        }

        /// <summary>
        /// Defaults to 200, twenty above Transparency, and like it is stored without a range check.
        /// </summary>
        [Category("Appearance"), Description("Get/set the transparency (0-255) when this control gets focused.")]
        public int FocusTransparency
        {
            get
            { return m_iFocusTransparency; }
            set
            { m_iFocusTransparency = value; }
        }

        /// <summary>
        /// Each instance starts with its own 10-point Tahoma Font; Clone copies only the reference,
        /// so a clone and its source share that Font object until one of them is given a new one.
        /// </summary>
        [Category("Appearance"), Description("Get/set the font that will be used to draw the Caption.")]
        public Font Font
        {
            get
            { return m_oFont; }
            set
            { m_oFont = value; }
        }

        [Category("Other"), Description("Get/set the sound to be played, when this button  is clicked."), Editor(typeof(zSoundEditor), typeof(UITypeEditor))]
        public string OnClickSound
        {
            get
            { return m_sOnClickSound; }
            set
            { m_sOnClickSound = value;}
        }
      
        [Category("Appearance"), Description("Get/set the tab index for this control.")]
        public int TabIndex
        {
            get
            { return m_iTabIndex; }
            set
            { m_iTabIndex = value; }
        }

        /// <summary>
        /// Starts false; the images it refers to are the three in the Skining category below.
        /// </summary>
        [Category("Skining"), Description("Get/set the flag to control whether this button has its own skin (see also NormalImage, FocusedImage and ClickedImage).\nAs long as no image is given, this control will have no background.")]
        public bool CustomDrawn
        {
            get
            { return m_fCustomDrawn; }
            set
            { m_fCustomDrawn = value; }
        }

        [Category("Appearance"), Description("Get/set the flag that controls the visibilty of the button.")]
        public bool Visible
        {
            get
            { return m_fVisible; }
            set
            { m_fVisible = value; }
        }

        /// <summary>
        /// Starts at 100 x 45; Width and Height below read and write parts of this same field.
        /// </summary>
        [Category("Layout"), Description("Get/set the dimensions of this control.")]
        public Size Size
        {
            get
            { return m_oSize; }
            set
            { m_oSize = value; }
        }

        /// <summary>
        /// Starts at (0,0) because the constructor does not set it; Top and Left below work on this
        /// field.
        /// </summary>
        [Category("Layout"), Description("Get/set the position of this control.")]
        public Point Location
        {
            get
            { return m_oLocation; }
            set
            { m_oLocation = value; }
        }

        /// <summary>
        /// Browsable(false) hides this from the grid. Because m_oLocation is a field and not a
        /// property, setting its Y changes the stored Point in place: with Location (10,20),
        /// setting Top to 5 makes Location read (10,5).
        /// </summary>
        [Category("Layout")]
        [BrowsableAttribute(false)]
        public int Top
        {
            get { return m_oLocation.Y; }
            set { m_oLocation.Y = value; }
        }

        [Category("Layout")]
        [BrowsableAttribute(false)]
        public int Left
        {
            get { return m_oLocation.X; }
            set { m_oLocation.X = value; }
        }

        /// <summary>
        /// Same pattern for Size: with Size 100 x 45, setting Width to 120 makes Size read 120 x
        /// 45.
        /// </summary>
        [Category("Layout")]
        [BrowsableAttribute(false)]
        public int Width
        {
            get { return m_oSize.Width; }
            set { m_oSize.Width = value; }
        }

        [Category("Layout")]
        [BrowsableAttribute(false)]
        public int Height
        {
            get { return m_oSize.Height; }
            set { m_oSize.Height = value; }
        }

        /// <summary>
        /// Defaults to 8.
        /// </summary>
        [Category("Appearance"), Description("Get/set the radius for drawing the corners of this control.")]
        public int Radius
        {
            get
            { return m_iRadius; }
            set
            { m_iRadius = value; }
        }

        [Category("Appearance"), Description("Get/set the amount of adjusting the left position of Caption and Image (can be a negativ value as well).")]
        public int AdjustX
        {
            get 
            { return m_iAdjustX; }
            set 
            { m_iAdjustX = value; }
        }

        [Category("Appearance"), Description("Get/set the amount of adjusting the top position of Caption and Image (can be a negativ value as well).")]
        public int AdjustY
        {
            get 
            { return m_iAdjustY; }
            set 
            { m_iAdjustY = value; }
        }

        /// <summary>
        /// Editing opens zBitmapEditor's file dialog; a confirmed pick replaces this with a new
        /// zBitmap built from the chosen path, while cancelling returns the current value
        /// unchanged. It starts null, which the editor's preview paints as a white box.
        /// </summary>
        [Category("Appearance"), Editor(typeof(zBitmapEditor),typeof(UITypeEditor)), Description("Get/set the picture which will be drawn on top of the control.")]
        public zBitmap Image
        {
            get
            { return m_oImage; }
            set
            { m_oImage = value; }
        }

        /// <summary>
        /// TranslatePropName gives this, like the other three zBitmap properties, a zButton name
        /// starting with '*'.
        /// </summary>
        [Category("Skining"), Editor(typeof(zBitmapEditor), typeof(UITypeEditor)), Description("Get/set the picture which will be used to draw the button in normal state.")]
        public zBitmap NormalImage
        {
            get
            { return m_oNormalImage; }
            set
            { m_oNormalImage = value; }
        }

        [Category("Skining"), Editor(typeof(zBitmapEditor),typeof(UITypeEditor)), Description("Get/set the picture which will be used to draw the button in focused state.")]
        public zBitmap FocusedImage
        {
            get
            { return m_oFocusedImage; }
            set
            { m_oFocusedImage = value; }
        }

        [Category("Skining"), Description("Get/set the picture which will be used to draw the button in clicked state."), Editor(typeof(zBitmapEditor),typeof(UITypeEditor))]
        public zBitmap ClickedImage
        {
            get
            { return m_oClickedImage; }
            set
            { m_oClickedImage = value; }
        }

        /// <summary>
        /// Both this and CaptionAlign start at MiddleCenter.
        /// </summary>
        [Category("Appearance"), Description("Get/set the alignment (positioning) for the Image.")]
        public ContentAlignment ImageAlign
        {
            get 
            { return m_oImageAlign; }
            set 
            { m_oImageAlign = value; }
        }

        [Category("Appearance"), Description("Get/set the alignment (positioning) for the Caption.")]
        public ContentAlignment CaptionAlign
        {
            get
            { return m_oCaptionAlign; }
            set
            { m_oCaptionAlign = value; }
        }

        [Category("Appearance"), Description("Get/set the text displayed within this control.")]
        public string Caption
        {
            get
            { return m_sCaption; }
            set
            { m_sCaption = value; }
        }

        /// <summary>
        /// Starts at 0; the setter stores any int, not just the 0 and 1 named in the description.
        /// </summary>
        [Category("Appearance"), Description("Get/set position of this control. 0 means in back, 1 means in the front.")]
        public int ZOrder
        {
            get
            { return m_iZOrder; }
            set
            { m_iZOrder = value; }
        }

        [Category("Programming"), Description("Get/set the action that will be evaluated on click.")]
        public string OnClick
        {
            get
            { return m_sOnClick; }
            set
            { m_sOnClick = value; }
        }

        [Category("Other"), Description("Get/set the tooltip for this control.")]
        public string Tooltip
        {
            get
            { return m_sTooltip; }
            set
            { m_sTooltip = value; }
        }

        [Category("Other"), Description("Get/set the code for this control.")]
        public string Code
        {
            get
            { return m_sCode; }
            set
            { m_sCode = value; }
        }

        /// <summary>
        /// Defaults to true, as does Visible; every other bool starts false.
        /// </summary>
        [Category("Other"), Description("Get/set whether this control will be exported or not.")]
        public bool Export
        {
            get
            { return m_fExport; }
            set
            { m_fExport = value; }
        }
        #endregion

        #region private members

        private string m_sId;
        /// <summary>
        /// The null initializer is always overwritten, because both constructors reach the one that
        /// assigns m_sType.
        /// </summary>
        private string m_sType = null;

        private Color m_oFillColor;
        private Color m_oFocusColor;
        private Color m_oFontColor;

        private int m_iTransparency;
        private int m_iFocusTransparency;

        private Font m_oFont;
        private string m_sOnClickSound;
        private bool m_fCustomDrawn;

        private Size m_oSize;
        private Point m_oLocation;
        private ContentAlignment m_oImageAlign;
        private string m_sCaption;
        private ContentAlignment m_oCaptionAlign;
        private zBitmap m_oImage;
        private zBitmap m_oNormalImage;
        private zBitmap m_oFocusedImage;
        private zBitmap m_oClickedImage;

        private bool m_fVisible;
        private int m_iRadius;
        private int m_iAdjustX;
        private int m_iAdjustY;
        private int m_iZOrder;
        private string m_sOnClick;
        private int m_iTabIndex;
        private string m_sTooltip;
        private string m_sCode;
        private bool m_fExport;
        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the typed constructor with null, so a parameterless instance gets Type
        /// "Button" and the same defaults.
        /// </summary>
        public zButtonProps() : this(null)
        {
        }

        /// <summary>
        /// A new button with the defaults of zButton; a null type gives "Button".
        /// </summary>
        public zButtonProps(string pi_sType)
        {
            // Only null falls back to "Button"; an empty string is kept as the type.
            m_sType = (pi_sType == null) ? "Button" : pi_sType;
            m_oFillColor = Color.Silver;
            m_oFocusColor = Color.Silver;
            m_oFontColor = Color.Black;
            m_iTransparency = 180;
            m_iFocusTransparency = 200;
            // Font(string, float) measures the size in points, so this is a 10-point font.
            m_oFont = new Font("Tahoma", 10);
            m_oSize = new Size(100, 45);
            m_oImageAlign = ContentAlignment.MiddleCenter;
            m_oCaptionAlign = ContentAlignment.MiddleCenter;
            m_fVisible = true;
            m_iRadius = 8;
            m_fExport = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Maps a grid property name to its zButton name. There are three outcomes: a new name, an
        /// empty string for the settings listed here, or null for any name not listed. Names that
        /// are not listed, such as Size or Font, go to the default, so every name added to the
        /// class needs a look here.
        /// </summary>
        protected override string TranslatePropName(string pi_sPropName)
        {
            // The match is exact and case-sensitive: "id" would reach the default and return null
            // rather than the empty string given for "Id".
            switch (pi_sPropName)
            {
                case "Id":
                    return "";
                case "Visible":
                    return "";
                case "ZOrder":
                    return "";
                case "FocusColor":
                    return "FocusFillColor";
                case "FontColor":
                    return "ForeColor";
                case "Caption":
                    return "Text";
                case "CaptionAlign":
                    return "TextAlign";
                // All four zBitmap properties map to names with a leading '*', which sets them
                // apart from the plain names returned for other properties.
                case "NormalImage":
                    return "*ButtonImageNormal";
                case "FocusedImage":
                    return "*ButtonImageFocused";
                case "ClickedImage":
                    return "*ButtonImageClicked";
                case "Image":
                    return "*Image";
                case "AdjustX":
                    return "TextOffsetX";
                case "AdjustY":
                    return "TextOffsetY";
                // X and Y are paired with Left and Top.
                case "X":
                    return "Left";
                case "Y":
                    return "Top";
                case "OnClickSound":
                    return "";
                case "OnClick":
                    return "";
                case "Action":
                    return "";
                case "Tooltip":
                    return "";
                case "Code":
                    return "";
                case "Export":
                    return "";
                // Besides Size and Font, FillColor, Transparency, FocusTransparency, TabIndex,
                // CustomDrawn, Radius, ImageAlign and Type also land here and get null.
                default:
                    return null;
            }
        }
        #endregion

        #region IClonable implementation

        /// <summary>
        /// MemberwiseClone copies each field as it stands: value types such as Color, Size and
        /// Point are duplicated, while the Font and zBitmap objects are shared with the clone.
        /// </summary>
        protected override object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion IClonable

    }
}
