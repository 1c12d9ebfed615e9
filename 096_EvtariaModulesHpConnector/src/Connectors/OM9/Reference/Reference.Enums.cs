namespace Evtaria.Modules.HpConnector.Connectors.OM9.Reference
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident")]
    public enum ActionStatus
    {

        /// <remarks/>
        unknown,

        /// <remarks/>
        notAvailable,

        /// <remarks/>
        available,

        /// <remarks/>
        running,

        /// <remarks/>
        succeeded,

        /// <remarks/>
        failed,

        /// <remarks/>
        discarded,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident")]
    public enum ActionType
    {

        /// <remarks/>
        AutomaticAction,

        /// <remarks/>
        OperatorAction,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter")]
    public enum DateOperators
    {

        /// <remarks/>
        to,

        /// <remarks/>
        from,

        /// <remarks/>
        at,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident")]
    public enum EscalationStatus
    {

        /// <remarks/>
        notEscalated,

        /// <remarks/>
        escalationReceived,

        /// <remarks/>
        escalationSent,
    }
}
