namespace Evtaria.Modules.BMCBPPMConnector.ImpactManagerWS {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public enum IMBufferType {
        
        /// <remarks/>
        BMCII_BUFFER_MODE_DEFAULT,
        
        /// <remarks/>
        BMCII_BUFFER_MODE_MEMORY,
        
        /// <remarks/>
        BMCII_BUFFER_MODE_DISK,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public enum IMMessageType {
        
        /// <remarks/>
        MSG_TYPE_NEW_EVENT,
        
        /// <remarks/>
        MSG_TYPE_MOD_EVENT,
    }
    
    /// <summary>
    /// The type of a slot's value, one for each element a <see cref="value"/> may hold.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public enum DataType {
        
        /// <remarks/>
        STRING,
        
        /// <remarks/>
        INTEGER,
        
        /// <remarks/>
        LONG,
        
        /// <remarks/>
        SHORT,
        
        /// <remarks/>
        BYTE,
        
        /// <remarks/>
        FLOAT,
        
        /// <remarks/>
        DOUBLE,
        
        /// <remarks/>
        STRING_ARRAY,
        
        /// <remarks/>
        INTEGER_ARRAY,
        
        /// <remarks/>
        LONG_ARRAY,
        
        /// <remarks/>
        SHORT_ARRAY,
        
        /// <remarks/>
        BYTE_ARRAY,
        
        /// <remarks/>
        FLOAT_ARRAY,
        
        /// <remarks/>
        DOUBLE_ARRAY,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class Connect {
        
        /// <remarks/>
        public string userName { get; set; }
        
        /// <remarks/>
        public string password { get; set; }
        
        /// <remarks/>
        public string imname { get; set; }
        
        /// <remarks/>
        public IMBufferType bufferType { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class Connect_output {
        
        /// <remarks/>
        public long connectionId { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class Disconnect {
        
        /// <remarks/>
        public long connection { get; set; }
        
        /// <remarks/>
        public bool deleteBuffer { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class Disconnect_output {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class GetCellInfo {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class CellInfo {
        
        /// <remarks/>
        public string cell_name { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class CellInfo_Array_output {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CellInfo_Array")]
        public CellInfo[] CellInfo_Array { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class QueryEvents {
        
        /// <remarks/>
        public string query { get; set; }
        
        /// <remarks/>
        public string imname { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class QueryEventByID {
        
        /// <remarks/>
        public string eventId { get; set; }
        
        /// <remarks/>
        public string imname { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class QueryResultHandle_output {
        
        /// <remarks/>
        public string resultHandle { get; set; }
        
        /// <remarks/>
        public long resultCount { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class RetrieveQueryResults {
        
        /// <remarks/>
        public string retrieveResultHandle { get; set; }
        
        /// <remarks/>
        public int startIndex { get; set; }
        
        /// <remarks/>
        public int num_of_events { get; set; }
        
        /// <remarks/>
        public int timeout { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class RetrieveQueryResults_output {
        
        /// <summary>
        /// One entry per event, each the event's slots.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Event", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("NameValue_element", IsNullable=false, NestingLevel=1)]
        public NameValue[][] results { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class EndQuery {
        
        /// <remarks/>
        public string resultHandle { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class EndQuery_output {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class SendEvent {
        
        /// <remarks/>
        public long connection { get; set; }
        
        /// <remarks/>
        public Event message { get; set; }
        
        /// <remarks/>
        public string messageClass { get; set; }
        
        /// <remarks/>
        public IMMessageType messageType { get; set; }
        
        /// <remarks/>
        public int timeout { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class SendEvent_output {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class Event {
        
        /// <remarks/>
        public string subject { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NameValue_element")]
        public NameValue[] NameValue_element { get; set; }
    }
    
    /// <summary>
    /// One slot of an event.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class NameValue {
        
        /// <remarks/>
        public string name { get; set; }
        
        /// <remarks/>
        public value value { get; set; }
        
        /// <remarks/>
        public DataType value_type { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool value_typeSpecified { get; set; }
    }
    
    /// <summary>
    /// A slot's value: one element, named after its type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class value {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("string_value", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("int_value", typeof(int))]
        [System.Xml.Serialization.XmlElementAttribute("long_value", typeof(long))]
        [System.Xml.Serialization.XmlElementAttribute("short_value", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("byte_value", typeof(sbyte))]
        [System.Xml.Serialization.XmlElementAttribute("float_value", typeof(float))]
        [System.Xml.Serialization.XmlElementAttribute("double_value", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("string_array", typeof(ArrayOf_String))]
        [System.Xml.Serialization.XmlElementAttribute("int_array", typeof(ArrayOf_Int))]
        [System.Xml.Serialization.XmlElementAttribute("long_array", typeof(ArrayOf_Long))]
        [System.Xml.Serialization.XmlElementAttribute("short_array", typeof(ArrayOf_Short))]
        [System.Xml.Serialization.XmlElementAttribute("byte_array", typeof(ArrayOf_Byte))]
        [System.Xml.Serialization.XmlElementAttribute("float_array", typeof(ArrayOf_Float))]
        [System.Xml.Serialization.XmlElementAttribute("double_array", typeof(ArrayOf_Double))]
        public object Item { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_String {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("string_element")]
        public string[] string_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Int {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("int_element")]
        public int[] int_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Long {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("long_element")]
        public long[] long_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Short {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("short_element")]
        public short[] short_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Byte {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("byte_element")]
        public sbyte[] byte_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Float {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("float_element")]
        public float[] float_element { get; set; }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:ImpactManager")]
    public partial class ArrayOf_Double {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("double_element")]
        public double[] double_element { get; set; }
    }
}
