using System;
using System.Collections;

namespace zControls
{
	/// <summary>
	/// Orders zListboxItems by their text, as the current culture sorts, ignoring case.
	/// </summary>
	public class zListboxSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			return String.Compare(((zListboxItem)x).Text, ((zListboxItem)y).Text, true);
		}
	}
}
