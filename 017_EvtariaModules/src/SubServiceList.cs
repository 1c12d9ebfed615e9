/*
 * Typed list of SubService objects on CollectionBase; each member casts or forwards to the untyped
 * inner List, so Add returns the new index and Remove and Contains match by Equals.
 */
using System;
using System.Collections;


namespace Evtaria.Modules
{
	public class SubServiceList : System.Collections.CollectionBase
	{
		public SubService this[int index]
		{
			get{ return (SubService)this.List[index]; }
			set{ this.List[index] = value; }
		}

		public int Add(SubService SubService)
		{
			return(this.List.Add(SubService));
		}
		public void Insert(int index, SubService SubService)
		{
			this.List.Insert(index, SubService);
		}
		public void Remove(SubService SubService)
		{
			this.List.Remove(SubService);
		}
		public bool Contains(SubService SubService)
		{
			return (this.List.Contains(SubService));
		}
	}
}
