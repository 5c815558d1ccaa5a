/*
 * Typed list of zListboxItem built on CollectionBase: adding, removing, lookup and indexing go
 * through List, while sorting works directly on InnerList.
 */
namespace zControls
{
	public class zItemList : System.Collections.CollectionBase 
	{
		public void Add(zListboxItem Item)
		{	List.Add(Item);	}

		public bool Contains(zListboxItem Item)
		{	return(List.Contains(Item));	}

		public void Remove(zListboxItem Item)
		{	List.Remove(Item);	}

		/// <summary>
		/// -1 when the item is not in the list.
		/// </summary>
		public int IndexOf(zListboxItem Item)
		{	return(List.IndexOf(Item));	}

		/// <summary>
		/// Sorting InnerList directly reorders the items without calling CollectionBase's OnSet or
		/// OnInsert hooks.
		/// </summary>
		public void Sort(System.Collections.IComparer Comparer)
		{	InnerList.Sort(Comparer);	}

		
		public zListboxItem this[int index]
		{	
			get
			{	return (zListboxItem)List[index];	}
			set
			{	List[index] = value;}
		}
	}
}
