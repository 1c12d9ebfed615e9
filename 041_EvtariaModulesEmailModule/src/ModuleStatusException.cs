/*
 * An exception that carries a ServiceStatuses value and optional formatting arguments, with its
 * message taken from EmailClient.GetDefaultStatusDescription for that status. The serialization
 * constructor reads "Status" and "FormattingParams" under the same keys that GetObjectData writes,
 * so the two must stay in step.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Common.Exceptions;

namespace Evtaria.Modules.EmailModule
{
	[Serializable]
	public class ModuleStatusException : System.Exception
	{
		public object[] FormattingParams { get; set; }
		public ServiceStatuses Status { get; set; }

		protected ModuleStatusException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Status = (ServiceStatuses)info.GetValue("Status", typeof(ServiceStatuses));
			FormattingParams = (object[])info.GetValue("FormattingParams", typeof(object[]));
		}
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Status", Status);
			info.AddValue("FormattingParams", FormattingParams);
		}

		/// <summary>
		/// The inner exception passes through AsSerializable before becoming InnerException; the
		/// description is built from an empty argument array and FormattingParams stays null.
		/// </summary>
		public ModuleStatusException(ServiceStatuses status, Exception ex)
			: base(EmailClient.GetDefaultStatusDescription(status, new object[0]), ex.AsSerializable())
		{
			FormattingParams = null;
			Status = status;
		}

		public ModuleStatusException(ServiceStatuses status)
			: base(EmailClient.GetDefaultStatusDescription(status, new object[0]))
		{
			FormattingParams = null;
			Status = status;
		}

		/// <summary>
		/// args feeds both the message text and FormattingParams, so the values used in the message
		/// travel with the exception.
		/// </summary>
		public ModuleStatusException(ServiceStatuses status, object[] args, Exception ex)
			: base(EmailClient.GetDefaultStatusDescription(status, args), ex.AsSerializable())
		{
			FormattingParams = args;
			Status = status;
		}
	}
}
