/*
 * Holds dotted OID strings for SNMP variable bindings and the RFC 1907 standard trap identifiers.
 */
namespace Evtaria.Messaging.SNMP
{
	internal static class SnmpConstants
	{
		// Used to identify an OID in a an SnmpVarBindList. 
		public const string OBJECT_ID_UPTIME = "1.3.6.1.2.1.1.3.0";
		/// <summary>
		/// All three binding identifiers end in the instance suffix .0.
		/// </summary>
		public const string OBJECT_ID_TRAPTYPE_ID = "1.3.6.1.6.3.1.1.4.1.0";
		public const string OBJECT_ID_ENTERPRISE = "1.3.6.1.6.3.1.1.4.3.0";

		//RFC 1907 Oids 
		public const string OBJECT_ID_COLDSTART = "1.3.6.1.6.3.1.1.5.1";
		/// <summary>
		/// The trap OIDs share the prefix 1.3.6.1.6.3.1.1.5 and differ only in their last arc,
		/// which runs from 1 to 5 in declaration order.
		/// </summary>
		public const string OBJECT_ID_WARMSTART = "1.3.6.1.6.3.1.1.5.2";
		public const string OBJECT_ID_LINKDOWN = "1.3.6.1.6.3.1.1.5.3";
		public const string OBJECT_ID_LINKUP = "1.3.6.1.6.3.1.1.5.4";
		public const string OBJECT_ID_AUTHFAIL = "1.3.6.1.6.3.1.1.5.5";
	}
}
