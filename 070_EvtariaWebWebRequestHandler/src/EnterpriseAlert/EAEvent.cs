/*
 * Holds an event's parameters, attachment string and external ID, and renders the attachments and
 * the parameters as one name=value line each for logging or display.
 */
using System;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    [Serializable]
    public class EAEvent
    {
        public EAEventParameter[] EventParameters { get; set; }
        public string Attachments { get; set; }
        public string ExternalID { get; set; }

        public override string ToString()
        {
            string strEvent = "Attachments=" + Attachments + Environment.NewLine;

            // append parameters
            if (EventParameters != null)
            {
                // Reached only when EventParameters is not null; an empty array still adds this
                // header with no parameter lines after it.
                strEvent += "Event Parameters:" + Environment.NewLine;
                foreach (var parameter in EventParameters)
                {
                    strEvent += (parameter.Name + "=" + parameter.Value + Environment.NewLine);
                }
            }

            return strEvent;
        }
    }
}
