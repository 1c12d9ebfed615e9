/*
 * An application exception that carries an integer ErrorCode, which defaults to -1 when no code is
 * given. It keeps that code across runtime serialization: GetObjectData writes it and the
 * serialization constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Common.Exceptions
{
	[Serializable]
	public class CommonApplicationException : ApplicationException
	{
		public int ErrorCode { set; get; }

		public CommonApplicationException()
		{
			this.ErrorCode = -1;
		}

		public CommonApplicationException(string strMessage) : base (strMessage)
		{
			this.ErrorCode = -1;
		}

		public CommonApplicationException(string strMessage, int nErrorCode) : base(strMessage)
		{
			this.ErrorCode = nErrorCode;
		}

		public CommonApplicationException(String strMessage, System.Exception innterException) : base(strMessage, innterException)
		{
			this.ErrorCode = -1;
		}

		public CommonApplicationException(String strMessage, System.Exception innterException, int nErrorCode) : base(strMessage, innterException)
		{
			this.ErrorCode = nErrorCode;
		}

		#region ISerializable members

		/// <summary>
		/// The formatter calls this when deserializing. The "ErrorCode" key must match the one
		/// written in GetObjectData, otherwise GetInt32 throws SerializationException.
		/// </summary>
		protected CommonApplicationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.ErrorCode = info.GetInt32("ErrorCode");
		}

		/// <summary>
		/// This member is called during exception serialization. We use it to ensure that the current value of the ErrorCode property is added to the set of serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialization occurs at the level of each derived type. To serialize this instance, we need to get the serialization info corresponding to CommonApplicationException and serialize the instance fields defined for this type.
			base.GetObjectData(info, context);
			// Derived exceptions that add their own fields must still call this override, or
			// ErrorCode is missing from the stream.
			info.AddValue("ErrorCode", this.ErrorCode);
		}

		#endregion ISerializable members
	}
}
