/*
 * Builds a closed outline for a button face into a caller's GraphicsPath and turns the whole path
 * into a Region. The constructor picks one shape from the radius and the rectangle: a plain
 * rectangle, a circle, a pill with half-circle ends, or a rectangle with four rounded corners.
 * IsRound marks the circle case so callers can draw arcs instead of lines. The path is appended
 * to, not cleared.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace zControls
{
	/// <summary>
	/// Helper class to create a rounded rect in hard cases
	/// </summary>
	public class RoundedRect
	{
		/// <summary>
		/// Built from the whole path given to the constructor, so it includes any figures the path
		/// already held.
		/// </summary>
		public Region Rgn
		{
			get
			{
				return m_oRegion;
			}
		}

		/// <summary>
		/// True only when the constructor drew a full circle.
		/// </summary>
		public bool IsRound
		{
			get
			{
				return m_fIsRound;
			}
		}

		#region Private Vars
		Region m_oRegion = null;
		bool m_fIsRound = false;
		#endregion
	
		public RoundedRect(Rectangle pi_oBaseRect, ref GraphicsPath pi_oGP, int pi_iRadius)
		{
			int iDiameter = pi_iRadius + pi_iRadius;
			Rectangle Rect = new Rectangle(new Point(pi_oBaseRect.X, pi_oBaseRect.Y), new Size(iDiameter, iDiameter));
			// Width and height lose 1 so the right and bottom edges fall on the last pixel column
			// and row inside the rectangle.
			pi_oBaseRect.Width	-= 1;
			pi_oBaseRect.Height -= 1;

			// Radius 8 on a 40 by 20 rectangle gives diameter 16 and height 19, so neither special
			// case matches and four corners are drawn. Radius 10 gives 19 and a pill, and radius
			// 10 on a 20 by 20 rectangle gives a circle.
			if ( pi_iRadius <= 0)
				pi_oGP.AddRectangle(pi_oBaseRect);
			else
				// Round rect
				if (pi_oBaseRect.Width == pi_oBaseRect.Height && (iDiameter - 1) == pi_oBaseRect.Height)
				{
					pi_oGP.AddArc(pi_oBaseRect, 0, 360);
					m_fIsRound = true;		// don't know if Microsoft's Round() returns a poligon for rounded rectangles
				}
				else
				{
					// Height equals the diameter, so each end is a 180-degree arc, and top and
					// bottom lines join them.
					if (iDiameter - 1 == pi_oBaseRect.Height)
					{
						pi_oGP.AddLine(pi_oBaseRect.X + iDiameter, pi_oBaseRect.Y, pi_oBaseRect.X + pi_oBaseRect.Width - iDiameter, pi_oBaseRect.Y);
						pi_oGP.AddArc(pi_oBaseRect.X + pi_oBaseRect.Width - iDiameter, pi_oBaseRect.Y, iDiameter, iDiameter, 270f, 180f);
						pi_oGP.AddLine(pi_oBaseRect.X + pi_oBaseRect.Width - iDiameter, pi_oBaseRect.Y + pi_oBaseRect.Height , pi_oBaseRect.X + iDiameter, pi_oBaseRect.Y + pi_oBaseRect.Height);
						pi_oGP.AddArc(pi_oBaseRect.X, pi_oBaseRect.Y, iDiameter, iDiameter, 90f, 180f);
					}
					else
					{
						// The 90-degree corner arcs sit in boxes whose side is the radius itself.
						// Straight edges join them, running clockwise from the top edge.
						pi_oGP.AddLine(pi_oBaseRect.X + pi_iRadius, pi_oBaseRect.Y, pi_oBaseRect.X + pi_oBaseRect.Width - pi_iRadius, pi_oBaseRect.Y);
						pi_oGP.AddArc(pi_oBaseRect.X + pi_oBaseRect.Width - pi_iRadius, pi_oBaseRect.Y, pi_iRadius, pi_iRadius, 270f, 90f);
						pi_oGP.AddLine(pi_oBaseRect.X + pi_oBaseRect.Width, pi_oBaseRect.Y + pi_iRadius, pi_oBaseRect.X + pi_oBaseRect.Width, pi_oBaseRect.Y + pi_oBaseRect.Height - pi_iRadius);
						pi_oGP.AddArc(pi_oBaseRect.X + pi_oBaseRect.Width - pi_iRadius, pi_oBaseRect.Y + pi_oBaseRect.Height - pi_iRadius, pi_iRadius, pi_iRadius, 0f, 90f);
						pi_oGP.AddLine(pi_oBaseRect.X + pi_oBaseRect.Width - pi_iRadius, pi_oBaseRect.Y + pi_oBaseRect.Height, pi_oBaseRect.X + pi_iRadius, pi_oBaseRect.Y + pi_oBaseRect.Height);
						pi_oGP.AddArc(pi_oBaseRect.X, pi_oBaseRect.Y + pi_oBaseRect.Height - pi_iRadius, pi_iRadius, pi_iRadius, 90f, 90f);
						pi_oGP.AddLine(pi_oBaseRect.X, pi_oBaseRect.Y + pi_oBaseRect.Height - pi_iRadius, pi_oBaseRect.X, pi_oBaseRect.Y + pi_iRadius);
						pi_oGP.AddArc(pi_oBaseRect.X, pi_oBaseRect.Y, pi_iRadius, pi_iRadius, 180f, 90f);
					}
				}

			// Joins the last point to the first, ending this figure.
			pi_oGP.CloseFigure();

			m_oRegion = new Region(pi_oGP);
		}

	}
}
