/*
 * Pairs an object identifier string with a type tag and its decoded SnmpObject value, and formats
 * all three for logging.
 */
namespace Evtaria.Messaging.SNMP
{
    public class SnmpVariableBind
    {
        public string ObjectID { get; set; }

        public SnmpType Type { get; set; }

        public SnmpObject Value { get; set; }

        public override string ToString()
        {
            return string.Format("Object ID: {0} | Type: {1} | Value: {2}", this.ObjectID, this.Type, this.Value);
        }
    }

}
