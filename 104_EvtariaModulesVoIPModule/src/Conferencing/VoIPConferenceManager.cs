using System.Collections.Generic;
using Evtaria.Xml;

namespace Evtaria.Modules.VoIPModule.Conferencing
{
    /// <summary>
    /// Keeps the running conferences by ID, and the call messages held back for a conference until
    /// its initiator has joined. Callers lock the manager around a lookup and what depends on it.
    /// </summary>
    internal class VoIPConferenceManager
    {
        private static readonly VoIPConferenceManager m_Instance = new VoIPConferenceManager();
        private readonly Dictionary<string, VoIPConference> m_dictConferences = new Dictionary<string, VoIPConference>();
        private readonly Dictionary<string, List<CXMLMessage>> m_dictMessageBuffers = new Dictionary<string, List<CXMLMessage>>();

        public static VoIPConferenceManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The conference leaves the manager, with its held messages, when it completes.
        /// </summary>
        public void BufferNewConference(VoIPConference conference)
        {
            lock (this)
            {
                m_dictConferences[conference.ID] = conference;
            }
            conference.OnConferenceCompleted += (completed, state) =>
            {
                lock (this)
                {
                    m_dictConferences.Remove(completed.ID);
                    m_dictMessageBuffers.Remove(completed.ID);
                }
            };
        }

        public VoIPConference GetConference(string strConferenceID)
        {
            lock (this)
            {
                VoIPConference conference;
                return m_dictConferences.TryGetValue(strConferenceID, out conference) ? conference : null;
            }
        }

        public void BufferMessageForConference(string strConferenceID, CXMLMessage xmlMessage)
        {
            lock (this)
            {
                List<CXMLMessage> listMessages;
                if (!m_dictMessageBuffers.TryGetValue(strConferenceID, out listMessages))
                {
                    listMessages = new List<CXMLMessage>();
                    m_dictMessageBuffers.Add(strConferenceID, listMessages);
                }
                listMessages.Add(xmlMessage);
            }
        }

        public List<CXMLMessage> GetAndClearMessageBufferForConference(string strConferenceID)
        {
            lock (this)
            {
                List<CXMLMessage> listMessages;
                if (!m_dictMessageBuffers.TryGetValue(strConferenceID, out listMessages))
                {
                    return new List<CXMLMessage>();
                }
                m_dictMessageBuffers.Remove(strConferenceID);
                return listMessages;
            }
        }
    }
}
