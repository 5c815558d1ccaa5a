using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Microsoft.DirectX.DirectSound;

namespace zControls
{
	/// <summary>
	/// zPanel that lists zListboxItems, one per line, and marks the selected one with a bar: the
	/// SelectBarColor at SelectBarTransparency, or the SelectbarImage when CustomDrawn. The arrow
	/// keys, PageUp/PageDown, Home/End, the wheel, a click on a line and the scroll buttons move
	/// the selection.
	/// </summary>
	public class zListbox : zPanel
	{
		#region Variables
		private zItemList m_oItems = new zItemList();
		private int m_iSelectedIndex = -1;
		/// <summary>
		/// Index of the first line shown.
		/// </summary>
		private int m_iTopIndex = 0;
		private Color m_oSelectBarColor = Color.DarkRed;
		private int m_iSelectBarTransparency = 200;
		private Image m_oSelectbarImage = null;
		private bool m_fScrollButtons = false;
		private bool m_fDesignMode = false;

		// DirectSound
		private SecondaryBuffer m_oSndBufferClick = null;
		private SecondaryBuffer m_oSndBufferFocus = null;
		private Device m_oSndDevice = null;
		#endregion //Variables

		#region Properties
		public zItemList Items
		{
			get
			{
				return m_oItems;
			}
		}

