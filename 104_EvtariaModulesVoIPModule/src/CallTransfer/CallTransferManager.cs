using System;
using System.Collections.Generic;

namespace Evtaria.Modules.VoIPModule.CallTransfer
{
    /// <summary>
    /// Keeps the transfers in progress, so that the server's call to the transfer destination,
    /// which names the transfer by its ID, finds the waiting source call.
    /// </summary>
    internal class CallTransferManager
    {
        private static readonly CallTransferManager m_Instance = new CallTransferManager();
        private readonly Dictionary<Guid, CallTransferInfo> m_dictTransferInfos = new Dictionary<Guid, CallTransferInfo>();

        public static CallTransferManager Instance
        {
            get { return m_Instance; }
        }

        public void BufferNewTransferInfo(CallTransferInfo transferInfo)
        {
            lock (m_dictTransferInfos)
            {
                m_dictTransferInfos[transferInfo.ID] = transferInfo;
            }
        }

        /// <summary>
        /// Null when no transfer of that ID is in progress.
        /// </summary>
        public CallTransferInfo GetTransferInfo(Guid transferID)
        {
            lock (m_dictTransferInfos)
            {
                CallTransferInfo transferInfo;
                return m_dictTransferInfos.TryGetValue(transferID, out transferInfo) ? transferInfo : null;
            }
        }

        public void RemoveTransferInfo(CallTransferInfo transferInfo)
        {
            if (transferInfo == null)
            {
                return;
            }
            lock (m_dictTransferInfos)
            {
                m_dictTransferInfos.Remove(transferInfo.ID);
            }
        }
    }
}
