/*
 * Carries extra MSMQ processing attributes with a message: expire time, receiver instance hash,
 * original service and message ID, and the connections the message has passed through. It travels
 * in two forms. ToBytes and FromBytes serialise it to and from binary, and the receiver decodes it
 * from Message.Extension. ToXMLMessage and FromXMLMessage store it in and read it from an XML
 * message's AppSpecific dictionary under a fixed key. SetProcessedConnection and
 * HasConnectionProcessed keep the connection list free of duplicates.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using Evtaria.Xml;

using Evtaria.Common.Serialization;

namespace Evtaria.MessageQueuing.MSMQ2
{
	#region MSMQ message extension data class

	/// <summary>
	/// 
	/// MSMQ message extension data class to carry extended message attributes related to MSMQ message processing.
	/// 
	/// </summary>
	/// 
	[Serializable()] 
	public class MSMQMessageExtensionData
	{
		
		#region Constructinon

		/// <summary>
		/// The constructor
		/// </summary>
		/// 
		public MSMQMessageExtensionData()
		{
			// ReceiverInstanceHash defaults to 0, and OriginalMessageID and ProcessedConnections
			// start as null.
			ExpireTime = null;
			OriginalServiceTo = null;
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// The message expire time
		/// 
		/// Using by MSMQ to expire the message on timeout
		/// 
		/// null: Expire time not set for this messages
		/// 
		/// </summary>
		/// 
		public DateTime? ExpireTime { get; set; }


		/// <summary>
		/// 
		/// The hash code of the message receiver instance.
		/// 
		/// Receiver instance hash is not guaranteed unique, it a hash code.
		/// 
		/// </summary>
		/// 
		public int ReceiverInstanceHash { get; set; }


		/// <summary>
		/// 
		/// The original sevice to which the message is addressed to.
		/// 
		/// </summary>
		/// 
		public string OriginalServiceTo { get; set; }


		/// <summary>
		/// 
		/// The original message id of the message
		/// 
		/// </summary>
		/// 
		public string OriginalMessageID { get; set; }


		/// <summary>
		/// 
		/// The names of processed connections.
		/// 
		/// Allows distributed processing mode to prevent infinite processing loops.
		/// 
		/// For the optimal performance this list has to be kept as small as possible.
		/// 
		/// In simple scenarios this list can be empty or have only one element.
		/// 
		/// </summary>
		/// 
		public string[] ProcessedConnections { get; set; }

		#endregion
		
		
		#region Services

		/// <summary>
		/// 
		/// Checks if a connection has been processed by the message.
		/// 
		/// </summary>
		/// 
		/// <param name="strConnectionID">
		/// The string id of the connection to check
		/// </param>
		/// 
		/// <returns>
		/// True: The connection has been processed by the message.
		/// </returns>
		/// 
		public bool HasConnectionProcessed(
			string strConnectionID)
		{
			// A null list means no connection has been recorded, so the answer is false.
			if (ProcessedConnections == null)
				return false;

			// Entries are compared with string.Equals, which is an exact, case-sensitive match.
			return Array.Exists(
				ProcessedConnections,
				(strConnection) => { return strConnection.Equals(strConnectionID); } );
		}


		/// <summary>
		/// 
		/// Set connection as processed by the message.
		/// 
		/// </summary>
		/// 
		/// <param name="strConnectionID">
		/// The string id of the connection to set
		/// </param>
		/// 
		public void SetProcessedConnection(
			string strConnectionID)
		{
			// The first ID recorded creates a one-element array.
			if (ProcessedConnections == null)
				ProcessedConnections = new string[] { strConnectionID };
			else
			{
				// An ID already present returns early, so each connection appears at most once.
				if (Array.Exists(
					ProcessedConnections,
					(strConnection) => { return strConnection.Equals(strConnectionID); } ))
					return;

				// Adding an ID replaces the array with a new copy that is one element longer. Each
				// addition therefore costs time proportional to the current length.
				List<string> connections = 
					new List<string>(ProcessedConnections);
				connections.Add(strConnectionID);
				ProcessedConnections = connections.ToArray();
			}
		}

		#endregion

		#region XML service methods

		/// <summary>
		/// 
		/// Try to get the MSMQ message extension data from XML message.
		/// 
		/// </summary>
		/// 
		/// <param name="xmlMessage">
		/// The XML message.
		/// </param>
		/// 
		/// <returns>
		/// MSMQ message extension data or null.
		/// </returns>
		/// 
		static public MSMQMessageExtensionData FromXMLMessage(
			CXMLMessage xmlMessage)
		{
			try
			{
				// A missing key, a stored value of another type, or any exception during the
				// lookup all lead to null.
				if (xmlMessage.AppSpecific.ContainsKey(MSMQConstants.XML_APP_SPECIFIC_KEY_MSMQ))
				{
					return xmlMessage.AppSpecific[
						MSMQConstants.XML_APP_SPECIFIC_KEY_MSMQ] as MSMQMessageExtensionData;
				}
			}
			catch {}
			return null;
		}

		/// <summary>
		/// 
		/// Sets the message extension to xmlMessage.AppSpecifc dictionary.
		/// 
		/// </summary>
		/// 
		/// <param name="xmlMessage">
		/// The XML message.
		/// </param>
		/// 
		public void ToXMLMessage(
			CXMLMessage xmlMessage)
		{
			// This instance itself is stored, replacing any earlier entry under the key. Later
			// changes to it show through the XML message.
			xmlMessage.AppSpecific[MSMQConstants.XML_APP_SPECIFIC_KEY_MSMQ] = this;
		}
    
        #endregion

        #region MSMQ message extension data byte array serialization
        
        /// <summary>
        /// 
        /// Converts to binary byte array.
        /// 
        /// </summary>
        /// <returns>
        /// Binary byte array.
        /// </returns>
        /// 
        internal byte[] ToBytes()
        {
            return ObjectSerializer.ObjectToBytes(this);
        }

        /// <summary>
        /// 
        /// Converts from binary byte array.
        /// 
        /// </summary>
        /// <param name="bytes">
        /// Binary byte array.
        /// </param>
        /// <returns>
        /// MSMQ message extension data or null.
        /// </returns>
        /// 
        internal static MSMQMessageExtensionData FromBytes(byte[] bytes)
        {
            // Null or empty input returns null without attempting deserialisation. Bytes that fail
            // to deserialise also yield null through the catch, and callers treat null as no
            // extension data.
            if (bytes == null || bytes.Length == 0)
                return null;
            try
            {
                return ObjectSerializer.GetObjectFromBytes<MSMQMessageExtensionData>(bytes);
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }

	#endregion
}
