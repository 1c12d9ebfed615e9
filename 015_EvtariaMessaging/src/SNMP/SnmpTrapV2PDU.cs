/*
 * Builds an SNMPv2c trap from a stream. After the base constructor reads the whole sequence,
 * exactly four elements are expected. The first three are integers for RequestID, ErrorStatus and
 * ErrorIndex, and the fourth is the bindings list. Three recognised bindings are lifted into
 * Enterprise, TimeStamp and TrapTypeID, and every other binding goes to Binds. Unlike the V1
 * parser, ReadBind here logs nothing, because the constructor logs each kept bind itself.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	internal class SnmpTrapV2PDU : SnmpSequence
	{
		/// <summary>
		/// Backing list for Binds, created lazily so that Binds never returns null.
		/// </summary>
		private List<SnmpVariableBind> m_ListBinds;

		public SnmpVersion Version
		{
			get
			{
				return SnmpVersion.V2C;
			}
		}

		/// <summary>
		/// Stays null when no matching binding is present. TrapTypeID likewise stays null, while
		/// TimeStamp stays 0.
		/// </summary>
		public string Enterprise
		{
			get;
			protected set;
		}

		public long TimeStamp
		{
			get;
			protected set;
		}

		public int RequestID
		{
			get;
			protected set;
		}

		public int ErrorStatus
		{
			get;
			protected set;
		}

		public int ErrorIndex
		{
			get;
			protected set;
		}

		public string TrapTypeID
		{
			get;
			protected set;
		}

		public List<SnmpVariableBind> Binds
		{
			get
			{
				if (m_ListBinds == null)
				{
					m_ListBinds = new List<SnmpVariableBind>();
				}

				return m_ListBinds;
			}

			set
			{
				m_ListBinds = value;
			}
		}

		public SnmpTrapV2PDU(Stream stream)
			: base(stream)
		{
			Logger.LogDebug("Building Trap V2 PDU...");

			Type = SnmpType.TrapV2_PDU;

			// Value[0] to Value[3] are read by position, so any other count is rejected.
			if (Value.Count != 4)
			{
				const string msg = "SNMP V2 Trap PDU is not valid. Not enough elements.";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			var requestID = Value[0] as SnmpInteger;
			if (requestID == null)
			{
				const string msg = "SNMP V2 Trap PDU is not valid. Request ID not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			RequestID = requestID.Value;
			Logger.LogDebugFormat("RequestID: {0}", RequestID);

			var errorStatus = Value[1] as SnmpInteger;
			if (errorStatus == null)
			{
				const string msg = "SNMP V2 Trap PDU is not valid. Error Status not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			ErrorStatus = errorStatus.Value;
			Logger.LogDebugFormat("ErrorStatus: {0}", ErrorStatus);

			var errorIndex = Value[2] as SnmpInteger;
			if (errorIndex == null)
			{
				const string msg = "SNMP V2 Trap PDU is not valid. Error Index not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			ErrorIndex = errorIndex.Value;
			Logger.LogDebugFormat("ErrorIndex: {0}", ErrorIndex);

			// If the fourth element is not a sequence or is empty, the trap has no binds and
			// Enterprise, TimeStamp and TrapTypeID stay unset.
			var pdu = Value[3] as SnmpSequence;
			if (pdu != null && pdu.Value.Count > 0)
			{
				foreach (SnmpObject o in pdu.Value)
				{
					var seq = o as SnmpSequence;
					if (seq != null)
					{
						SnmpVariableBind bind = ReadBind(seq);
						// Binds whose value is null are dropped, including the three recognised
						// object IDs.
						if (bind.Value != null)
						{
							switch (bind.ObjectID)
							{
							case "1.3.6.1.6.3.1.1.4.3.0": // snmpTrapEnterprise.0
								Enterprise = bind.Value.ToString();
								Logger.LogDebugFormat("Enterprise: {0}", Enterprise);
								break;
							case "1.3.6.1.2.1.1.3.0": // sysUpTime.0
								// A sysUpTime binding of any other type is ignored. The break
								// leaves TimeStamp unchanged, and the bind is not added to Binds.
								var ts = bind.Value as SnmpTimeStamp;
								if (ts == null)
								{
									break;
								}

								TimeStamp = ts.Value;
								Logger.LogDebugFormat("TimeStamp: {0}", TimeStamp);
								break;
							case "1.3.6.1.6.3.1.1.4.1.0": // snmpTrapOID.0
								TrapTypeID = bind.Value.ToString();
								Logger.LogDebugFormat("TrapTypeID: {0}", TrapTypeID);
								break;
							default:
								// Only object IDs not listed above reach Binds, so ToString does
								// not list the lifted bindings a second time.
								Binds.Add(bind);
								Logger.LogDebug(bind.ToString());
								break;
							}
						}
					}
				}
			}

			Logger.LogDebug("Trap V2 PDU built succesfully.");
		}

		private SnmpVariableBind ReadBind(SnmpSequence seq)
		{
			if (seq.Value.Count < 2)
			{
				const string msg = "Variable bind is not valid. Not enough elements.";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			var bind = new SnmpVariableBind();
			var objID = seq.Value[0] as SnmpObjectID;
			if (objID == null)
			{
				const string msg = "Variable bind is not valid. Object ID not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			bind.ObjectID = objID.ToString();
			bind.Value = seq.Value[1];
			bind.Type = seq.Value[1].Type;
			return bind;
		}

		public override string ToString()
		{
			// ErrorIndex is printed in parentheses after ErrorStatus, and RequestID and TrapTypeID
			// are not part of the output.
			string retVal = string.Format("SNMP Trap V{0}:\r\n Enterprise: {1}\r\n Error: {2} ({3})\r\n Uptime: {4}",
				Version, Enterprise, ErrorStatus, ErrorIndex, TimeStamp);

			foreach (SnmpVariableBind bind in Binds)
			{
				retVal = string.Format("{0}\r\n Bind: {1} {2} ({3})", retVal, bind.ObjectID, bind.Value, bind.Type);
			}

			return retVal;
		}
	}
}
