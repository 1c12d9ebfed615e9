/*
 * Carries any header as a plain name and value without interpreting it. Reading copies the field's
 * name and its value without parameters. Writing replaces the value and keeps the field's existing
 * parameters.
 */
namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPHeaderFieldSimple : SIPHeaderFieldBase
    {
        public string Value { get; private set; }

        public SIPHeaderFieldSimple()
        {
        }

        public SIPHeaderFieldSimple(string strName, string strValue)
            : base(strName)
        {
            Value = strValue;
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            Name = headerField.Name;
            Value = headerField.Value;
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            headerField.Value = Value;
        }
    }
}
