using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace zControls
{
	/// <summary>
	/// Helpers shared by the controls and their hosts: typed reading of settings from XML,
	/// quoting, text alignment and screenshots.
	/// </summary>
	public class zTools
	{
		/// <summary>
		/// Each ApplySetting reads the InnerText of an element or attribute into the referenced
		/// value and returns the node. A null node leaves the value as it is; text that does not
		/// convert throws, and the value stays unchanged.
		/// </summary>
		public XmlNode ApplySetting(XmlNode pi_oNode, ref string po_sValue)
		{
			if (pi_oNode != null)
				po_sValue = pi_oNode.InnerText;
			return pi_oNode;
		}

		public XmlNode ApplySetting(XmlNode pi_oNode, ref int po_iValue)
		{
			if (pi_oNode != null)
				po_iValue = Convert.ToInt32(pi_oNode.InnerText, CultureInfo.InvariantCulture);
			return pi_oNode;
		}

		public XmlNode ApplySetting(XmlNode pi_oNode, ref short po_iValue)
		{
			if (pi_oNode != null)
				po_iValue = Convert.ToInt16(pi_oNode.InnerText, CultureInfo.InvariantCulture);
			return pi_oNode;
		}

		/// <summary>
		/// Accepts "True" and "true" (any case).
		/// </summary>
		public XmlNode ApplySetting(XmlNode pi_oNode, ref bool po_fValue)
		{
			if (pi_oNode != null)
				po_fValue = Convert.ToBoolean(pi_oNode.InnerText.Trim());
			return pi_oNode;
		}

		/// <summary>
		/// Accepts "." and "," as decimal separator, whatever the culture that wrote the file.
		/// </summary>
		public XmlNode ApplySetting(XmlNode pi_oNode, ref float po_dValue)
		{
			if (pi_oNode != null)
				po_dValue = Convert.ToSingle(pi_oNode.InnerText.Replace(',', '.'), CultureInfo.InvariantCulture);
			return pi_oNode;
		}

		/// <summary>
		/// Puts the text in double quotes, as AT commands take their string parameters.
		/// </summary>
		public static string Quote(string pi_sText)
		{
			return "\"" + pi_sText + "\"";
		}

		/// <summary>
		/// Sets the horizontal (Alignment) and vertical (LineAlignment) parts of a StringFormat
		/// from a ContentAlignment.
		/// </summary>
		public static void TranslateContentAlignment(ContentAlignment pi_oAlign, ref StringFormat po_oFormat)
		{
			switch (pi_oAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					po_oFormat.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					po_oFormat.Alignment = StringAlignment.Center;
					break;
				default:
					po_oFormat.Alignment = StringAlignment.Far;
					break;
			}
			switch (pi_oAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					po_oFormat.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					po_oFormat.LineAlignment = StringAlignment.Center;
					break;
				default:
					po_oFormat.LineAlignment = StringAlignment.Far;
					break;
			}
		}

		/// <summary>
		/// Picture of the window pi_iHwnd at x/y, for a form placed into it as background. Another
		/// program's window cannot be read here, so there is no picture: null.
		/// </summary>
		public static Image MakeScreenshot(IntPtr pi_iHwnd, int pi_iX, int pi_iY)
		{
			return null;
		}
	}
}
