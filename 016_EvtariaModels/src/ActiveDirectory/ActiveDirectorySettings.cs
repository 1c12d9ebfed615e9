/*
 * Collects directory synchronization and authentication settings, including the credential list,
 * the property mappings and the regex rules.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
	[Serializable()]
	[DataContract()]
	public class ActiveDirectorySettings
	{
		[DataMember()]
		public bool SyncEnabled { get; set; }

		[DataMember()]
		public int SyncInterval { get; set; }

		[DataMember()]
		public bool SyncFeeds { get; set; }

		[DataMember()]
		public bool SyncDisabledUsers { get; set; }

		[DataMember()]
		public AuthenticationModes AuthenticationMode { get; set; }

		[DataMember()]
		public string VirtualDirectoryPath { get; set; }

		[DataMember()]
		public DateTime? LastSync { get; set; }

		[DataMember()]
		public List<ActiveDirectoryCredentials> Credentials { get; set; }

		[DataMember()]
		public string DefaultNotificationProfile { get; set; }

		[DataMember()]
		public PropertyMappings Mappings { get; set; }

		[DataMember()]
		public List<RegExRule> RegExMappings { get; set; }

		/// <summary>
		/// Creates the three collections so a new instance starts with them non-null; data-contract
		/// deserialization does not run this constructor, so members missing from the input stay
		/// null.
		/// </summary>
		public ActiveDirectorySettings()
		{
			this.Credentials = new List<ActiveDirectoryCredentials>();
			this.Mappings = new PropertyMappings();
			this.RegExMappings = new List<RegExRule>();
		}
	}
}
