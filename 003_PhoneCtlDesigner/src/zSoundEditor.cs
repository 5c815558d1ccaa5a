/*
 * Lets a property grid pick a sound file. GetEditStyle asks for a modal editor when there is an
 * instance being edited. EditValue then shows an open-file dialog filtered to .wav files and
 * returns the chosen path, or the old value if the dialog is cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace PhoneCtlDesigner
{
	//********************************************************************************
	public class zSoundEditor : System.Drawing.Design.UITypeEditor
	{
		private bool m_fCanceled = false;
		//................................................................................
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, an instance or a service provider, no dialog is shown and the
			// value comes back unchanged.
			if (context != null && (context.Instance != null) && (provider != null))
			{
				OpenFileDialog dlgOpen = new OpenFileDialog();
				
				dlgOpen.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgOpen_FileOk);
				dlgOpen.Filter = "All Wave files (*.wav)|*.wav|All files (*.*)|*.*";
				m_fCanceled = (dlgOpen.ShowDialog() != DialogResult.OK) || m_fCanceled;

				if (!m_fCanceled)  value = dlgOpen.FileName;
				dlgOpen.Dispose();
			}
			
			return value;
		}
		//................................................................................
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The editor asks for Modal only when it is editing a real instance: EditValue opens a
			// modal file dialog.
			if (context != null && (context.Instance != null))  return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}
		// event handeling functions
		//................................................................................
		private void dlgOpen_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Raised when the user confirms a file; copies the Cancel flag, which EditValue checks
			// before taking FileName.
			m_fCanceled = e.Cancel;
		}
		//................................................................................
	}
}
