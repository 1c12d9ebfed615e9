/*
 * Serializable holder that pairs a header text and title with a PageHeaderInfoType. Text starts
 * empty; the parameterless constructor leaves Title null and InfoType at its default.
 */
using System;

namespace Evtaria.Web.UI
{
    [Serializable]
    public class SiteHeaderInfo
    {
        private string m_strText = "";
        public string Text { get { return m_strText; } set { m_strText = value; } }
        public string Title { get; set; }
        PageHeaderInfoType m_InfoType;
        public PageHeaderInfoType InfoType { get { return m_InfoType; } set { m_InfoType = value; } }

        public SiteHeaderInfo(string strText, PageHeaderInfoType type)
        {
            m_strText = strText;
            m_InfoType = type;
        }

        public SiteHeaderInfo()
        {
        }
    }
}
