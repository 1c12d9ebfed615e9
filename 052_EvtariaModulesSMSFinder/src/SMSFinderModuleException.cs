using System;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// An error of the SMS finder module: a failed send or status check, or an unexpected error
    /// wrapped so that it takes the same path.
    /// </summary>
    public class SMSFinderModuleException : ModuleException
    {
        public SMSFinderModuleException(string strMessage)
            : base(strMessage)
        {
        }

        public SMSFinderModuleException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
        }
    }
}
