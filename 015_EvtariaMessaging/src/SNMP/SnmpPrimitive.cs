/*
 * Declares an abstract SnmpObject subtype that adds only a protected parameterless constructor.
 */
namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	internal abstract class SnmpPrimitive : SnmpObject
	{
		protected SnmpPrimitive()
			: base()
		{
		}
	}
}
