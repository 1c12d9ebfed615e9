/*
 * Wraps the outcome of a call: a status, a numeric code and a list of status descriptions per
 * culture. The generic subclass adds a payload, which GetData returns as object. Descriptions come
 * either from a resource manager, one entry per supported culture, or as a single text under the
 * default culture. The getters pick the entry for the current thread culture through the
 * StatusDescription list extensions.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Evtaria.Common;
using Evtaria.Common.Helper;

namespace Evtaria.Models
{
	[Serializable]
	[DataContract]
	public class CallResult
	{
		[DataMember]
		public CallStatuses Status { get; set; }

		[DataMember]
		public int StatusCode { get; set; }

		[DataMember]
		public List<StatusDescription> StatusDescriptions { get; set; }

		#region constructors

		/// <summary>
		/// Status starts as OK. StatusDescriptions stays null until a description is added.
		/// </summary>
		public CallResult()
		{
			Status = CallStatuses.OK;
		}

        public CallResult(CallStatuses status, ResourceManager resourceManager, string strKey)
		{
            this.Status = status;
            AddStatusDescriptions(resourceManager, strKey);
		}

        public CallResult(CallStatuses status, string strStatusDescription)
            : this(status, strStatusDescription, null)
        {
        }

		public CallResult(CallStatuses status, string strStatusDescription, string strStatusTitle)
		{
			this.Status = status;
            AddStatusDescription(strStatusDescription, strStatusTitle);
		}
		#endregion

		/// <summary>
		/// Returns null when no description was added, because the lookup treats a null or empty
		/// list as having no entry.
		/// </summary>
		public string GetStatusDescriptionTitle()
		{
			return StatusDescriptions.GetTitle();
		}

		public string GetStatusDescription()
		{
			return StatusDescriptions.GetText();
		}

        /// <summary>
        /// Creates the list on first use, so descriptions can be added after the parameterless
        /// constructor. Each call appends and never replaces.
        /// </summary>
        public void AddStatusDescriptions(ResourceManager resourceManager, string key)
        {
            if (StatusDescriptions == null)
                StatusDescriptions = new List<StatusDescription>();

            StatusDescriptions.AddAll(resourceManager, key);
        }

        protected void AddStatusDescription(string defaultText, string defaultTitle = null)
        {
            if (StatusDescriptions == null)
                StatusDescriptions = new List<StatusDescription>();

            StatusDescriptions.Add(defaultText, defaultTitle);
        }
	}

	[Serializable]
	[DataContract]
	public class CallResult<T> : CallResult, ICallResultData
	{
		[DataMember]
		public T Data { get; set; }

		#region constructors

		public CallResult()
		{
		}

		public CallResult(T data)
		{
			Data = data;
			Status = CallStatuses.OK;
		}

        public CallResult(CallStatuses status, ResourceManager resourceManager, string strKey): base(status, resourceManager, strKey)
		{
			
		}

		public CallResult(CallStatuses status, string strStatusDescription) : base(status, strStatusDescription)
		{
			
		}
		#endregion

		public object GetData()
		{
			return Data;
		}
	}

}
