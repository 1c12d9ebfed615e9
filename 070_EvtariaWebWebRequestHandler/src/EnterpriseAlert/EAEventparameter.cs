using System;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    /// <summary>
    /// Contains a name, value pair of an event parameter
    /// </summary>
    [Serializable]
    public class EAEventParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            // Gives "name=value"; a null part turns into an empty string.
            return Name + "=" + Value;
        }
    }
}
