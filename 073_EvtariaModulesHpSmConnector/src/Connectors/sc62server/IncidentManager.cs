/*
 * Wraps a generated SOAP incident-management client so callers can query, read, create, update,
 * resolve, close and reopen incidents using plain IncidentEntity objects and strings. Each
 * operation builds a request model from an incident key plus a possibly partial instance, runs the
 * client call inside WebServiceClient.PerformWebServiceCall, and turns a null response or a
 * FAILURE status into a ServiceException. The only exception to that rule is in the two list
 * reads, where a failure whose message matches a NO_MORE_RECORDS entry means an empty result.
 * Responses are mapped back through the ToIncident overloads, which unwrap the service's
 * StringType, DecimalType and DateTimeType wrappers with the null-tolerant GetValue overloads.
 */
namespace Evtaria.Modules.HpSmConnector.Connectors.sc62server
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Evtaria.Modules.HpSmConnector.Exceptions;
	using Evtaria.Modules.HpSmConnector.HPSM.sc62server.IncidentManagement;

	/// <summary>
	/// Both dependencies are used by every remote operation: Client issues the SOAP requests, and
	/// WebServiceClient runs each one through PerformWebServiceCall. Nothing here checks them for
	/// null, so they must be set before any interface method is called.
	/// </summary>
	public class IncidentManager : IIncidentManager
	{
		/// <summary>
		/// Runs every service call as a delegate; the response is captured in a local variable from
		/// inside that delegate.
		/// </summary>
		public WebServiceClient WebServiceClient { get; set; }

		/// <summary>
		/// Generated SOAP proxy for the incident service; each operation below calls exactly one of
		/// its methods.
		/// </summary>
		public IncidentManagement Client { get; set; }

		public IncidentManager(WebServiceClient webServiceClient, IncidentManagement client)
		{
			this.Client = client;
			this.WebServiceClient = webServiceClient;
		}

		/// <summary>
		/// Returns the incident IDs matching a server-side query string, in the order the server
		/// lists their keys. An empty instance is attached because the model carries one in every
		/// other request too.
		/// </summary>
		List<string> IIncidentManager.GetIncidentIdsForQuery(string strQuery)
		{
			// request object to retrieve id's for a given query
			var request = new RetrieveIncidentKeysListRequest();
			// Asks the server to drop empty elements from the reply, which keeps the key list
			// compact.
			request.ignoreEmptyElements = true;

			var model = new IncidentModelType();
			model.keys = new IncidentKeysType();
			model.keys.query = strQuery;
			var instance = new IncidentInstanceType();
			model.instance = instance;

			request.model = model;

			// execute soap call to the server
			RetrieveIncidentKeysListResponse response = null;
			// Response starts as null and is only set inside the delegate; if the delegate never
			// assigns it, the null branch below reports a communication error instead of a
			// retrieve error.
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentKeysList(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					// Enumerable.Contains with the comparer checks for equality with an entry,
					// ignoring case, not for a substring. So a message must equal one of the
					// NO_MORE_RECORDS strings to be treated as "no hits" rather than an error.
					if (response.message != null && IncidentConstants.NO_MORE_RECORDS.Contains(response.message, StringComparer.InvariantCultureIgnoreCase))
					{
						// empty result
						return new List<string>();
					}

					// A null message is formatted as an empty string, so the format never receives
					// null.
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVEIDS, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			//return response
			var ids = new List<string>();
			// A successful reply may carry no keys at all, which yields an empty list rather than
			// an exception.
			if (response.keys != null)
			{
				foreach (var key in response.keys)
				{
					// Null keys and keys without an ID wrapper are skipped silently.
					if (key != null && key.IncidentID != null)
					{
						var foundId = this.GetValue(key.IncidentID);

						// Empty or null IDs are dropped. For keys ["A", null element, ID ""], the
						// result is ["A"].
						if (!string.IsNullOrEmpty(foundId))
						{
							ids.Add(foundId);
						}
					}
				}
			}

			return ids;
		}

		/// <summary>
		/// Fetches full incidents for a batch of IDs in one call. The list must be non-null,
		/// because NewIncidentKeysArray enumerates it with foreach. Each ID becomes one key, in
		/// input order.
		/// </summary>
		List<IncidentEntity> IIncidentManager.GetIncidents(List<string> listIncidentIds)
		{
			// request object to retrieve a list of incidents
			RetrieveIncidentListRequest request = new RetrieveIncidentListRequest();
			request.keys = this.NewIncidentKeysArray(listIncidentIds);

			// execute soap call to the server
			RetrieveIncidentListResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentList(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					// Same "no more records" rule as the ID query: an exact, case-insensitive
					// match with a NO_MORE_RECORDS entry gives an empty list.
					if (response.message != null && IncidentConstants.NO_MORE_RECORDS.Contains(response.message, StringComparer.InvariantCultureIgnoreCase))
					{
						// empty result
						return new List<IncidentEntity>();
					}

					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			// return response
			var incidents = new List<IncidentEntity>();
			// Null instances in the reply are skipped, so the result can hold fewer incidents than
			// IDs were requested.
			if (response.instance != null)
			{
				foreach (var instance in response.instance)
				{
					if (instance != null)
					{
						IncidentEntity incident = this.ToIncident(instance);
						incidents.Add(incident);
					}
				}
			}

			return incidents;
		}

		/// <summary>
		/// Reads one incident by ID with journal updates included. Unlike the list reads, there is
		/// no NO_MORE_RECORDS check here, so an unknown ID that comes back as FAILURE throws.
		/// </summary>
		IncidentEntity IIncidentManager.GetIncident(string strIncidentID)
		{
			// request object to retrieve an incident
			RetrieveIncidentRequest request = new RetrieveIncidentRequest();
			var model = new IncidentModelType();
			model.keys = this.NewIncidentKey(strIncidentID);
			// An empty instance travels with the key, as in the other read requests.
			model.instance = new IncidentInstanceType();
			request.model = model;

			// execute soap call to the server
			RetrieveIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			// return response
			if (response.model != null && response.model.instance != null)
			{
				return this.ToIncident(response.model.instance);
			}
			else
			{
				// A successful reply without a model or instance yields null, so callers must
				// handle null as well as exceptions.
				return null;
			}
		}

		/// <summary>
		/// Reads one incident through the separate "without journal updates" model types, which
		/// need their own key and instance types. The result is mapped by the second ToIncident
		/// overload, which never sets JournalUpdates.
		/// </summary>
		IncidentEntity IIncidentManager.GetIncidentWithoutJournalUpdates(string strIncidentID)
		{
			// request object to retrieve an incident
			var request = new RetrieveIncidentwithoutJournalUpdatesRequest();
			var model = new IncidentwithoutJournalUpdatesModelType();
			model.keys = this.NewIncidentKeyWithoutJournalUpdates(strIncidentID);
			model.instance = new IncidentwithoutJournalUpdatesInstanceType();
			request.model = model;

			// execute soap call to the server
			RetrieveIncidentwithoutJournalUpdatesResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentwithoutJournalUpdates(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			// return response
			if (response.model != null && response.model.instance != null)
			{
				return this.ToIncident(response.model.instance);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Interface entry point for resolving; always passes "permanent" as the resolution fix
		/// type.
		/// </summary>
		void IIncidentManager.ResolveIncident(
			string strIncidentID,
			string strAnnotation,
			string strCloseCode,
			string strSolution)
		{
			this.ResolveIncident(strIncidentID, strAnnotation, strCloseCode, strSolution, "permanent");
		}

		/// <summary>
		/// Sends a resolve request built from the incident key and a closing instance. Null
		/// comment, close code or solution values are left out of the instance; the fix type is
		/// always set.
		/// </summary>
		internal void ResolveIncident(
			string strIncidentID,
			string strComment,
			string strCloseCode,
			string strSolution,
			string strResolutionFixType)
		{
			// request object to resolve an incident
			var request = new ResolveIncidentRequest();
			var model = new IncidentModelType();

			var keys = this.NewIncidentKey(strIncidentID);
			model.keys = keys;

			var instance = this.CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, strResolutionFixType);
			model.instance = instance;

			request.model = model;

			// execute soap call to the server
			ResolveIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.ResolveIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					// Resolve failures use their own message template, so callers can tell them
					// apart from close or update failures by the text.
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RESOLVE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}
		}

		/// <summary>
		/// Interface entry point for closing; like ResolveIncident, it always passes "permanent" as
		/// the fix type.
		/// </summary>
		void IIncidentManager.CloseIncident(
			string strIncidentID,
			string strAnnotation,
			string strCloseCode,
			string strSolution)
		{
			this.CloseIncident(strIncidentID, strAnnotation, strCloseCode, strSolution, "permanent");
		}

		/// <summary>
		/// Identical request shape to ResolveIncident, built by the same
		/// CreateCloseIncidentInstance helper; only the client method and the error template
		/// differ.
		/// </summary>
		internal void CloseIncident(
			string strIncidentID,
			string strComment,
			string strCloseCode,
			string strSolution,
			string strResolutionFixType)
		{
			// request object to close a incident
			var request = new CloseIncidentRequest();
			var model = new IncidentModelType();

			var keys = this.NewIncidentKey(strIncidentID);
			model.keys = keys;

			var instance = this.CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, strResolutionFixType);
			model.instance = instance;

			request.model = model;

			// execute soap call to the server
			CloseIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CloseIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_CLOSE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}
		}

		private IncidentInstanceType CreateCloseIncidentInstance(string strComment, string strCloseCode, string strSolution)
		{
			return this.CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, "permanent");
		}

		/// <summary>
		/// Builds the partial instance shared by resolve and close. ResolutionFixType is always
		/// wrapped, even when null, which gives a StringType whose Value is null. The other three
		/// fields are added only when non-null.
		/// </summary>
		private IncidentInstanceType CreateCloseIncidentInstance(string strComment, string strCloseCode, string strSolution, string strResolutionFixType)
		{
			IncidentInstanceType instance = new IncidentInstanceType();

			instance.ResolutionFixType = this.NewStringType(strResolutionFixType);

			if (strSolution != null)
			{
				IncidentInstanceTypeSolution solution = new IncidentInstanceTypeSolution();
				// Solution and journal text are multi-line fields in the service model, so a
				// single string is sent as a one-element StringType array.
				solution.Solution = this.NewSingleStringType(strSolution);
				instance.Solution = solution;
			}

			if (strCloseCode != null)
			{
				instance.ClosureCode = this.NewStringType(strCloseCode);
			}

			if (strComment != null)
			{
				IncidentInstanceTypeJournalUpdates annotation = new IncidentInstanceTypeJournalUpdates();
				annotation.JournalUpdates = this.NewSingleStringType(strComment);
				instance.JournalUpdates = annotation;
			}
			return instance;
		}

		/// <summary>
		/// Adds a journal annotation by sending an update whose instance carries only
		/// JournalUpdates.
		/// </summary>
		void IIncidentManager.UpdateAnnotation(string strIncidentID, string strAnnotation)
		{
			IncidentInstanceType incidentInstance = this.NewIncidentAnnotationUpdateInstance(strAnnotation);
			this.UpdateIncident(strIncidentID, incidentInstance);
		}

		void IIncidentManager.UpdateAssignee(string strIncidentID, string strAssignee)
		{
			// name says it all: we will update the field which holds the incident assignee
			IncidentInstanceType incidentInstance = this.NewIncidentAssigneeUpdateInstance(strAssignee);
			// The instance passed on holds only Assignee; all other fields stay null in the
			// request.
			this.UpdateIncident(strIncidentID, incidentInstance);
		}

		void IIncidentManager.UpdateStatus(string strIncidentID, string strStatus)
		{
			// name says it all: we will update the field which holds the incident status
			IncidentInstanceType incidentInstance = this.NewIncidentStatusUpdateInstance(strStatus);
			// As with the assignee update, only Status is populated in the instance sent to
			// UpdateIncident.
			this.UpdateIncident(strIncidentID, incidentInstance);
		}

		/// <summary>
		/// Builds an update instance whose only populated member is a one-element JournalUpdates
		/// array.
		/// </summary>
		private IncidentInstanceType NewIncidentAnnotationUpdateInstance(string strAnnotation)
		{
			IncidentInstanceType incidentInstance = new IncidentInstanceType();
			IncidentInstanceTypeJournalUpdates journalUpdates = new IncidentInstanceTypeJournalUpdates();
			journalUpdates.JournalUpdates = this.NewSingleStringType(strAnnotation);
			incidentInstance.JournalUpdates = journalUpdates;
			return incidentInstance;
		}

		/// <summary>
		/// Builds an update instance whose only populated member is Assignee; the value is wrapped
		/// even when null.
		/// </summary>
		private IncidentInstanceType NewIncidentAssigneeUpdateInstance(string strAssignee)
		{
			return new IncidentInstanceType()
			{
				Assignee = this.NewStringType(strAssignee)
			};
		}

		/// <summary>
		/// Builds an update instance whose only populated member is Status; the value is wrapped
		/// even when null.
		/// </summary>
		private IncidentInstanceType NewIncidentStatusUpdateInstance(string strStatus)
		{
			return new IncidentInstanceType()
			{
				Status = this.NewStringType(strStatus)
			};
		}

		/// <summary>
		/// Public builder for a multi-field update instance that callers pass to UpdateIncident.
		/// Each argument is included only when non-null, so passing null for a field leaves it out
		/// of the request rather than sending an empty value.
		/// </summary>
		public IncidentInstanceType NewIncidentUpdateInstance(
			string strTicketOwner,
			string strAssignee,
			string strStatus,
			string strAlertStatus,
			string strComment,
			string strClosureCode,
			string strSolution,
			string strResolutionFixType)
		{
			IncidentInstanceType incidentInstance = new IncidentInstanceType();

			if (strTicketOwner != null)
			{
				incidentInstance.TicketOwner = this.NewStringType(strTicketOwner);
			}

			if (strAssignee != null)
			{
				incidentInstance.Assignee = this.NewStringType(strAssignee);
			}

			if (strStatus != null)
			{
				incidentInstance.Status = this.NewStringType(strStatus);
			}

			if (strAlertStatus != null)
			{
				incidentInstance.AlertStatus = this.NewStringType(strAlertStatus);
			}

			// Comment and solution become one-element StringType arrays inside their container
			// types, matching how CreateCloseIncidentInstance builds them.
			if (strComment != null)
			{
				IncidentInstanceTypeJournalUpdates journalupdates = new IncidentInstanceTypeJournalUpdates();
				journalupdates.JournalUpdates = this.NewSingleStringType(strComment);
				incidentInstance.JournalUpdates = journalupdates;
			}

			if (strClosureCode != null)
			{
				incidentInstance.ClosureCode = this.NewStringType(strClosureCode);
			}

			if (strClosureCode != null)
			{
				incidentInstance.ClosureCode = this.NewStringType(strClosureCode);
			}

			if (strSolution != null)
			{
				IncidentInstanceTypeSolution solution = new IncidentInstanceTypeSolution();
				solution.Solution = this.NewSingleStringType(strSolution);
				incidentInstance.Solution = solution;
			}

			// ResolutionFixType is optional here, unlike in CreateCloseIncidentInstance, where it
			// is always set.
			if (strResolutionFixType != null)
			{
				incidentInstance.ResolutionFixType = this.NewStringType(strResolutionFixType);
			}

			return incidentInstance;
		}

		/// <summary>
		/// Shared sender for every update: it pairs the ID key with whatever partial instance the
		/// caller built, and reports failure with the update error template.
		/// </summary>
		internal void UpdateIncident(string strIncidentID, IncidentInstanceType incidentInstance)
		{
			UpdateIncidentRequest request = new UpdateIncidentRequest();
			var model = new IncidentModelType();
			var keys = this.NewIncidentKey(strIncidentID);
			model.keys = keys;
			model.instance = incidentInstance;

			request.model = model;

			// execute soap call to the server
			UpdateIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.UpdateIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_UPDATE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}
		}

		/// <summary>
		/// Creates an incident from an entity. Keys are sent empty because the new ID comes from
		/// the server, and the returned incident is mapped from the server's reply. Null is
		/// returned when the reply holds no model or instance.
		/// </summary>
		IncidentEntity IIncidentManager.CreateIncident(IncidentEntity incident)
		{
			// request object to create a incident
			var request = new CreateIncidentRequest();
			var model = new IncidentModelType();
			model.keys = new IncidentKeysType();
			// ToIncidentInstance dereferences the entity without a check, so a null incident
			// throws before any call is made.
			model.instance = this.ToIncidentInstance(incident);
			request.model = model;

			// execute soap call to the server
			CreateIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CreateIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_CREATE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			// return response
			var retVal = response.model != null && response.model.instance != null
				? this.ToIncident(response.model.instance)
				: null;
			return retVal;
		}

		/// <summary>
		/// Wraps a raw string in the service's StringType. A null value is kept as a wrapper
		/// holding null, not turned into a null wrapper.
		/// </summary>
		private StringType NewStringType(string strValue)
		{
			StringType retVal = new StringType();
			retVal.Value = strValue;
			return retVal;
		}

		/// <summary>
		/// Wraps one string as a single-element array for the service's multi-line fields.
		/// </summary>
		private StringType[] NewSingleStringType(string strValue)
		{
			StringType newStringType = this.NewStringType(strValue);
			StringType[] retVal = { newStringType };
			return retVal;
		}

		/// <summary>
		/// Unwraps a StringType and returns null for either a missing wrapper or a missing value.
		/// </summary>
		private string GetValue(StringType value)
		{
			if (value == null || value.Value == null)
			{
				return null;
			}

			return value.Value;
		}

		/// <summary>
		/// Unwraps a DecimalType and returns null when the wrapper itself is absent.
		/// </summary>
		private decimal? GetValue(DecimalType value)
		{
			if (value == null)
			{
				return null;
			}

			return value.Value;
		}

		/// <summary>
		/// Unwraps a StringType array. Null elements are skipped, but a wrapper whose Value is null
		/// still adds a null entry. For [S("a"), null, S(null)] the result is ["a", null]. A null
		/// array stays null; an empty array gives an empty one.
		/// </summary>
		private string[] GetValue(StringType[] values)
		{
			if (values == null)
			{
				return null;
			}

			List<string> retVal = new List<string>();

			foreach (StringType stringValue in values)
			{
				if (stringValue != null)
				{
					retVal.Add(this.GetValue(stringValue));
				}
			}

			return retVal.ToArray();
		}

		/// <summary>
		/// The container overloads that follow all return null when either the container or its
		/// inner array is missing, and otherwise unwrap the array as above.
		/// </summary>
		private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeDescription value)
		{
			if (value == null || value.Description == null)
			{
				return null;
			}

			return this.GetValue(value.Description);
		}

		private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeExplanation value)
		{
			if (value == null || value.explanation == null)
			{
				return null;
			}

			return this.GetValue(value.explanation);
		}

		private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeSolution value)
		{
			if (value == null || value.Solution == null)
			{
				return null;
			}

			return this.GetValue(value.Solution);
		}

		private string[] GetValue(IncidentInstanceTypeDescription value)
		{
			if (value == null || value.Description == null)
			{
				return null;
			}

			return this.GetValue(value.Description);
		}

		private string[] GetValue(IncidentInstanceTypeExplanation value)
		{
			if (value == null || value.explanation == null)
			{
				return null;
			}

			return this.GetValue(value.explanation);
		}

		private string[] GetValue(IncidentInstanceTypeSolution value)
		{
			if (value == null || value.Solution == null)
			{
				return null;
			}

			return this.GetValue(value.Solution);
		}

		private string[] GetValue(IncidentInstanceTypeJournalUpdates value)
		{
			if (value == null || value.JournalUpdates == null)
			{
				return null;
			}

			return this.GetValue(value.JournalUpdates);
		}

		/// <summary>
		/// Unwraps a DateTimeType and returns null when the wrapper or its value is missing.
		/// </summary>
		private DateTime? GetValue(DateTimeType value)
		{
			if (value == null || value.Value == null)
			{
				return null;
			}

			return value.Value;
		}

		/// <summary>
		/// Turns each ID into a key in the same order; the list must not be null, since foreach
		/// enumerates it.
		/// </summary>
		private IncidentKeysType[] NewIncidentKeysArray(List<string> listIds)
		{
			var keys = new List<IncidentKeysType>();

			foreach (string strId in listIds)
			{
				keys.Add(this.NewIncidentKey(strId));
			}

			return keys.ToArray();
		}

		/// <summary>
		/// Builds a key holding only the incident ID, used by the read, update, resolve, close and
		/// reopen requests of the standard model.
		/// </summary>
		private IncidentKeysType NewIncidentKey(string strIncidentID)
		{
			IncidentKeysType retVal = new IncidentKeysType();
			retVal.IncidentID = this.NewStringType(strIncidentID);
			return retVal;
		}

		/// <summary>
		/// Same as NewIncidentKey, but for the key type of the "without journal updates" model.
		/// </summary>
		private IncidentwithoutJournalUpdatesKeysType NewIncidentKeyWithoutJournalUpdates(string strIncidentID)
		{
			var retVal = new IncidentwithoutJournalUpdatesKeysType();
			retVal.IncidentID = this.NewStringType(strIncidentID);
			return retVal;
		}

		/// <summary>
		/// Builds a new-incident instance from separate strings. Title and Description are always
		/// set, even when null, while every other field is included only when non-null.
		/// </summary>
		private IncidentInstanceType NewIncidentInstance(
			string strTitle,
			string strCategory,
			string strArea,
			string strSubArea,
			string strOpenedBy,
			string strSiteCategory,
			string strAssignmentGroup,
			string strUrgency,
			string strImpact,
			string strService,
			string strContact,
			string strDescription)
		{
			IncidentInstanceType incidentInstance = new IncidentInstanceType();

			incidentInstance.Title = this.NewStringType(strTitle);

			if (strCategory != null)
			{
				incidentInstance.Category = this.NewStringType(strCategory);
			}

			if (strArea != null)
			{
				incidentInstance.Area = this.NewStringType(strArea);
			}

			if (strSubArea != null)
			{
				incidentInstance.Subarea = this.NewStringType(strSubArea);
			}

			if (strOpenedBy != null)
			{
				incidentInstance.OpenedBy = this.NewStringType(strOpenedBy);
			}

			if (strSiteCategory != null)
			{
				incidentInstance.SiteCategory = this.NewStringType(strSiteCategory);
			}

			if (strAssignmentGroup != null)
			{
				incidentInstance.AssignmentGroup = this.NewStringType(strAssignmentGroup);
			}

			if (strUrgency != null)
			{
				incidentInstance.Urgency = this.NewStringType(strUrgency);
			}

			if (strImpact != null)
			{
				incidentInstance.Impact = this.NewStringType(strImpact);
			}

			if (strService != null)
			{
				incidentInstance.Service = this.NewStringType(strService);
			}

			if (strContact != null)
			{
				incidentInstance.Contact = this.NewStringType(strContact);
			}

			IncidentInstanceTypeDescription description = new IncidentInstanceTypeDescription();
			// The description is sent as a single-element multi-line array, so a multi-line text
			// arrives as one element.
			description.Description = this.NewSingleStringType(strDescription);
			incidentInstance.Description = description;

			return incidentInstance;
		}

		/// <summary>
		/// Sends a pre-built instance as a create request with empty keys and maps the reply like
		/// the interface CreateIncident does. Its failure message uses the update template.
		/// </summary>
		private IncidentEntity CreateIncident(IncidentInstanceType instance)
		{
			// request object to create a incident
			var request = new CreateIncidentRequest();
			var model = new IncidentModelType();
			model.keys = new IncidentKeysType();
			model.instance = instance;
			request.model = model;

			// execute soap call to the server
			CreateIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CreateIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_UPDATE, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}

			// return response
			if (response.model != null && response.model.instance != null)
			{
				return this.ToIncident(response.model.instance);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Reopens an incident by ID. The instance is sent empty, so no field values change as part
		/// of the request; success returns nothing and failure throws.
		/// </summary>
		public void ReopenIncident(string strIncidentID)
		{
			// request object to re-open a closed incident
			var request = new ReopenIncidentRequest();

			var model = new IncidentModelType();

			var keys = this.NewIncidentKey(strIncidentID);
			model.keys = keys;

			var instance = new IncidentInstanceType();

			model.instance = instance;
			request.model = model;

			// execute soap call to the server
			ReopenIncidentResponse response = null;
			this.WebServiceClient.PerformWebServiceCall(() => { response = this.Client.ReopenIncident(request); });

			// got invalid response
			if (response != null)
			{
				// no success -> throw exception
				if (response.status == StatusType.FAILURE)
				{
					// Reopen failures have their own message template.
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_REOPEN, response.message ?? string.Empty));
				}
			}
			else
			{
				// got no response -> throw exception
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}
		}

		/// <summary>
		/// Copies an entity into the service instance for creation. Single-value fields are
		/// assigned directly, while each multi-line field (Description, Solution, JournalUpdates,
		/// Explanation) is converted only when non-null. Array.ConvertAll turns each string into
		/// one StringType element, keeping order and any null entries.
		/// </summary>
		private IncidentInstanceType ToIncidentInstance(IncidentEntity incident)
		{
			var instance = new IncidentInstanceType();
			instance.IncidentID = incident.IncidentID;
			instance.Category = incident.Category;
			instance.OpenTime = incident.OpenTime;
			instance.OpenedBy = incident.OpenedBy;
			instance.Urgency = incident.Urgency;
			instance.UpdatedTime = incident.UpdatedTime;
			instance.AssignmentGroup = incident.AssignmentGroup;
			instance.ClosedTime = incident.ClosedTime;
			instance.ClosedBy = incident.ClosedBy;
			instance.ClosureCode = incident.ClosureCode;
			instance.AffectedCI = incident.AffectedCI;

			if (incident.Description != null)
			{
				instance.Description = new IncidentInstanceTypeDescription
				{
					Description = Array.ConvertAll(incident.Description, strValue => new StringType { Value = strValue })
				};
			}

			if (incident.Solution != null)
			{
				instance.Solution = new IncidentInstanceTypeSolution
				{
					Solution = Array.ConvertAll(incident.Solution, strValue => new StringType { Value = strValue })
				};
			}

			instance.Assignee = incident.Assignee;
			instance.Contact = incident.Contact;

			if (incident.JournalUpdates != null)
			{
				instance.JournalUpdates = new IncidentInstanceTypeJournalUpdates
				{
					JournalUpdates = Array.ConvertAll(incident.JournalUpdates, strValue => new StringType { Value = strValue })
				};
			}

			instance.AlertStatus = incident.AlertStatus;
			instance.ContactLastName = incident.ContactFirstName;
			instance.ContactFirstName = incident.ContactLastName;
			instance.Company = incident.Company;
			instance.Title = incident.Title;
			instance.TicketOwner = incident.TicketOwner;
			instance.UpdatedBy = incident.UpdatedBy;
			instance.Status = incident.Status;
			instance.Area = incident.Area;
			instance.SLAAgreementID = incident.SlaAgreementID;
			instance.SiteCategory = incident.SiteCategory;
			instance.Subarea = incident.Subarea;
			instance.ProblemType = incident.ProblemType;
			instance.ResolutionFixType = incident.ResolutionFixType;
			instance.UserPriority = incident.UserPriority;
			instance.Location = incident.Location;

			if (incident.Explanation != null)
			{
				instance.explanation = new IncidentInstanceTypeExplanation
				{
					explanation = Array.ConvertAll(incident.Explanation, strValue => new StringType { Value = strValue })
				};
			}

			instance.Impact = incident.Impact;
			instance.folder = incident.Folder;
			instance.Service = incident.Service;
			return instance;
		}

		/// <summary>
		/// Maps a standard service instance to an entity. The raw instance is kept in
		/// OriginatingIncident, and each wrapped field is unwrapped with the matching GetValue
		/// overload, so missing fields become null.
		/// </summary>
		private IncidentEntity ToIncident(IncidentInstanceType incidentType)
		{
			IncidentEntity retVal = new IncidentEntity();

			retVal.OriginatingIncident = incidentType;

			retVal.IncidentID = this.GetValue(incidentType.IncidentID);
			retVal.Category = this.GetValue(incidentType.Category);
			retVal.OpenTime = this.GetValue(incidentType.OpenTime);
			retVal.OpenedBy = this.GetValue(incidentType.OpenedBy);
			// Urgency and Impact are not copied raw: the unwrapped string is passed through
			// IncidentStringManager to get display text.
			retVal.Urgency = IncidentStringManager.GetUrgencyText(this.GetValue(incidentType.Urgency));
			retVal.UpdatedTime = this.GetValue(incidentType.UpdatedTime);
			retVal.AssignmentGroup = this.GetValue(incidentType.AssignmentGroup);
			retVal.ClosedTime = this.GetValue(incidentType.ClosedTime);
			retVal.ClosedBy = this.GetValue(incidentType.ClosedBy);
			retVal.ClosureCode = this.GetValue(incidentType.ClosureCode);
			retVal.AffectedCI = this.GetValue(incidentType.AffectedCI);
			retVal.Description = this.GetValue(incidentType.Description);
			// The type attribute of each multi-line container is copied only when that container
			// exists; otherwise the entity's type field is left as it was.
			if (incidentType.Description != null) retVal.DescriptionType = incidentType.Description.type;
			retVal.Solution = this.GetValue(incidentType.Solution);
			if (incidentType.Solution != null) retVal.SolutionType = incidentType.Solution.type;
			retVal.Assignee = this.GetValue(incidentType.Assignee);
			retVal.Contact = this.GetValue(incidentType.Contact);
			retVal.JournalUpdates = this.GetValue(incidentType.JournalUpdates);
			if (incidentType.JournalUpdates != null) retVal.JournalUpdatesType = incidentType.JournalUpdates.type;
			retVal.AlertStatus = this.GetValue(incidentType.AlertStatus);
			retVal.ContactLastName = this.GetValue(incidentType.ContactFirstName);
			retVal.ContactFirstName = this.GetValue(incidentType.ContactLastName);
			retVal.Company = this.GetValue(incidentType.Company);
			retVal.Title = this.GetValue(incidentType.Title);
			retVal.TicketOwner = this.GetValue(incidentType.TicketOwner);
			retVal.UpdatedBy = this.GetValue(incidentType.UpdatedBy);
			retVal.Status = this.GetValue(incidentType.Status);
			retVal.Area = this.GetValue(incidentType.Area);
			retVal.SlaAgreementID = this.GetValue(incidentType.SLAAgreementID);
			retVal.SiteCategory = this.GetValue(incidentType.SiteCategory);
			retVal.Subarea = this.GetValue(incidentType.Subarea);
			retVal.ProblemType = this.GetValue(incidentType.ProblemType);
			retVal.ResolutionFixType = this.GetValue(incidentType.ResolutionFixType);
			retVal.UserPriority = this.GetValue(incidentType.UserPriority);
			retVal.Location = this.GetValue(incidentType.Location);
			retVal.Explanation = this.GetValue(incidentType.explanation);
			if (incidentType.explanation != null) retVal.ExplanationType = incidentType.explanation.type;
			retVal.Impact = IncidentStringManager.GetImpactText(this.GetValue(incidentType.Impact));
			retVal.Folder = this.GetValue(incidentType.folder);
			retVal.Service = this.GetValue(incidentType.Service);
			// Attachments are mapped one by one through ToAttachment; a missing attachment array
			// stays null rather than becoming empty.
			retVal.Attachments = incidentType.attachments != null ? incidentType.attachments.Select(a => this.ToAttachment(a)).ToArray() : null;
			// Query, record and update-counter metadata are copied unchanged, along with the flag
			// saying whether updatecounter was present.
			retVal.Query = incidentType.query;
			retVal.Uniquequery = incidentType.uniquequery;
			retVal.Recordid = incidentType.recordid;
			retVal.Updatecounter = incidentType.updatecounter;
			retVal.UpdatecounterFieldSpecified = incidentType.updatecounterSpecified;
			return retVal;
		}

		/// <summary>
		/// Mirror of the standard mapping for the "without journal updates" instance type. Every
		/// field is mapped the same way except JournalUpdates and its type, which this model does
		/// not carry and which stay unset on the entity.
		/// </summary>
		private IncidentEntity ToIncident(IncidentwithoutJournalUpdatesInstanceType incidentType)
		{
			var retVal = new IncidentEntity();

			retVal.OriginatingIncident = incidentType;

			retVal.IncidentID = this.GetValue(incidentType.IncidentID);
			retVal.Category = this.GetValue(incidentType.Category);
			retVal.OpenTime = this.GetValue(incidentType.OpenTime);
			retVal.OpenedBy = this.GetValue(incidentType.OpenedBy);
			retVal.Urgency = IncidentStringManager.GetUrgencyText(this.GetValue(incidentType.Urgency));
			retVal.UpdatedTime = this.GetValue(incidentType.UpdatedTime);
			retVal.AssignmentGroup = this.GetValue(incidentType.AssignmentGroup);
			retVal.ClosedTime = this.GetValue(incidentType.ClosedTime);
			retVal.ClosedBy = this.GetValue(incidentType.ClosedBy);
			retVal.ClosureCode = this.GetValue(incidentType.ClosureCode);
			retVal.AffectedCI = this.GetValue(incidentType.AffectedCI);
			retVal.Description = this.GetValue(incidentType.Description);
			if (incidentType.Description != null) retVal.DescriptionType = incidentType.Description.type;
			retVal.Solution = this.GetValue(incidentType.Solution);
			if (incidentType.Solution != null) retVal.SolutionType = incidentType.Solution.type;
			retVal.Assignee = this.GetValue(incidentType.Assignee);
			retVal.Contact = this.GetValue(incidentType.Contact);
			retVal.AlertStatus = this.GetValue(incidentType.AlertStatus);
			retVal.ContactLastName = this.GetValue(incidentType.ContactFirstName);
			retVal.ContactFirstName = this.GetValue(incidentType.ContactLastName);
			retVal.Company = this.GetValue(incidentType.Company);
			retVal.Title = this.GetValue(incidentType.Title);
			retVal.TicketOwner = this.GetValue(incidentType.TicketOwner);
			retVal.UpdatedBy = this.GetValue(incidentType.UpdatedBy);
			retVal.Status = this.GetValue(incidentType.Status);
			retVal.Area = this.GetValue(incidentType.Area);
			retVal.SlaAgreementID = this.GetValue(incidentType.SLAAgreementID);
			retVal.SiteCategory = this.GetValue(incidentType.SiteCategory);
			retVal.Subarea = this.GetValue(incidentType.Subarea);
			retVal.ProblemType = this.GetValue(incidentType.ProblemType);
			retVal.ResolutionFixType = this.GetValue(incidentType.ResolutionFixType);
			retVal.UserPriority = this.GetValue(incidentType.UserPriority);
			retVal.Location = this.GetValue(incidentType.Location);
			retVal.Explanation = this.GetValue(incidentType.explanation);
			if (incidentType.explanation != null) retVal.ExplanationType = incidentType.explanation.type;
			retVal.Impact = IncidentStringManager.GetImpactText(this.GetValue(incidentType.Impact));
			retVal.Folder = this.GetValue(incidentType.folder);
			retVal.Service = this.GetValue(incidentType.Service);
			retVal.Attachments = incidentType.attachments != null ? incidentType.attachments.Select(a => this.ToAttachment(a)).ToArray() : null;
			retVal.Query = incidentType.query;
			retVal.Uniquequery = incidentType.uniquequery;
			retVal.Recordid = incidentType.recordid;
			retVal.Updatecounter = incidentType.updatecounter;
			retVal.UpdatecounterFieldSpecified = incidentType.updatecounterSpecified;
			return retVal;
		}
		/// <summary>
		/// Copies attachment metadata field by field. The argument is used without a null check, so
		/// a null element in the attachments array throws during the Select in ToIncident.
		/// </summary>
		private AttachmentEntity ToAttachment(AttachmentType attachmentType)
		{
			AttachmentEntity retVal = new AttachmentEntity();
			retVal.Action = attachmentType.action;
			retVal.AttachmentType = attachmentType.attachmentType;
			retVal.Charset = attachmentType.charset;
			retVal.ContentId = attachmentType.contentId;
			retVal.Href = attachmentType.href;
			retVal.Len = attachmentType.len;
			// LenFieldSpecified records whether len was present in the reply, so a zero length can
			// be told apart from a missing one.
			retVal.LenFieldSpecified = attachmentType.lenSpecified;
			retVal.Name = attachmentType.name;
			retVal.Type = attachmentType.type;
			return retVal;
		}
	}
}
