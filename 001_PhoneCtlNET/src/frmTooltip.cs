/*
 * Topmost tooltip that paints its Text itself, one character at a time, colouring the character at
 * SelectedIndex with the colour named by SelectColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Shows the characters of a multi-press phone key; the one the next press picks
	/// (SelectedIndex) is drawn in SelectColor.
	/// </summary>
	public class frmTooltip : System.Windows.Forms.Form
	{
		/// <summary>
		/// -1 matches no loop index, so nothing is highlighted.
		/// </summary>
		private int m_iSelectedIndex = -1;
		private string m_sSelectColor = "Red";

		public frmTooltip()
		{
			this.BackColor = System.Drawing.Color.LightYellow;
			this.ForeColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(200, 24);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmTooltip";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
		}

		public int SelectedIndex
		{
			get { return m_iSelectedIndex; }
			set
			{
				m_iSelectedIndex = value;
				// Invalidate makes OnPaint run so the new highlight shows; setting SelectColor
				// does not repaint.
				Invalidate();
			}
		}

		public string SelectColor
		{
			get { return m_sSelectColor; }
			set { m_sSelectColor = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			float fLeft = 0;
			StringFormat oFormat = StringFormat.GenericTypographic;
			for (int i = 0; i < Text.Length; i++)
			{
				string sChar = Text.Substring(i, 1);
				Color oColor = (i == m_iSelectedIndex) ? Color.FromName(m_sSelectColor) : ForeColor;
				using (SolidBrush oBrush = new SolidBrush(oColor))
				{
					e.Graphics.DrawString(sChar, Font, oBrush, fLeft, 0, oFormat);
				}
				// GenericTypographic measures a lone space as zero width, so a space is measured
				// as "_" to move the pen on. For "a b", the second character advances by the width
				// of "_".
				fLeft += e.Graphics.MeasureString(sChar == " " ? "_" : sChar, Font, 0, oFormat).Width;
			}
		}
	}
}
