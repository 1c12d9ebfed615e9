/*
 * Represents a directory node as a tree: Children holds nested entries of the same type, and
 * ToString prints name, distinguished name, Guid and security ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
	[Serializable()]
	[DataContract()]
	public class ActiveDirectoryEntry
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string DistinguishedName { get; set; }

		[DataMember]
		public Guid Guid { get; set; }

		[DataMember]
		public string SecurityId { get; set; }

		[DataMember]
		public string Forest { get; set; }

		[DataMember]
		public string Domain { get; set; }

		[DataMember]
		public List<ActiveDirectoryEntry> Children { get; set; }

		/// <summary>
		/// Kept separately from Children; nothing in this class sets it or checks it against the
		/// list.
		/// </summary>
		[DataMember]
		public bool ChildrenLoaded { get; set; }

		public override string ToString()
		{
			return string.Format("{0} ({1}), Guid: {2}, SecID: {3}", Name, DistinguishedName, Guid, SecurityId);
		}
	}
}
