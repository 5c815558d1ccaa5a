/*
 * Draws a Label-derived button with a translucent rounded gradient face, or with one of three
 * images when CustomDrawn is set, and raises Click from the mouse, Space or Enter.
 * OnPaintBackground and OnPaint hand off to the public DoPaintBackground and DoPaint, which can
 * also draw at another location with a forced state. The mouse and focus overrides keep the shared
 * flags m_fMouseDown and m_fClicked and the fade counter. The paint code reads these to pick
 * colors, alpha, images and the text offset. Two System.Threading timers drive the fade after a
 * click and repeated clicks while the mouse is held. Optional DirectSound buffers play on click
 * and focus.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Security;
using System.Windows.Forms;

using Microsoft.DirectX.DirectSound;

namespace zControls
{
	/// <summary> 
	/// Clean Design zButton Control
	/// </summary>
	
	// This call to an unmanaged dll requires to have the Full Trust state of a code-group.
	// Otherwise we will need to pinvoke-decorate all methods to which this attribute applies.
	[SuppressUnmanagedCodeSecurity]
	public class zButton : System.Windows.Forms.Label
	{
		/// <summary>
		/// Alpha of the normal face and border, from 0 to 255; other values are ignored. The setter
		/// also scales the image color matrix's alpha element, so 255 gives 255 * 0.00388 ≈ 0.99
		/// and 128 gives about 0.50.
		/// </summary>
		public int Transparency
		{
			get
			{
				return m_iTransparency;
			}
			set 
			{
				if ((value >= 0) && (value <= 255))
				{
					m_iTransparency = value;

					try
					{
						m_oMatrixItems[3][3] = m_iTransparency * 0.00388f;
					}
					catch (Exception)
					{
						Debug.WriteLine("Exception in Transparency");
					}


					Invalidate();
				}
			}
		}

		/// <summary>
		/// Alpha of the face and of the 3-pixel focus border while focused; out-of-range values are
		/// ignored, as in Transparency.
		/// </summary>
		public int FocusTransparency
		{
			get
			{
				return m_iFocusTransparency;
			}

			set
			{
				if ((value >= 0) && (value <= 255))
				{
					m_iFocusTransparency = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Alpha of the foreground text only; the black shadow copy in DoPaint is drawn opaque.
		/// </summary>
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
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Alpha of the disabled face and of the gray text drawn while Enabled is false.
		/// </summary>
		public int DisabledTransparency
		{
			get
			{
				return m_iDisabledTransparency;
			}
			set 
			{
				if ((value >= 0) && (value <= 255))
				{
					m_iDisabledTransparency = value;
					Invalidate();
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
				Invalidate(); 
			}
		}

		public Color DisabledColor
		{
			get
			{
				return m_oDisabledColor;
			}
			set 
			{
				m_oDisabledColor = value;
				Invalidate(); 
			}
		}

		/// <summary>
		/// Color.Empty turns off the focus fill: a focused button keeps FillColor and gets a
		/// 3-pixel light border instead.
		/// </summary>
		public Color FocusFillColor
		{
			get
			{
				return m_oFocusFillColor;
			}
			set 
			{
				m_oFocusFillColor = value;
				Invalidate(); 
			}
		}

		/// <summary>
		/// Passed to RoundedRect on each paint; 0 or less gives square corners. Half of it insets
		/// the highlight lines.
		/// </summary>
		public int Radius
		{
			get
			{
				return m_iRadius;
			}
			set 
			{
				m_iRadius = value;
				Invalidate(); 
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
				Invalidate();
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
				Invalidate(); 
			}
		}

		/// <summary>
		/// When false, no fade runs after a click, and a pressed button shows its text 1 pixel
		/// lower and to the right instead.
		/// </summary>
		public bool AnimateOnClick
		{
			get
			{
				return m_fAnimateOnClick;
			}
			set 
			{
				m_fAnimateOnClick = value;
			}
		}

		public new bool TabStop
		{
			get
			{
				return base.TabStop;
			}

			set
			{
				base.TabStop = value;
			}
		}

		/// <summary>
		/// Must be set before AssignSoundFile, which creates no buffers without a device.
		/// </summary>
		public Microsoft.DirectX.DirectSound.Device SoundDevice 
		{
			get
			{
				return m_oSndDevice;
			}
			set
			{
				m_oSndDevice = value;
			}
		}

		/// <summary>
		/// When true, the face is one of the ButtonImage* images stretched over the control instead
		/// of the gradient shape.
		/// </summary>
		public bool CustomDrawn
		{
			get
			{
				return m_fCustomDrawn;
			}

			set
			{
				m_fCustomDrawn = value;
				Invalidate();
			}
		}

		public Image ButtonImageNormal
		{
			get
			{
				return m_oButtonImages[0];
			}

			set
			{
				m_oButtonImages[0] = value;
				Invalidate();
			}
		}

		public Image ButtonImageFocused
		{
			get
			{
				return m_oButtonImages[1];
			}

			set
			{
				m_oButtonImages[1] = value;
				Invalidate();
			}
		}

		public Image ButtonImageClicked
		{
			get
			{
				return m_oButtonImages[2];
			}

			set
			{
				m_oButtonImages[2] = value;
				Invalidate();
			}
		}

		/// <summary>
		/// When true, holding the mouse down raises Click again after 1200 ms and then every 300 ms
		/// until release.
		/// </summary>
		public bool RepeatOnClick
		{
			get
			{
				return m_fRepeat;
			}
			set 
			{
				m_fRepeat = value;
			}
		}

		/////////////////////////////////////////////////
		private PaintEventHandler m_oPaintHandler;
		/// <summary>
		/// Hides Control.Paint: handlers are kept in m_oPaintHandler and called by OnPaint after
		/// the text is drawn, so they paint on top. Adding and removing lock the instance.
		/// </summary>
		public event PaintEventHandler Paint
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add 
			{ m_oPaintHandler += value;}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove 
			{ m_oPaintHandler -= value;}
		}

		#region Constructors

		public zButton() : this(new Rectangle(0,0,40,20), "zButton")
		{
		}

		public zButton(int Left, int Top, int Width, int Height, string Caption) : this(new Rectangle(Left, Top ,Width, Height), Caption)
		{
		}

		public zButton(System.Drawing.Point Position, System.Drawing.Size Dimension, string Caption) : this(new Rectangle(Position,Dimension), Caption)
		{
		}

		/// <summary>
		/// All other constructors chain here. InitializeComponent sets the styles and the fade
		/// table before location, size and caption are applied.
		/// </summary>
		public zButton(System.Drawing.Rectangle Rect, string Caption)
		{
			InitializeComponent();

			Location = Rect.Location;
			Size = Rect.Size;
			Text = Caption;
		}

		#endregion

		#region Private Variables
		
		/// <summary>
		/// Fade alphas indexed by m_iAnimCount from 5 down to 1; index 0 is never filled or read.
		/// With the default Transparency of 180, index 1 holds 149 and index 5 holds 23, so the
		/// face starts faint and brightens.
		/// </summary>
		private byte[] m_bAnimTransparency = new Byte[6];
		private System.ComponentModel.Container components = null;
		private int m_iTransparency = 180;
		private int m_iFocusTransparency = 200;
		private int m_iDisabledTransparency = 50;
		private Color m_oFillColor = Color.Silver;
		private Color m_oFocusFillColor = Color.Silver;
		private Color m_oDisabledColor = Color.DarkGray;
		private int m_iRadius = 8;
		private int m_iFontTransparency = 255;
		private int m_iTextOffsetX = 0;
		private int m_iTextOffsetY = 0;
		private bool m_fMouseDown = false;
		private System.Threading.Timer m_oTmrAnimate = null;
		private System.Threading.Timer m_oTmrRepeatClick = null;
		private bool m_fAnimateOnClick = true;
		private bool m_fClicked = false;
		/// <summary>
		/// Number of fade steps; OnClick and OnLostFocus reset m_iAnimCount to it.
		/// </summary>
		const int m_cAnimCount = 5;
		private int m_iAnimCount = 0;

		// DirectSound
		private SecondaryBuffer m_oSndBufferClick = null;
		private SecondaryBuffer m_oSndBufferFocus = null;
		private Device m_oSndDevice = null;

		// Focus, followin' the mouse
		private bool m_fFocusOnHover = true;

		// Custom Button
		private bool m_fCustomDrawn = false;
		private Image[] m_oButtonImages = new Image[3];
		/// <summary>
		/// Identity color matrix except element [3][3], which scales image alpha when CustomDrawn
		/// images are drawn.
		/// </summary>
		private float[][] m_oMatrixItems =	{
												new float[]{1, 0, 0, 0, 0},
												new float[]{0, 1, 0, 0, 0},
												new float[]{0, 0, 1, 0, 0},
												new float[]{0, 0, 0, 1, 0},
												new float[]{0, 0, 0, 0, 1}
											};

		/// <summary>
		/// Non-null only while a repeat may fire: RepeatClick checks it and KillRepeatTimer clears
		/// it.
		/// </summary>
		private MouseEventArgs m_oMouseEventArgs = null;
		private bool m_fRepeat = false;


		#endregion

		#region Vom Windows Form Designer generierter Code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the fade table from m_iTransparency as it is at construction, so later
		/// Transparency changes leave the table unchanged. For i = 5 the offset is (int)157.08 =
		/// 157, giving 180 - 157 = 23; for i = 1 it is 31, giving 149.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			// Defaults
			BackColor = Color.Transparent;
			ForeColor = Color.White;
			SetStyle(ControlStyles.Selectable, true);
			TabStop = true;
			TextAlign = ContentAlignment.MiddleCenter;

			int iVal;
			for(int i = 5; i > 0; i --)
			{
				iVal = (int)(15.707963267948966 * i / 5 * 10);
				m_bAnimTransparency[i] = Convert.ToByte(m_iTransparency - iVal);
			}
		}

		#endregion

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			base.OnPaintBackground (pe);
			// The face is drawn after the base background so the transparent BackColor shows
			// through its translucent parts.
			DoPaintBackground(pe, new Point(0,0), 0);
		}

		/// <summary>
		/// State 0 derives colors and image from Focused, Enabled and the mouse. State 1 forces the
		/// normal fill and image, and state 2 forces the focus fill and the clicked image. loc
		/// offsets all drawing.
		/// </summary>
		public void DoPaintBackground(PaintEventArgs pe, Point loc, int state)
		{
			int iTransparency = m_iTransparency;
			int iFocusTransparency = m_iFocusTransparency;
			int iDisabledTransparency = m_iDisabledTransparency;

			// The fade applies only after a click not yet followed by a mouse down or focus loss.
			// The table alpha replaces the focus alpha when the focus fill is in use, and the
			// normal alpha otherwise. At count 0 the configured values stay.
			if (m_fAnimateOnClick && Enabled && m_fClicked)
			{
				if (m_iAnimCount > 0)
				{
					// Animate
					if ((m_oFocusFillColor != Color.Empty) && Focused)
					{
						iFocusTransparency = m_bAnimTransparency[m_iAnimCount];
					}
					else
					{
						iTransparency = m_bAnimTransparency[m_iAnimCount];
					}
				}
				else
				{
					if ((m_oFocusFillColor != Color.Empty) && Focused)
						iFocusTransparency = m_iFocusTransparency;
					else
						iTransparency = m_iTransparency;
				}
			}

			Color colorDark = Color.FromArgb(iTransparency, ControlPaint.Dark(m_oFillColor));
			Color colorLight = Color.FromArgb(iTransparency, ControlPaint.Light(m_oFillColor));
			Color basecolor = m_oFillColor;
			Rectangle shape = new Rectangle(loc, Size);
			Rectangle rect = new Rectangle(loc, Size);
			Pen pen;
			LinearGradientBrush lgbrush;
			GraphicsPath powpath = new GraphicsPath();

			// Disabled wins over focused because it is applied second.
			if (state == 0)
			{
				if (Focused && Enabled && m_oFocusFillColor != Color.Empty)
				{
					colorDark = Color.FromArgb(iFocusTransparency, ControlPaint.Dark(m_oFocusFillColor));
					colorLight = Color.FromArgb(iFocusTransparency, ControlPaint.Light(m_oFocusFillColor));
					basecolor = m_oFocusFillColor;
				}
				if (!Enabled && state == 0)
				{
					colorDark = Color.FromArgb(iDisabledTransparency, ControlPaint.Dark(m_oDisabledColor));
					colorLight = Color.FromArgb(iDisabledTransparency, ControlPaint.Light(m_oDisabledColor));
					basecolor = m_oDisabledColor;
				}
			}
			else
			{
				if (state == 2)
				{
					colorDark = Color.FromArgb(iFocusTransparency, ControlPaint.Dark(m_oFocusFillColor));
					colorLight = Color.FromArgb(iFocusTransparency, ControlPaint.Light(m_oFocusFillColor));
					basecolor = m_oFocusFillColor;
				}
				if (state == 1)
				{
					colorDark = Color.FromArgb(iTransparency, ControlPaint.Dark(m_oFillColor));
					colorLight = Color.FromArgb(iTransparency, ControlPaint.Light(m_oFillColor));
					basecolor = m_oFillColor;
				}
			}

			if (!CustomDrawn)
			{
				// Create gradient brush
				lgbrush = new LinearGradientBrush(shape, colorDark, colorLight, 270, false);

				RoundedRect oRoundedRect = new RoundedRect(shape, ref powpath, m_iRadius);

				// Only FillColor is checked, so a transparent normal fill also skips the fill when
				// focused or disabled.
				if (m_oFillColor != Color.Transparent)
				{
					// Fill rounded rectangle
					pe.Graphics.FillPath(lgbrush, powpath);
				}

				// Draw border
				pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// Without a focus fill, focus shows as a 3-pixel light border. Otherwise the
				// border is a 1-pixel dark line at the normal alpha.
				if ((m_oFocusFillColor == Color.Empty) && Focused)
					pen = new Pen(Color.FromArgb(iFocusTransparency, ControlPaint.Light(basecolor)), 3);
				else
					pen = new Pen(Color.FromArgb(iTransparency, ControlPaint.Dark(basecolor)), 1);

				pe.Graphics.DrawPath(pen, powpath);

				if (m_oFillColor != Color.Transparent)
				{
					// .. and lids
					int edge = m_iRadius /2;

					// A translucent white top highlight and a gray bottom shade are inset by half
					// the radius, and a circle gets arcs instead. With Radius 8 on a 40-pixel
					// width the lines run from x 4 to 36.
					pen = new Pen(Color.FromArgb(60, Color.White), 2);
					if (oRoundedRect.IsRound)
						pe.Graphics.DrawArc(pen, new Rectangle(loc.X + 2, loc.Y + 2, shape.Width - 4, shape.Height - 4), 225, 90);
					else
						pe.Graphics.DrawLine(pen, new Point(loc.X + edge, loc.Y + 3), new Point(loc.X + shape.Width - edge, loc.Y + 3));

					pen = new Pen(Color.FromArgb(30, Color.DimGray), 2);
					if (oRoundedRect.IsRound)
						pe.Graphics.DrawArc(pen, new Rectangle(loc.X + 3, loc.Y + 3, shape.Width - 6, shape.Height - 6), 30, 120);
					else
						pe.Graphics.DrawLine(pen, new Point(loc.X + edge, loc.Y + shape.Height - 4), new Point(loc.X + shape.Width - edge, loc.Y + shape.Height - 4));
				}
			}
			// Custom drawn
			else
			{
				Image img = null;

				try
				{
					// Later checks override earlier ones. Unfocused gives the normal image,
					// focused and enabled the focused image, and mouse down the clicked image;
					// disabled always gives the normal image. Any state other than 0, 1 or 2
					// leaves img null and draws nothing.
					if (state == 0)
					{
						if (!Focused)
							img = m_oButtonImages[0];

						if (Focused && Enabled)
							img = m_oButtonImages[1];

						if (Focused && Enabled && m_fMouseDown)
							img = m_oButtonImages[2];

						if (!Enabled)
							img = m_oButtonImages[0];
					}
					else
					{
						if (state == 1)
							img = m_oButtonImages[0];
						if (state == 2)
							img = m_oButtonImages[2];
					}

					// Reapplied on each paint, so images always use m_iTransparency, even where
					// the gradient face would use the focus or disabled alpha.
					m_oMatrixItems[3][3] = m_iTransparency * 0.00388f;

					if (img != null)
					{
						ColorMatrix cmAlpha = new ColorMatrix(m_oMatrixItems);
						ImageAttributes iaAlpha = new ImageAttributes();
						iaAlpha.SetColorMatrix(cmAlpha, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

						// The whole image is stretched into the control-sized rectangle at loc,
						// with alpha scaled by the matrix.
						pe.Graphics.DrawImage(img, shape, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, iaAlpha);
					}
				}
				catch (Exception e)
				{
					Debug.WriteLine("Exception in zButton::OnPaintBackground: " + e.ToString());
				}
			}
		}

		/// <summary>
		/// Text is drawn here, over the face drawn in OnPaintBackground.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			DoPaint(pe, new Point(0,0));

			if (m_oPaintHandler != null)
				m_oPaintHandler.Invoke(this, pe);			
		}

		public void DoPaint(PaintEventArgs pe, Point loc)
		{
			Rectangle rect = new Rectangle(loc, Size);

			// Text drawing
			SolidBrush drawBrush;
			StringFormat drawFormat = new StringFormat(StringFormatFlags.FitBlackBox);
			zTools.TranslateContentAlignment(TextAlign, ref drawFormat);

			// The text box starts 8 pixels in plus TextOffsetX and loses 8 pixels of width; with
			// default offsets a 40-pixel button lays out text from x 8 to 40.
			rect.X += 8 + m_iTextOffsetX;
			rect.Y += m_iTextOffsetY;
			rect.Width -= 8;

			if (m_fMouseDown && !m_fAnimateOnClick)
			{
				rect.X += 1;
				rect.Y += 1;
			}

			// Label.Image, if set, is drawn in the same shifted box using ImageAlign.
			if (this.Image != null)
				DrawImage(pe.Graphics, this.Image, rect, ImageAlign);

			pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

			if (Enabled)
			{
				// Enabled text is drawn twice for a drop shadow: a black copy in the box, then the
				// ForeColor copy 1 pixel up and left at FontTransparency. A black ForeColor gets
				// no shadow.
				if (this.ForeColor != Color.Black)
				{
					drawBrush = new SolidBrush(Color.Black);
					pe.Graphics.DrawString(Text, Font, drawBrush, rect, drawFormat);
				}

				rect.X = rect.X -1;
				rect.Y = rect.Y -1;
				drawBrush = new SolidBrush(Color.FromArgb(m_iFontTransparency, this.ForeColor));
				pe.Graphics.DrawString(Text, Font, drawBrush, rect, drawFormat);
			}
			else
			{
				drawBrush = new SolidBrush(Color.FromArgb(m_iDisabledTransparency, Color.Gray));
				pe.Graphics.DrawString(Text, Font, drawBrush, rect, drawFormat);
			}
		}
		
		#region Animation
		
		/// <summary>
		/// Runs on a thread-pool thread every 30 ms. Each tick lowers m_iAnimCount and repaints,
		/// stepping the alpha through table indices 5 to 1 and then back to the configured value.
		/// The tick after the count reaches 0 disposes the timer.
		/// </summary>
		private void Animate(Object pi_oState)
		{
			if (m_iAnimCount > 0)
			{
				m_iAnimCount--;

				if (!DesignMode)
					Invalidate();
			}
			else
			{
				if (m_oTmrAnimate != null)
				{
					m_oTmrAnimate.Dispose();
					m_oTmrAnimate = null;
				}
			}
		}

		/// <summary>
		/// Clearing m_oMouseEventArgs first means a tick waiting on the lock returns without
		/// clicking.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void KillRepeatTimer()
		{
			m_oMouseEventArgs = null;
			if (m_oTmrRepeatClick != null)
			{
				m_oTmrRepeatClick.Dispose();
				m_oTmrRepeatClick = null;
				Debug.WriteLine("Timer killed");
			}
		}

		/// <summary>
		/// The timer is one-shot and is re-armed here for 300 ms. OnClick gets null so that it does
		/// not kill this timer; it runs on the UI thread, as Click handlers expect. Stopping the
		/// sound first makes it restart on each repeat. It runs locked like KillRepeatTimer, so a
		/// release on the UI thread cannot dispose and clear the timer between check and re-arm.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void RepeatClick(Object pi_oState)
		{
			// Null means the button was released, or a real click came in, since the timer was
			// armed.
			if (m_oMouseEventArgs == null)
				return;

			if (null != m_oSndBufferClick)
				m_oSndBufferClick.Stop();

			BeginInvoke((MethodInvoker)delegate { OnClick(null); });

			if (m_oTmrRepeatClick != null)
				m_oTmrRepeatClick.Change(300, -1);
		}

		#endregion

		#region Event Overrides

		protected override void OnMouseHover(EventArgs e)
		{
			if (DesignMode)
				return;

			base.OnMouseHover (e);

				// Follow mouse, follow focus
			if (m_fFocusOnHover)
				InvokeGotFocus(this, e);
		}

		/// <summary>
		/// The repeat timer is stopped before base.OnMouseUp, even in design mode, so later ticks
		/// raise no click.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Always kill sticky buttons
			KillRepeatTimer();

			base.OnMouseUp (e);

			if (DesignMode)
				return;

			// Clearing the flag restores the normal image and text position on the repaint.
			m_fMouseDown = false;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if (DesignMode)
				return;

			// m_fClicked is cleared so a pressed button is painted without the fade until the
			// click arrives.
			m_fMouseDown = true;
			m_fClicked = false;

			// Pressing the button gives it focus through OnGotFocus.
			InvokeGotFocus(this, e);

			Invalidate();

			// The click sound is stopped here so OnClick replays it from the start.
			if (null != m_oSndBufferClick)
				m_oSndBufferClick.Stop();

				// Repeat click -> timer instance must be passed by parameter -->> caching MouseEventArgs 
			if (m_fRepeat)
			{
				m_oMouseEventArgs = e;
				// One-shot timer with period -1 and a 1200 ms first delay; RepeatClick re-arms it
				// for 300 ms after each repeat.
				m_oTmrRepeatClick = new System.Threading.Timer(new System.Threading.TimerCallback(RepeatClick), null, 1200, -1);
			}
		}
		
		/// <summary>
		/// Any non-null args, from a mouse click or from OnKeyUp, stop the repeat timer. Only
		/// RepeatClick passes null, which keeps the timer running.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (DesignMode)
				return;

				// Fire only if clicked via mouse
			if (e != null)
				KillRepeatTimer();

			// Setting m_fClicked with a full m_iAnimCount makes DoPaintBackground read the fade
			// table, starting at index 5.
			m_fClicked = true;

			m_iAnimCount = m_cAnimCount;
			// A click during a running fade restarts it on the same timer.
			if (m_fAnimateOnClick)
			{
				// First tick after 30 ms, then every 30 ms until Animate disposes the timer.
				if (m_oTmrAnimate == null)
					m_oTmrAnimate = new System.Threading.Timer(new System.Threading.TimerCallback(Animate), null, 30 ,30);
			}
			else
				Invalidate();

			if (null != m_oSndBufferClick)
				m_oSndBufferClick.Play(0, BufferPlayFlags.Default);

			// Raises Click after the fade and the sound have started.
			base.OnClick (e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (DesignMode)
				return;

			// Space and Enter raise Click on key release through InvokeOnClick, which reaches
			// OnClick with the key args. base.OnKeyUp still runs afterward with Handled set.
			if ((e.KeyCode == Keys.Space) || (e.KeyCode == Keys.Enter))
			{
				InvokeOnClick(this, e);
				e.Handled = true;
			}

			base.OnKeyUp (e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);

			// Takes real input focus also when this was reached through InvokeGotFocus from a
			// hover or a mouse down.
			Focus();

			if (DesignMode)
				return;

			Invalidate();

			if (null != m_oSndBufferFocus)
				m_oSndBufferFocus.Play(0, BufferPlayFlags.Default);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);

			if (DesignMode)
				return;

			// Clearing m_fClicked drops any running fade, so the face returns to its configured
			// alpha on the repaint.
			m_iAnimCount = m_cAnimCount;
			m_fClicked = false;
			Invalidate();

			if (null != m_oSndBufferFocus)
				m_oSndBufferFocus.Stop();
		}

		#endregion

		/// <summary>
		/// Loads a sound file into a DirectSound buffer: SND_FOCUS fills the focus buffer, and any
		/// other SoundType fills the click buffer. Returns false only on SoundException; with no
		/// SoundDevice it creates nothing and still returns true.
		/// </summary>
		public bool AssignSoundFile(String pi_sFilename, SoundType pi_iSndType)
		{
			try
			{
				BufferDescription oBuffDesc = new BufferDescription();
				oBuffDesc.ControlFrequency = true;
				oBuffDesc.ControlVolume = true;

				// A static buffer is requested only when the device reports hardware mixing for
				// static buffers.
				if (m_oSndDevice != null && m_oSndDevice.Caps.MaxHardwareMixingStaticBuffers > 0)
					oBuffDesc.StaticBuffer = true;

				if (m_oSndDevice != null)
				{
					if (pi_iSndType == SoundType.SND_FOCUS)
						m_oSndBufferFocus = new Microsoft.DirectX.DirectSound.SecondaryBuffer(pi_sFilename, oBuffDesc, m_oSndDevice);
					else
						m_oSndBufferClick = new Microsoft.DirectX.DirectSound.SecondaryBuffer(pi_sFilename, oBuffDesc, m_oSndDevice);
				}
			}
			catch (Microsoft.DirectX.DirectSound.SoundException)
			{
				return false;
			}

			return true;
		}


	} // zButton
} // zControls
