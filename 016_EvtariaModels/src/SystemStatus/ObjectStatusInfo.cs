/*
 * Serializable status of one object on a kernel instance. Its single string Parameter can also be
 * read and set as a number or a date through XmlIgnore views, so XML serialization stores only the
 * string.
 */
using System;
using Evtaria.Kernel;
using Evtaria.Xml;
using System.Xml.Serialization;

namespace Evtaria.Models.SystemStatus
{
    [Serializable]
    public class ObjectStatusInfo
    {
        public int KernelInstanceId { get; set; }
        public Evtaria.Kernel.SystemStatus.Objects Object { get; set; }
        public Evtaria.Kernel.SystemStatus.Status Status { get; set; }
        public int Threshold { get; set; }
        public string Parameter { get; set; }
        public DateTime Timestamp { get; set; }

        [XmlIgnore]
        public int? ParameterAsNumber
        {
            get
            {
                int value;
                // Returns null for null, empty or non-integer text; e.g. "42" gives 42 and "4.2"
                // gives null.
                if (!string.IsNullOrEmpty(Parameter) && int.TryParse(Parameter, out value))
                {
                    return value;
                }

                return null;
            }
            set
            {
                Parameter = value.HasValue ? value.Value.ToString() : null;
            }
        }

        [XmlIgnore]
        public DateTime? ParameterAsDateTime
        {
            get
            {
                if (!string.IsNullOrEmpty(Parameter))
                {
                    // Unlike the number view, there is no parse guard here: any non-empty text
                    // goes to CXMLMessage.DateTimeFromString. The setter writes
                    // CXMLMessage.DateTimeToString output, so both directions use CXMLMessage's
                    // format.
                    return CXMLMessage.DateTimeFromString(Parameter);
                }

                return null;
            }
            set
            {
                Parameter = value.HasValue ? CXMLMessage.DateTimeToString(value.Value) : null;
            }
        }

        public KernelInstanceInfo KernelInstance { get; set; }
    }
}
