/*
 * Builds an SNMPv1 trap from a stream. The base constructor first reads the whole sequence into
 * Value. This constructor then requires exactly six elements and maps them by position to
 * Enterprise, AgentAddress, GenericType, SpecificType and TimeStamp. The sixth element, when it is
 * a non-empty sequence, supplies the variable bindings, and ReadBind turns each inner sequence
 * into a SnmpVariableBind. An element of the wrong type raises SnmpFormatException with
 * ParseError, so a constructed object has all five fields set.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evtaria.Messaging.SNMP
{
	// https://en.wikipedia.org/wiki/Simple_Network_Management_Protocol#/media/File:SnmpTrapMessage.svg
	internal class SnmpTrapV1PDU : SnmpSequence
	{
		/// <summary>
		/// Backing list for Binds, created lazily so that Binds never returns null, even after null
		/// is assigned through the setter.
		/// </summary>
		private List<SnmpVariableBind> m_ListBinds;

		public SnmpVersion Version
		{
			get
			{
				// The version is not parsed, and this class always reports V1.
				return SnmpVersion.V1;
			}
		}

		public string Enterprise
		{
			get;
			set;
		}

		public string AgentAddress
		{
			get;
			set;
		}

		public int GenericType
		{
			get;
			set;
		}

		public int SpecificType
		{
			get;
			set;
		}

		public long TimeStamp
		{
			get;
			set;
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

		public SnmpTrapV1PDU(Stream stream)
			: base(stream)
		{
			Logger.LogDebug("Building Trap V1 PDU...");

			// Runs after the base constructor has set Sequence, so it replaces that type.
			Type = SnmpType.TrapV1_PDU;

			// The checks below read Value[0] to Value[5] by position, so the count must be exactly
			// six.
			if (Value.Count != 6)
			{
				string msg = "SNMP V1 Trap PDU is not valid: Not enough elements.";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			var e = Value[0] as SnmpObjectID;
			if (e == null)
			{
				const string msg = "SNMP V1 Trap PDU is not valid. Enterprise not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			Enterprise = e.ToString();
			Logger.LogDebugFormat("Enterprise: {0}", Enterprise);

			var agentAddress = Value[1] as SnmpIP;
			if (agentAddress == null)
			{
				const string msg = "SNMP V1 Trap PDU is not valid. Agent Address not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			AgentAddress = agentAddress.ToString();
			Logger.LogDebugFormat("AgentAddress: {0}", AgentAddress);

			var genericType = Value[2] as SnmpInteger;
			if (genericType == null)
			{
				const string msg = "SNMP V1 Trap PDU is not valid: Generic Type not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			GenericType = genericType.Value;
			Logger.LogDebugFormat("GenericType: {0}", GenericType);

			var specificType = Value[3] as SnmpInteger;
			if (specificType == null)
			{
				const string msg = "SNMP V1 Trap PDU is not valid: Specific Type not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			SpecificType = specificType.Value;
			Logger.LogDebugFormat("SpecificType: {0}", SpecificType);

			var timestamp = Value[4] as SnmpTimeStamp;
			if (timestamp == null)
			{
				const string msg = "SNMP V1 Trap PDU is not valid: Uptime not valid";
				throw new SnmpFormatException(msg, SnmpFormatError.ParseError);
			}

			TimeStamp = timestamp.Value;
			Logger.LogDebugFormat("TimeStamp: {0}", TimeStamp);

			// A missing or empty bindings sequence is accepted and leaves Binds empty, and entries
			// inside it that are not sequences are skipped.
			var list = Value[5] as SnmpSequence;
			if (list != null && list.Value.Count > 0)
			{
				foreach (SnmpObject o in list.Value)
				{
					var seq = o as SnmpSequence;
					if (seq != null)
					{
						Binds.Add(ReadBind(seq));
					}
				}
			}

			Logger.LogDebug("Trap V1 PDU built succesfully.");
		}

		/// <summary>
		/// Element 0 must be an object ID. Element 1 is kept as the value object together with its
		/// type, and any further elements are ignored.
		/// </summary>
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
			Logger.LogDebug(bind.ToString());

			return bind;
		}

		public override string ToString()
		{
			// Binds are appended one per line after the fixed header, each as object ID, value and
			// type in parentheses.
			string retVal = string.Format("SNMP Trap V{0}:\r\n Enterprise:{1}\r\n Agent Address:{2}\r\n Generic Type:{3}\r\n Specific Type:{4} \r\n Uptime:{5}",
				Version, Enterprise, AgentAddress, GenericType, SpecificType, TimeStamp);

			foreach (SnmpVariableBind bind in Binds)
			{
				retVal = string.Format("{0}\r\n Bind: {1} {2} ({3})", retVal, bind.ObjectID, bind.Value, bind.Type);
			}

			return retVal;
		}
	}
}
