using System;
using System.Drawing;
using System.IO;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// A picture property: the file name as the design stores it and the image read from that file.
	/// A name that is empty or names no file gives no image.
	/// </summary>
	public class zBitmap
	{
		private string m_sFileName = null;
		private Image  m_oImage    = null;

		public zBitmap(string pi_sFileName)
		{
			m_sFileName = pi_sFileName;
			// Designs made on Windows use '\' in their paths. The image is copied, so the file is
			// not kept open.
			string l_sFile = pi_sFileName.Replace('\\', Path.DirectorySeparatorChar);
			if (File.Exists(l_sFile))
				using (FileStream l_oStream = File.OpenRead(l_sFile))
					m_oImage = new Bitmap(Image.FromStream(l_oStream));
		}

		public string FileName
		{
			get { return m_sFileName; }
		}

		public Image Image
		{
			get { return m_oImage; }
			set { m_oImage = value; }
		}

		public override string ToString()
		{
			return m_sFileName;
		}
	}
}
