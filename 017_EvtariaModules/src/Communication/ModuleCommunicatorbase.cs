using Evtaria.Xml;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.Communication
{
    /// <summary>
    /// Base class for communicating with an informing service (Indigo or previous versions).
    /// </summary>
    public abstract class ModuleCommunicatorBase
    {
        /// <summary>
        /// Initializes new instance of ModuleCommunicatorBase - base class for all communicators.
        /// </summary>
        /// <param name="mainModule">MainModule instance.</param>
        public ModuleCommunicatorBase(MainModule mainModule)
        {
            // The Logger property reads through this reference on every access, so a null main
            // module only fails once Logger is used, not here.
            this.MainModule = mainModule;
        }

        #region Properties
        /// <summary>
        /// These queue names and hosts are internal and are filled in by code in this assembly
        /// rather than by derived communicators.
        /// </summary>
        internal string MSMQName { set; get; }
        internal string MSMQHost { set; get; }
        internal string MSMQConfigName { set; get; }
        internal string MSMQConfigHost { set; get; }

        /// <summary>
        /// The MainModule instance.
        /// </summary>
        protected MainModule MainModule { get; private set; }

        /// <summary>
        /// This is not cached, so a logger replaced on the main module is picked up by every
        /// communicator.
        /// </summary>
        protected CTraceLogger Logger
        {
            get { return MainModule.Logger; }
        }
        #endregion

        /// <summary>
        /// Initializes the communicator.
        /// </summary>
        /// <returns>Returns true if the communicator has been sucessfully initialized, else false.</returns>
        public abstract bool Init();

        /// <summary>
        /// Exits (deinitializes) the communicator.
        /// This method is called before destroying the communicator instance.
        /// </summary>
        public abstract void Exit();

        /// <summary>
        /// Sends a message through the communicators communication channel.
        /// </summary>
        /// <param name="xmlMessage">The CXMLMessage instance which should be sent through the communication channel.</param>
        /// <returns>True, on success.</returns>
        public abstract bool SendMessage(CXMLMessage xmlMessage);

        /// <summary>
        /// Puts the given message back to queue. On Indigo/WCF hosts, the message may not exceed a size of 65 kByte!
        /// </summary>
        /// <param name="xmlMessage">The message which should be placed into inqueue.</param>
        /// <returns>Returns true on success otherwise false.</returns>
        public abstract bool PutMessageBackToInQueue(CXMLMessage xmlMessage);

        /// <summary>
        /// The default accepts any settings and reports success, so derived communicators only
        /// override this when the settings change their channel.
        /// </summary>
        internal virtual bool HandleModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            return true;
        }
    }
}
