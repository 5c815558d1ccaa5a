/*
 * Paints a label as a rounded, gradient-filled panel, or as an alpha-scaled background image when
 * CustomDrawn is set, then draws its text with a dark drop shadow. OnPaintBackground hands off to
 * DoPaintBackground and OnPaint to DoPaint, and both take a location so the same drawing can be
 * placed at an offset. Setting Visible goes through SetVisibility, which starts a 50 ms timer
 * whose ticks step Transparency and FontTransparency toward a stored target or down to zero. The
 * stored originals are what a fade-in climbs back to, so the tick handler saves and restores them
 * around its own property sets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace zControls
{
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public class zPanel : System.Windows.Forms.Label
	{
		#region Variables
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Alpha from 0 to 255 for the gradient and border colours; through the colour matrix it
		/// also scales the background image.
		/// </summary>
		private int m_iTransparency = 200;
		/// <summary>
		/// Target alpha a fade-in climbs back to; it follows every Transparency set, except
		/// the fade timer's own steps.
		/// </summary>
		private int m_iOrgTransparency = 200;
		private int m_iFontTransparency = 250;
		private int m_iOrgFontTransparency = 250;
		private Color m_oFillColor = Color.SteelBlue;
		private int m_iRadius = 8;
		private int m_iTextOffsetX = 0;
		private int m_iTextOffsetY = 0;

		private float[] m_dTabStops = new float[16];

		private bool m_fCustomDrawn = false;
		private Image m_oBackgroundImage = null;
		/// <summary>
		/// Identity colour matrix except the alpha scale in row 3, column 3, which the Transparency
		/// setter rewrites; it is used only to draw the background image in custom-drawn mode.
		/// </summary>
		private float[][] m_oMatrixItems = 
			{	new float[] {1, 0, 0, 0, 0},
				new float[] {0, 1, 0, 0, 0},
				new float[] {0, 0, 1, 0, 0},
				new float[] {0, 0, 0, 0.8f, 0},
				new float[] {0, 0, 0, 0, 1}};

		private bool m_fFade = false;
		/// <summary>
		/// Chooses the direction of each fade tick; SetVisibility sets it before starting the
		/// timer.
		/// </summary>
		private bool m_fFadeIn = true;
		/// <summary>
		/// Alpha change per tick; at 15 and 50 ms per tick, a fade from 200 down to 0 takes 14
		/// ticks, about 0.7 s.
		/// </summary>
		private int m_iFadeStep = 15;
		private System.Windows.Forms.Timer m_oTmrFade = null;

		/// The custom paint event handler. 
		private PaintEventHandler PaintHandler;
		#endregion //Variables

		#region Properties
		public int Transparency
		{
			get
			{
				return m_iTransparency;
			}
			set
			{
				// Values outside 0..255 are ignored without any error, and nothing is repainted.
				if ((value >= 0) && (value <= 255))
				{
					m_iTransparency = value;
					// overwrite original value, as this is a load-time property
					m_iOrgTransparency = value;
					try
					{
						// set alpha component of color matrix to new value, too
						m_oMatrixItems[3][3] = m_iTransparency * 0.00388f; // ~= 1 / 255
					}
					catch (Exception)
					{
						Debug.WriteLine("Exception in Transparency");
					}
					base.Invalidate();
				}
			}
		}
		public int FontTransparency
		{
			get
			{
				return m_iFontTransparency;
			}
			set
			{
				if ((value >= 0) && (value <= 255))
				{
					m_iFontTransparency = value;
					// overwrite original value, as this is a load-time property
					m_iOrgFontTransparency = value;
					base.Invalidate();
				}
			}
		}
		public Color FillColor
		{
			get
			{
				return m_oFillColor;
			}
			set
			{
				m_oFillColor = value;
				base.Invalidate();
			}
		}
		public int Radius
		{
			get
			{
				return m_iRadius;
			}
			set
			{
				m_iRadius = value;
				base.Invalidate();
			}
		}
		public int TextOffsetX
		{
			get
			{
				return m_iTextOffsetX;
			}
			set
			{
				m_iTextOffsetX = value;
				base.Invalidate();
			}
		}
		public int TextOffsetY
		{
			get
			{
				return m_iTextOffsetY;
			}
			set
			{
				m_iTextOffsetY = value;
				base.Invalidate();
			}
		}
		/// <summary>
		/// Returns the live array of 16 entries, all zero at the start; edits take effect at the
		/// next DoPaint, because nothing here invalidates.
		/// </summary>
		public float[] TabStops
		{
			get
			{
				// no need to protect this array (yet)
				return m_dTabStops;
			}
		}
		public bool CustomDrawn
		{
			get
			{
				return m_fCustomDrawn;
			}
			set
			{
				m_fCustomDrawn = value;
				base.Invalidate();
			}
		}
		public Image BackgndImage
		{
			get
			{
				return m_oBackgroundImage;
			}
			set
			{
				m_oBackgroundImage = value;
				base.Invalidate();
			}
		}
		public bool Fade
		{
			get
			{
				return m_fFade;
			}
			set
			{
				m_fFade = value;
				base.Invalidate();
			}
		}
		/// <summary>
		/// Needs no repaint, since the next timer tick reads it.
		/// </summary>
		public int FadeStep
		{
			get
			{
				return m_iFadeStep;
			}
			set
			{
				m_iFadeStep = value;
			}
		}
		/// <summary>
		/// Hides Control.Visible, so only calls through a zPanel-typed reference pass through the
		/// fade logic.
		/// </summary>
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				SetVisibility(value);
			}
		}

		#endregion //Properties

		#region Events
		/// <summary>
		/// Hides Control.Paint; subscribers are kept in PaintHandler and run after DoPaint, so they
		/// draw on top of the text.
		/// </summary>
		public event PaintEventHandler Paint
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				PaintHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				PaintHandler -= value;
			}
		}
		#endregion //Events

		#region Method members
		public zPanel() : this(new Rectangle(0, 0, 80, 25), "zPanel")
		{
		}

		public zPanel(int Left, int Top, int Width, int Height, string Caption) : this(new Rectangle(Left, Top, Width, Height), Caption)
		{
		}

		public zPanel(Point Position, Size Dimension, string Caption) : this(new Rectangle(Position, Dimension), Caption)
		{
		}

		public zPanel(Rectangle Rect, string Caption)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Location	= Rect.Location;
            Size		= Rect.Size;
			Text		= Caption;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// The fade timer is created stopped and first runs when SetVisibility starts it.
		/// </summary>
		private void InitializeComponent()
		{
			this.AllowDrop = true;
			this.BackColor = Color.Transparent;
			// this is part of 'visible' property
			m_oTmrFade = new System.Windows.Forms.Timer();
			m_oTmrFade.Interval = 50;
			m_oTmrFade.Tick += new System.EventHandler(m_oTmrFade_Tick);
		}

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			base.OnPaintBackground (pe);
			DoPaintBackground(pe, new Point(0, 0), 0);
		}

		/// <summary>
		/// Virtual and public, with a location, so the background can be drawn into another
		/// control's Graphics at an offset.
		/// </summary>
		public virtual void DoPaintBackground(PaintEventArgs pe, Point loc, int state)
		{
			// draw self
			Color		oDark, oLight, oColor;
			Rectangle	oRect;
			LinearGradientBrush	oBrush;
			GraphicsPath oPath = new GraphicsPath();
		
			// Both shades carry the panel alpha, and the 270-degree gradient runs from oDark to
			// oLight.
			oDark = Color.FromArgb(m_iTransparency, ControlPaint.Dark(m_oFillColor));
			oLight = Color.FromArgb(m_iTransparency, ControlPaint.Light(m_oFillColor));
			oColor = m_oFillColor;
			oRect = new Rectangle(loc, Size);

			RoundedRect oRound;
			
			Graphics g = pe.Graphics;
			
			if (false == CustomDrawn)
			{
				// background gradient
				oBrush = new LinearGradientBrush(oRect, oDark, oLight, 270, false);
				// Fills oPath by reference with the rounded outline, which is used for both the
				// fill and the border.
				oRound = new RoundedRect(oRect, ref oPath, m_iRadius);
				// A Transparent FillColor skips the fill and the pin stripes, but the border is
				// still drawn.
				if (m_oFillColor != Color.Transparent)
					g.FillPath(oBrush, oPath);
			
				// draw border
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Pen oGreyPen = new Pen(Color.FromArgb(m_iTransparency, ControlPaint.Dark(oColor)), 1);
				g.DrawPath(oGreyPen, oPath);

				if (m_oFillColor != Color.Transparent)
				{
					// draw top pin stripe
					int iOffset = m_iRadius / 2;
					oGreyPen = new Pen(Color.FromArgb(60, Color.White), 2);
					g.DrawLine(oGreyPen, new Point(iOffset + loc.X, loc.Y + 3), new Point(loc.X + oRect.Width - iOffset, loc.Y + 3));

					// draw bottom pin stripe
					oGreyPen = new Pen(Color.FromArgb(30, Color.DimGray), 2);
					g.DrawLine(oGreyPen, new Point(iOffset + loc.X, loc.Y + oRect.Height - 4), new Point(loc.X + oRect.Width - iOffset, loc.Y + oRect.Height - 4));
				}
				oGreyPen.Dispose();
				oBrush.Dispose();
				// no need to restore smoothing mode, as this doesn't have been set up before
			}
			else
			{
				try
				{
					// The matrix is rebuilt on each paint, so the latest Transparency value
					// applies.
					ColorMatrix myColorMatrix = new ColorMatrix(m_oMatrixItems);
					ImageAttributes imageAttrib = new ImageAttributes();
					imageAttrib.SetColorMatrix(myColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

					// custom drawing
					if (null != m_oBackgroundImage)
						g.DrawImage(m_oBackgroundImage, oRect, 0, 0, m_oBackgroundImage.Width, m_oBackgroundImage.Height, 
									GraphicsUnit.Pixel, imageAttrib);

					myColorMatrix = null;
					imageAttrib.Dispose();
				}
				catch (Exception e)
				{
					Debug.WriteLine("Exception in zPanel::OnPaintBackground(): " + e.ToString());
				}
			}
			oPath.Dispose();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			DoPaint(pe, new Point(0, 0));
			if(PaintHandler != null)
				PaintHandler(this, pe);
		}
		/// <summary>
		/// Draws the image and text inside a rectangle moved right by 8 plus TextOffsetX and down
		/// by TextOffsetY, and narrowed by 8.
		/// </summary>
		public virtual void DoPaint(PaintEventArgs pe, Point loc)
		{
			// draw string
			Graphics g = pe.Graphics;

			Rectangle	oRect = new Rectangle(loc, Size);
			
			SolidBrush	oBrush;
			StringFormat oFormat = new StringFormat(StringFormatFlags.FitBlackBox);
			// Converts TextAlign into the StringFormat's alignments before the tab stops are
			// applied.
			zTools.TranslateContentAlignment(TextAlign, ref oFormat);
			oFormat.SetTabStops(0, m_dTabStops);

			oRect.X += (8 + m_iTextOffsetX);
			oRect.Y += m_iTextOffsetY;
			oRect.Width -= 8;
	
			if (null != Image)
				DrawImage(g, Image, oRect, ImageAlign);

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			if (Enabled)
			{
				// draw the text shadow in black
				if (ForeColor != Color.Black)
				{
					oBrush = new SolidBrush(Color.Black);
					g.DrawString(Text, Font, oBrush, oRect, oFormat);
				}

				oRect.X -= 1;
				oRect.Y -= 1;
				// draw text in this color anyway
				oBrush = new SolidBrush(Color.FromArgb(m_iFontTransparency, ForeColor));
				g.DrawString(Text, Font, oBrush, oRect, oFormat);
			}
			else
			{
				// draw disabled text in gray
				oBrush = new SolidBrush(Color.FromArgb(m_iFontTransparency, Color.Gray));
				g.DrawString(Text, Font, oBrush, oRect, oFormat);
			}
		}

		private void SetVisibility(bool pi_fState)
		{
			if (Fade)
			{
				if (pi_fState)
				{
					base.Visible = true;
					// start fade-in
					m_fFadeIn = true;
					// A fade-in restarts from an alpha of 5 and climbs toward the stored original.
					m_iTransparency = 5;
				}
				else
				{
					// start fade-out
					m_fFadeIn = false;
				}
				// start timer
				m_oTmrFade.Start();
			}
			else
			{
				base.Visible = pi_fState;
			}
		}

		#endregion //Method members

		#region Event Handlers

		/// <summary>
		/// Example fade-in with target 200 and step 15, starting from 5: twelve ticks reach 185,
		/// then 185 + 15 is not below 200, so the alpha is set to exactly 200 on the 13th tick.
		/// </summary>
		private void m_oTmrFade_Tick(object sender, EventArgs e)
		{
			if (Fade)
			{
				// The setters below take each step as the new original; the fade keeps the
				// originals it climbs back to.
				int iOrgTransparency = m_iOrgTransparency;
				int iOrgFontTransparency = m_iOrgFontTransparency;
				if (m_fFadeIn)
				{
					//fade in
					if ((Transparency + m_iFadeStep) < iOrgTransparency)
						Transparency += m_iFadeStep;
					else
						Transparency = iOrgTransparency;

					if ((FontTransparency + m_iFadeStep) < iOrgFontTransparency)
						FontTransparency += m_iFadeStep;
					else
						FontTransparency = iOrgFontTransparency;

					// Only the background alpha decides whether the fade-in continues.
					if (m_iTransparency != iOrgTransparency)
						m_oTmrFade.Start();
				}
				else
				{
					//fade out
					if ((Transparency - m_iFadeStep) > 0)
						Transparency -= m_iFadeStep;
					else
					{					
						// The panel is hidden on the same tick that the background alpha reaches
						// zero.
						Transparency = 0;
						// after fade-out is completed, hide this panel.
						base.Visible = false;
					}

					if ((FontTransparency - m_iFadeStep) > 0)
						FontTransparency -= m_iFadeStep;
					else
						FontTransparency = 0;

					if (m_iTransparency != 0)
						m_oTmrFade.Start();
				}
				// Puts back the targets that the property setters overwrote with each step, so the
				// next fade-in climbs to the designer-set values.
				m_iOrgTransparency = iOrgTransparency;
				m_iOrgFontTransparency = iOrgFontTransparency;
				base.Invalidate();

			}
		}
		#endregion //Event Handlers
	}
}
