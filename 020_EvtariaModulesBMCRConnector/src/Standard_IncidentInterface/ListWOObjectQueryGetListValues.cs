namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:HPD_IncidentInterface_WS")]
public partial class ListWOObjectQueryGetListValues {
    
    private string workInfoInstanceIDField;
    
    private string workInfoStatusField;
    
    private string workInfoTypeField;
    
    private string workInfoCommSourceField;
    
    private string workInfoSummaryField;
    
    private string workInfoNotesField;
    
    private string parentIDField;
    
    private string workInfoSecureLogField;
    
    private System.DateTime workInfoSubmitDateField;
    
    private bool workInfoSubmitDateFieldSpecified;
    
    private string workInfoAttachment1NameField;
    
    private byte[] workInfoAttachment1DataField;
    
    private int workInfoAttachment1OrigSizeField;
    
    private string workInfoAttachment2NameField;
    
    private byte[] workInfoAttachment2DataField;
    
    private int workInfoAttachment2OrigSizeField;
    
    private string workInfoAttachment3NameField;
    
    private byte[] workInfoAttachment3DataField;
    
    private int workInfoAttachment3OrigSizeField;
    
    public string WorkInfoInstanceID {
        get {
            return this.workInfoInstanceIDField;
        }
        set {
            this.workInfoInstanceIDField = value;
        }
    }
    
    public string WorkInfoStatus {
        get {
            return this.workInfoStatusField;
        }
        set {
            this.workInfoStatusField = value;
        }
    }
    
    public string WorkInfoType {
        get {
            return this.workInfoTypeField;
        }
        set {
            this.workInfoTypeField = value;
        }
    }
    
    public string WorkInfoCommSource {
        get {
            return this.workInfoCommSourceField;
        }
        set {
            this.workInfoCommSourceField = value;
        }
    }
    
    public string WorkInfoSummary {
        get {
            return this.workInfoSummaryField;
        }
        set {
            this.workInfoSummaryField = value;
        }
    }
    
    public string WorkInfoNotes {
        get {
            return this.workInfoNotesField;
        }
        set {
            this.workInfoNotesField = value;
        }
    }
    
    public string ParentID {
        get {
            return this.parentIDField;
        }
        set {
            this.parentIDField = value;
        }
    }
    
    public string WorkInfoSecureLog {
        get {
            return this.workInfoSecureLogField;
        }
        set {
            this.workInfoSecureLogField = value;
        }
    }
    
    public System.DateTime WorkInfoSubmitDate {
        get {
            return this.workInfoSubmitDateField;
        }
        set {
            this.workInfoSubmitDateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool WorkInfoSubmitDateSpecified {
        get {
            return this.workInfoSubmitDateFieldSpecified;
        }
        set {
            this.workInfoSubmitDateFieldSpecified = value;
        }
    }
    
    public string WorkInfoAttachment1Name {
        get {
            return this.workInfoAttachment1NameField;
        }
        set {
            this.workInfoAttachment1NameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] WorkInfoAttachment1Data {
        get {
            return this.workInfoAttachment1DataField;
        }
        set {
            this.workInfoAttachment1DataField = value;
        }
    }
    
    public int WorkInfoAttachment1OrigSize {
        get {
            return this.workInfoAttachment1OrigSizeField;
        }
        set {
            this.workInfoAttachment1OrigSizeField = value;
        }
    }
    
    public string WorkInfoAttachment2Name {
        get {
            return this.workInfoAttachment2NameField;
        }
        set {
            this.workInfoAttachment2NameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] WorkInfoAttachment2Data {
        get {
            return this.workInfoAttachment2DataField;
        }
        set {
            this.workInfoAttachment2DataField = value;
        }
    }
    
    public int WorkInfoAttachment2OrigSize {
        get {
            return this.workInfoAttachment2OrigSizeField;
        }
        set {
            this.workInfoAttachment2OrigSizeField = value;
        }
    }
    
    public string WorkInfoAttachment3Name {
        get {
            return this.workInfoAttachment3NameField;
        }
        set {
            this.workInfoAttachment3NameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] WorkInfoAttachment3Data {
        get {
            return this.workInfoAttachment3DataField;
        }
        set {
            this.workInfoAttachment3DataField = value;
        }
    }
    
    public int WorkInfoAttachment3OrigSize {
        get {
            return this.workInfoAttachment3OrigSizeField;
        }
        set {
            this.workInfoAttachment3OrigSizeField = value;
        }
    }
}
}
