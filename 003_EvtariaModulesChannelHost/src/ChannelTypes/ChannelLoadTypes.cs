
/*
 * Names two channel load kinds and a manager contract that takes logging settings and returns the
 * channel infos found in a directory.
 */
namespace Evtaria.Modules.ChannelHost.ChannelTypes
{
    public enum ChannelLoadTypes
    {
        Assemby,
        NodeJS
    }

    public interface IChannelTypeManager
    {
        void Init(string strLogFilePath, int nLoggingLevel, string strModuleName);

        ChannelTypeInfo[] GetChannels(string strDirectory);
    }
}
