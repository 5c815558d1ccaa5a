using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Picture chooser for zBitmap properties. It opens a file dialog and builds a new zBitmap from
	/// the chosen path.
	/// </summary>
	internal class zBitmapEditor : UITypeEditor
	{
		private bool m_fCanceled = false;
		private string m_sBitmap = null;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a grid context, an instance or a provider, the incoming value is returned as
			// it is.
			if(context!=null && context.Instance!=null && provider!=null)
			{
				// Create an instance of the dialog box.
				OpenFileDialog dlgOpen = new OpenFileDialog();

				// Handle the FileOk event to determine whether
				// the user has selected a valid file.
				dlgOpen.FileOk += new System.ComponentModel.CancelEventHandler(dlgOpen_FileOk);

				// Configure the dialog box.
				dlgOpen.Filter = "All Picture files (*.bmp, *.jpg, *.jpeg, *.gif, *.tif, *.png)|*.bmp;*.jpg;*.jpeg;*.gif;*.tif;*.png|All files (*.*)|*.*";

				// Display the dialog box.
				DialogResult result = dlgOpen.ShowDialog();

				// Only an OK result that FileOk did not cancel replaces the value. Otherwise the
				// previous bitmap stays.
				if (result == DialogResult.OK && !m_fCanceled)
				{
					m_sBitmap=dlgOpen.FileName;
					value = new zBitmap(m_sBitmap);
				}
				dlgOpen.Dispose();
			}
			return value;
			
		}

		/// <summary>
		/// Lets the grid draw a small preview next to the property.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
			return true;
		}
		public override void PaintValue(PaintValueEventArgs e) 
		{
			base.PaintValue (e);
			// No bitmap, or a bitmap without an Image, is drawn as a white box.
			if (e.Value != null && ((zBitmap)(e.Value)).Image != null)
			{
				e.Graphics.DrawImage(((zBitmap)(e.Value)).Image, e.Bounds);
			}
			else
			{
				e.Graphics.FillRectangle(Brushes.White, e.Bounds);
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// The editor opens a modal file dialog.
			if (context != null && context.Instance != null) 
				return UITypeEditorEditStyle.Modal;
			else
			{
				return base.GetEditStyle (context);
			}
		}
		/// <summary>
		/// Records whether a FileOk handler cancelled the selection, which is read after the dialog
		/// closes.
		/// </summary>
		private void dlgOpen_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_fCanceled = e.Cancel;
		}
	}
}
