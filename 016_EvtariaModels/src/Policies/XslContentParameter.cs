/*
 * Names one content parameter by string id, with the XPath that locates it, an operation from
 * XslContentParameterTypes and up to two string arguments for that operation. All members are data
 * members.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Policies
{
    [Serializable]
    [DataContract()]
    public class XslContentParameter
    {
        [DataMember()]
        public String Id
        {
            get;
            set;
        }

        [DataMember()]
        public String XPath
        {
            get;
            set;
        }

        [DataMember()]
        public XslContentParameterTypes Operation
        {
            get;
            set;
        }

        [DataMember()]
        public String OperationArgument
        {
            get;
            set;
        }

        [DataMember()]
        public String OperationArgument2
        {
            get;
            set;
        }
    }
}
