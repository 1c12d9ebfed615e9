/*
 * Serializable description of one channel type: how it is loaded, its names, the file it comes
 * from and whether it needs a license. ToString shows the name and the type name.
 */
using System;

namespace Evtaria.Modules.ChannelHost.ChannelTypes
{
	[Serializable]
	public class ChannelTypeInfo
	{
		public ChannelLoadTypes LoadType { get; set; }

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public string TypeName { get; set; }

		public string FilePath { get; set; }

		public bool LicenseRequired { get; set; }

		public override string ToString()
		{
			return string.Format("{0}, {1}", this.Name, this.TypeName);
		}
	}
}
