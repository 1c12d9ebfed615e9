/*
 * Holds serializable splitter options. The numeric fields start at -1 and the method at null, so
 * those values mean a property was never assigned.
 */
using System;
using System.Data.SqlClient;
using Evtaria.Xml;

namespace Evtaria.Common.SplitterSettings
{
    [Serializable]
    public class SplitterSettings
    {
        private int m_nMessagesMaxCharacters = -1;
        private string m_strSplittingMethod = null;
        private int m_nNBSSourcePort = -1;
        private int m_nNBSDestPort = -1;

        public int MessagesMaxCharacters
        {
            get { return m_nMessagesMaxCharacters; }
            set { m_nMessagesMaxCharacters = value; }
        }

        public string SplittingMethod
        {
            get { return this.m_strSplittingMethod; }
            // XmlHelper.TrimXmlElementValue is applied on every set, so the getter returns the
            // processed value rather than the raw input.
            set { this.m_strSplittingMethod = XmlHelper.TrimXmlElementValue(value); }
        }
        public int NBSSourcePort
        {
            get { return this.m_nNBSSourcePort; }
            set { this.m_nNBSSourcePort = value; }
        }
        public int NBSDestPort
        {
            get { return this.m_nNBSDestPort; }
            set { this.m_nNBSDestPort = value; }
        }
    }
}
