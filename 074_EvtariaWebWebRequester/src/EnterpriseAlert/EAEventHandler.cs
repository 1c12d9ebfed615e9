/*
 * Defines the serializable event record handlers receive, its name/value parameters, the result a
 * handler returns and the handler contract. The abstract base only holds the shared
 * WebRequesterProperties and leaves HandleEvent to subclasses.
 */
using System;
using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequester.EnterpriseAlert
{
	[System.Serializable] 
	public class EAEventParameter
	{
		public string Name{get; set;}
		public string Value{get; set;}
		public override string ToString()
		{
			// Yields "Name=Value", and a null part prints as empty, so Name "a" with a null Value
			// gives "a=".
			return this.Name + "=" + this.Value;
		}
	}

	[System.Serializable] 
	public class EAEvent
	{
		public int ID{get; set;}
		public string Name{get; set;}
		public string Type{get; set;}
		public string Attachments{get; set;}
		public EAEventParameter[] EventParameters{get; set;}
		public EAEventParameter[] TicketParameters{get; set;}
		/// <summary>
		/// Builds a multi-line dump of four fixed lines, then adds each parameter block only when
		/// its array is non-null. An empty array still prints its header with no entries.
		/// </summary>
		public override string ToString()
		{
			string s = string.Format("ID={0}", this.ID)+Environment.NewLine
				+string.Format("Name={0}", this.Name)+Environment.NewLine
				+string.Format("Type={0}", this.Type) + Environment.NewLine
				+string.Format("Attachments={0}", this.Attachments) + Environment.NewLine; 
			if (this.EventParameters != null)
			{
				s += "Event Parameters:" + Environment.NewLine;
				foreach (EAEventParameter par in this.EventParameters)
				{
					s += par.ToString() + Environment.NewLine;
				}
			}
			if (this.TicketParameters != null)
			{
				s += "Ticket Parameters:" + Environment.NewLine;
				foreach (EAEventParameter par in this.TicketParameters)
				{
					s += par.ToString() + Environment.NewLine;
				}
			}
			return s;
		}
	}

	[System.Serializable] 
	public class EAEventHandlerResult
	{
		public int ErrorCode{get;set;}
		public string ErrorText{get;set;}
		public override string ToString()
		{
			return string.Format("ErrorCode={0}", this.ErrorCode) + 
				Environment.NewLine+
				string.Format("ErrorText={0}", this.ErrorText);
		}
	}

	public interface IEAEventHandler : IWebRequesterBase
	{
		EAEventHandlerResult HandleEvent(EAEvent eventToHandle);
	}

	public abstract class EAEventHandler : IEAEventHandler
	{
		/// <summary>
		/// Starting with a default instance means Properties is not null unless a caller assigns
		/// null.
		/// </summary>
		private WebRequesterProperties m_Properties = new WebRequesterProperties();
		public abstract EAEventHandlerResult HandleEvent(EAEvent eventToHandle);
		public WebRequesterProperties Properties
		{		
			get {return m_Properties;}
			set {m_Properties = value;}
		}
	}
}
