/*
 * Implements IChannelTypeManager by forwarding each call by method name to the base class's
 * Invoke. A GetChannels result that is not a ChannelTypeInfo array comes back as null.
 */
using Evtaria.Common.DynamicAssemblies;
namespace Evtaria.Modules.ChannelHost.ChannelTypes
{
	public class ChannelTypeManagerWrapperStub : DynamicObjectWrapperStub<IChannelTypeManager>, IChannelTypeManager
	{
		#region IChannelTypeManager

		public void Init(string strLogFilePath, int nLoggingLevel, string strModuleName)
		{
			this.Invoke("Init", strLogFilePath, nLoggingLevel, strModuleName);
		}

		public ChannelTypeInfo[] GetChannels(string strDirectory)
		{
			return this.Invoke("GetChannels", strDirectory) as ChannelTypeInfo[];
		}

		#endregion
	}
}