		/// <summary>
		/// -1 is no selection. A value outside -1..Items.Count-1 throws ArgumentOutOfRangeException.
		/// Every set, also of the same index, scrolls the line into view and raises
		/// SelectedIndexChanged.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				// the items may have been cleared since
				return (m_iSelectedIndex < m_oItems.Count) ? m_iSelectedIndex : -1;
			}
			set
			{
				if ((value < -1) || (value >= m_oItems.Count))
					throw new ArgumentOutOfRangeException("SelectedIndex", value, "No such item.");

				m_iSelectedIndex = value;
				if ((value >= 0) && (value < m_iTopIndex))
					m_iTopIndex = value;
				if (value >= m_iTopIndex + VisibleLines)
					m_iTopIndex = value - VisibleLines + 1;
				Invalidate();

				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// null when nothing is selected.
		/// </summary>
		public zListboxItem SelectedItem
		{
			get
			{
				return (SelectedIndex >= 0) ? m_oItems[SelectedIndex] : null;
			}
		}

		public Color SelectBarColor
		{
			get
			{
				return m_oSelectBarColor;
			}
			set
			{
				m_oSelectBarColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Alpha of the bar, colour or image. Values outside 0..255 are ignored.
		/// </summary>
		public int SelectBarTransparency
		{
			get
			{
				return m_iSelectBarTransparency;
			}
			set
			{
				if ((value >= 0) && (value <= 255))
				{
					m_iSelectBarTransparency = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Used instead of the bar colour when CustomDrawn is true.
		/// </summary>
		public Image SelectbarImage
		{
			get
			{
				return m_oSelectbarImage;
			}
			set
			{
				m_oSelectbarImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows a page-up and a page-down button at the right edge, top and bottom.
		/// </summary>
		public bool ScrollButtons
		{
			get
			{
				return m_fScrollButtons;
			}
			set
			{
				m_fScrollButtons = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Settable for a designer that hosts the list: then it shows sample lines instead of its
		/// items and ignores keys and mouse.
		/// </summary>
		public new bool DesignMode
		{
			get
			{
				return m_fDesignMode;
			}
			set
			{
				m_fDesignMode = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Must be set before AssignSoundFile, or no sound buffers are created.
		/// </summary>
		public Device SoundDevice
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

		private int LineHeight
		{
			get
			{
				return Font.Height;
			}
		}

		private int VisibleLines
		{
			get
			{
				return Math.Max(1, (Height - TextOffsetY) / LineHeight);
			}
		}

		/// <summary>
		/// Width of the scroll button column, 0 without scroll buttons.
		/// </summary>
		private int ButtonWidth
		{
			get
			{
				return m_fScrollButtons ? LineHeight : 0;
			}
		}
		#endregion //Properties

		public event EventHandler SelectedIndexChanged;

		#region Method members
		public zListbox() : this(0, 0, 120, 100)
		{
		}

		public zListbox(int Left, int Top, int Width, int Height) : base(Left, Top, Width, Height, "")
		{
			SetStyle(ControlStyles.Selectable, true);
			TabStop = true;
		}

		public void PageUp()
		{
			MoveSelection(-VisibleLines);
		}

		public void PageDown()
		{
			MoveSelection(VisibleLines);
		}

		/// <summary>
		/// Moves the selection by pi_iLines, stopping at the first and last item, and plays the
		/// focus sound when it moved.
		/// </summary>
		private void MoveSelection(int pi_iLines)
		{
			if (m_oItems.Count == 0)
				return;

			int iIndex = Math.Max(0, Math.Min(m_oItems.Count - 1, SelectedIndex + pi_iLines));
			if (iIndex != SelectedIndex)
			{
				SelectedIndex = iIndex;
				if (null != m_oSndBufferFocus)
				{
					m_oSndBufferFocus.Stop();
					m_oSndBufferFocus.Play(0, BufferPlayFlags.Default);
				}
			}
		}

		/// <summary>
		/// Draws image and caption as the panel does, then the visible lines with the selection
		/// bar and the scroll buttons.
		/// </summary>
		public override void DoPaint(PaintEventArgs pe, Point loc)
		{
			base.DoPaint(pe, loc);

			Graphics g = pe.Graphics;
			int iTop = m_fDesignMode ? 0 : m_iTopIndex;
			int iCount = m_fDesignMode ? VisibleLines : m_oItems.Count;
			int iSelected = m_fDesignMode ? 0 : SelectedIndex;
			StringFormat oFormat = new StringFormat(StringFormatFlags.NoWrap);
			zTools.TranslateContentAlignment(TextAlign, ref oFormat);
			oFormat.LineAlignment = StringAlignment.Center;
			oFormat.Trimming = StringTrimming.EllipsisCharacter;
			SolidBrush oShadow = new SolidBrush(Color.Black);
			SolidBrush oBrush = new SolidBrush(Color.FromArgb(FontTransparency, Enabled ? ForeColor : Color.Gray));

			for (int i = iTop; (i < iCount) && (i < iTop + VisibleLines); i++)
			{
				Rectangle oLine = new Rectangle(loc.X + 2, loc.Y + TextOffsetY + (i - iTop) * LineHeight, 
												Width - ButtonWidth - 4, LineHeight);
				if (i == iSelected)
				{
					if (CustomDrawn && (null != m_oSelectbarImage))
					{
						ColorMatrix oMatrix = new ColorMatrix();
						oMatrix.Matrix33 = m_iSelectBarTransparency / 255f;
						ImageAttributes oAttrib = new ImageAttributes();
						oAttrib.SetColorMatrix(oMatrix);
						g.DrawImage(m_oSelectbarImage, oLine, 0, 0, m_oSelectbarImage.Width, m_oSelectbarImage.Height,
									GraphicsUnit.Pixel, oAttrib);
						oAttrib.Dispose();
					}
					else
						g.FillRectangle(new SolidBrush(Color.FromArgb(m_iSelectBarTransparency, m_oSelectBarColor)), oLine);
				}

				// text indented like the panel's caption, with the same shadow
				Rectangle oText = new Rectangle(oLine.X + 6 + TextOffsetX, oLine.Y, oLine.Width - 8, oLine.Height);
				string sText = m_fDesignMode ? "Item " + (i + 1) : m_oItems[i].Text;
				if (Enabled && (ForeColor != Color.Black))
					g.DrawString(sText, Font, oShadow, oText, oFormat);
				oText.Offset(-1, -1);
				g.DrawString(sText, Font, oBrush, oText, oFormat);
			}

			if (m_fScrollButtons)
			{
				// page up and page down arrows, top and bottom of the right edge
				int iX = loc.X + Width - ButtonWidth;
				int iW = ButtonWidth;
				g.FillPolygon(oBrush, new Point[] {	new Point(iX + iW / 2, loc.Y + 4), new Point(iX + iW - 4, loc.Y + iW - 4),
													new Point(iX + 4, loc.Y + iW - 4)});
				g.FillPolygon(oBrush, new Point[] {	new Point(iX + 4, loc.Y + Height - iW + 4), new Point(iX + iW - 4, loc.Y + Height - iW + 4),
													new Point(iX + iW / 2, loc.Y + Height - 4)});
			}
			oShadow.Dispose();
			oBrush.Dispose();
		}

		/// <summary>
		/// Returns false only when DirectSound throws. With no device, nothing is loaded and it
		/// still returns true. SND_FOCUS (PreventNone) is played on each move of the selection,
		/// restarting; anything else (PreventReentry) on the scroll buttons, not restarted while
		/// it plays.
		/// </summary>
		public bool AssignSoundFile(String pi_sFilename, SoundType pi_iSndType)
		{
			try
			{
				BufferDescription oBuffDesc = new BufferDescription();
				oBuffDesc.ControlFrequency = true;
				oBuffDesc.ControlVolume = true;

				if (m_oSndDevice != null && m_oSndDevice.Caps.MaxHardwareMixingStaticBuffers > 0)
					oBuffDesc.StaticBuffer = true;

				if (m_oSndDevice != null)
				{
					if (pi_iSndType == SoundType.SND_FOCUS)
						m_oSndBufferFocus = new SecondaryBuffer(pi_sFilename, oBuffDesc, m_oSndDevice);
					else
						m_oSndBufferClick = new SecondaryBuffer(pi_sFilename, oBuffDesc, m_oSndDevice);
				}
			}
			catch (SoundException)
			{
				return false;
			}

			return true;
		}
		#endregion //Method members

		#region Event Overrides
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (m_fDesignMode)
				return;

			e.Handled = true;
			switch (e.KeyCode)
			{
				case Keys.Up:		MoveSelection(-1);					break;
				case Keys.Down:		MoveSelection(1);					break;
				case Keys.PageUp:	PageUp();							break;
				case Keys.PageDown:	PageDown();							break;
				case Keys.Home:		MoveSelection(-m_oItems.Count);		break;
				case Keys.End:		MoveSelection(m_oItems.Count);		break;
				default:			e.Handled = false;					break;
			}
		}

		/// <summary>
		/// A click on a line selects it, a click on a scroll button pages up or down.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (m_fDesignMode)
				return;

			Focus();
			if (e.X >= Width - ButtonWidth)
			{
				if (null != m_oSndBufferClick)
					m_oSndBufferClick.Play(0, BufferPlayFlags.Default);
				if (e.Y < Height / 2)
					PageUp();
				else
					PageDown();
			}
			else if (e.Y >= TextOffsetY)
			{
				int iIndex = m_iTopIndex + (e.Y - TextOffsetY) / LineHeight;
				if (iIndex < m_oItems.Count)
					MoveSelection(iIndex - SelectedIndex);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if (!m_fDesignMode)
				MoveSelection(-e.Delta / 120);
		}
		#endregion //Event Overrides
	}
}
