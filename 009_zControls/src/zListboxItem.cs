namespace zControls
{
	/// <summary>
	/// One line of a zListbox: the text shown and an object the host keeps with it.
	/// </summary>
	public class zListboxItem
	{
		private string m_sText;
		private object m_oItemObj = null;

		public zListboxItem(string pi_sText)
		{
			m_sText = pi_sText;
		}

		public string Text
		{
			get
			{
				return m_sText;
			}
		}

		public object ItemObj
		{
			get
			{
				return m_oItemObj;
			}
			set
			{
				m_oItemObj = value;
			}
		}
	}
}
