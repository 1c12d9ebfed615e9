/*
 * Holds one set of directory bind credentials with validity flags for the forest, domain and
 * distinguished-name targets; IsValid combines the flags and ToString summarizes them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
	[Serializable()]
	[DataContract()]
	public class ActiveDirectoryCredentials
	{
		[DataMember()]
		public Guid ID { get; set; }

		[DataMember()]
		public string Domain { get; set; }								

		[DataMember()]
		public string DistName { get; set; }

		[DataMember()]
		public string Forest { get; set; }

		[DataMember()]
		public string AccountName { get; set; }

		[DataMember()]
		public string Password { get; set; }		

		[DataMember()]
		public bool IsValidForForest { get; set; }

		[DataMember()]
		public bool IsValidForDomain { get; set; }

		[DataMember()]
		public bool IsValidForDistName { get; set; }

		/// <summary>
		/// Has no DataMember attribute, so data-contract serialization leaves it out.
		/// </summary>
		public List<ActiveDirectoryEntry> AccessibleDomains { get; set; }


		[DataMember()]
		public bool UseSsl { get; set; }

		/// <summary>
		/// True when at least one of the three flags is set, e.g. only IsValidForDistName true
		/// gives true.
		/// </summary>
		public bool IsValid
		{
			get { return IsValidForDomain || IsValidForForest || IsValidForDistName; }
		}


		/// <summary>
		/// Password is not part of this text; e.g. forest f valid and domain d invalid gives
		/// "Forest: f(valid), Domain: d(invalid), ...".
		/// </summary>
		public override string ToString()
		{
			string forest = IsValidForForest ? "valid" : "invalid";
			string domain = IsValidForDomain ? "valid" : "invalid";
			string distName = IsValidForDistName ? "valid" : "invalid";

			return string.Format("Forest: {0}({1}), Domain: {2}({3}), DistName: {4}({5}), User: {6}, SSL: {7}",
				Forest, forest, Domain, domain, DistName, distName, AccountName, UseSsl);
		}
	}
}
