/*
 * Task type codes and the parameter IDs that JobExecutor uses both to declare the create-incident
 * action and to look up job values; parameters saved under an older ID would no longer be found.
 */
using System;
using Evtaria.Models.RemoteActions;

namespace Evtaria.Modules.BMCRConnector.Resources
{
	public enum TaskTypes
	{
		None = 0,
		CreateIncident = 1,
	}

	public class JobExecutionParameters
	{
		public const string Description = "Description";
		public const string SupportGroup = "Support Group*";
		public const string Service_Type = "Service Type*";
		public const string Urgency = "Urgency*";
		public const string Impact = "Impact*";
		public const string AssigneesFirstName = "Assignee First Name";
		public const string AssigneeLastName = "Assignee Last Name";
		public const string Status = "Incident Status*";
	}
}
