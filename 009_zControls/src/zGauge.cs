using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace zControls
{
	/// <summary>Implements a graphical analogue gauge panel.</summary>
	public class zGauge : zPanel
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Needle angle in radians, added to AngleOffset before drawing.
		/// </summary>
		private float m_dAngle = 0; // in rad. default: 0 rad = zero degrees
		private float m_dRadius = 0;
		private Point m_oOrigin;
		private Color m_oNeedleColor;
		private LineCap m_oBeginCap = LineCap.DiamondAnchor;
		private LineCap m_oEndCap = LineCap.Round;
		private int m_iNeedleWidth = 1;
		private float m_dAdjustAngle = 1.6F; // in rad.

		public float Angle
		{
			get
			{
				return m_dAngle;
			}
			set
			{
				m_dAngle = value;
				Invalidate();
			}
		}

		/// <summary>Specifies the angular offset in radians, where an angle of pi/2 corresponds to the North direction.</summary>
		public float AngleOffset
		{
			get
			{
				return m_dAdjustAngle;
			}
			set
			{
				m_dAdjustAngle = value;
				Invalidate();
			}
		}

		public float GaugeRadius
		{
			get
			{
				return m_dRadius;
			}
			set
			{
				m_dRadius = value;
				Invalidate();
			}
		}

		public Point NeedleOrigin
		{
			get
			{
				return m_oOrigin;
			}
			set
			{
				m_oOrigin = value;
				Invalidate();
			}
		}

		public int NeedleWidth
		{
			get
			{
				return m_iNeedleWidth;
			}
			set
			{
				m_iNeedleWidth = value;
				Invalidate();
			}
		}

		public Color NeedleColor
		{
			get
			{
				return m_oNeedleColor;
			}
			set
			{
				m_oNeedleColor = value;
				Invalidate();
			}
		}

		public LineCap BeginCap
		{
			get
			{
				return m_oBeginCap;
			}
			set
			{
				m_oBeginCap = value;
				Invalidate();
			}
		}

		public LineCap EndCap
		{
			get
			{
				return m_oEndCap;
			}
			set
			{
				m_oEndCap = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Hides Control.Width; a width set through a base reference does not move the needle
		/// origin.
		/// </summary>
		public new int Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				// The origin is re-centred horizontally after each width change, overwriting any
				// NeedleOrigin X set earlier.
				base.Width = value;
				//-------------------------------
				//this adjustment must be made, 
				//so that the X coordinate of the origin
				//represents correctly the square zGauge
				//center after changing the Width 
				//in design time.
				//------------------------------
				m_oOrigin.X = Width / 2;
				Invalidate();
			}
		}
		
		public new int Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				// The origin is re-centred vertically after each height change, overwriting any
				// NeedleOrigin Y set earlier.
				base.Height = value;
				//-------------------------------
				//this adjustment must be made, 
				//so that the Y coordinate of the origin
				//represents correctly the square zGauge
				//center after changing the Height 
				//in design time.
				//------------------------------
				m_oOrigin.Y = Height / 2;
				Invalidate();
			}
		}
		
		public zGauge() : this(new Rectangle(0, 0, 80, 80))
		{
		}

		public zGauge(int Left, int Top, int Width, int Height) : this(new Rectangle(Left, Top, Width, Height))
		{
		}

		public zGauge(Point Position, Size Dimension) : this(new Rectangle(Position, Dimension))
		{

		}

		public zGauge(Rectangle Rect)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.Location = Rect.Location;
			this.Size = Rect.Size;
			// Text is cleared so the base paint draws no caption over the gauge.
			this.Text = "";

			// Centre origin and half-width radius: an 80x80 gauge gets origin (40,40) and radius
			// 40.
			NeedleOrigin = new Point(Width / 2, Height / 2);
			NeedleColor = Color.White;
			GaugeRadius = Width / 2;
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		// function members
		protected override void OnPaint(PaintEventArgs pe)
		{
			// do base painting
			base.OnPaint(pe);
			
			// set up the pen
			Pen	oAnalogPen = new Pen(m_oNeedleColor, Convert.ToSingle(m_iNeedleWidth));
			oAnalogPen.EndCap = m_oEndCap;
			oAnalogPen.StartCap = m_oBeginCap;
			// Subtracting cos and sin turns the screen's downward y axis around; angle 0 plus the
			// default 1.6 rad offset points almost straight up.
			Point oPoint = new Point(m_oOrigin.X - Convert.ToInt32(m_dRadius * Math.Cos(m_dAngle + m_dAdjustAngle)),
				m_oOrigin.Y - Convert.ToInt32(m_dRadius * Math.Sin(m_dAngle + m_dAdjustAngle)));
			
			// draw it
			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Drawn after base.OnPaint, so the needle is on top of the background and text.
			pe.Graphics.DrawLine(oAnalogPen, m_oOrigin, oPoint);
			oAnalogPen.Dispose();
		}
	}
}
