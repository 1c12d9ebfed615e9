/*
 * Reads live remote jobs and their history records through LINQ to SQL, and keeps the per-policy
 * order of recommended remote actions. Each public method opens its own data context with
 * GetDataContext, sets DataLoadOptions so related rows load eagerly, runs its query and returns
 * entities before the context is disposed. The two paged readers hand leftover skip and take
 * counts back through ref parameters. The order-index methods shift neighbouring rows and then
 * call EnsureRecommendedRemoteActionOrder to renumber the policy's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using System.Data.Linq;
using System.Data;

namespace Evtaria.DataAccess.EA.RemoteActions
{
	public partial class ActionDataManager : BaseDataManager
	{
	
		public static RemoteJob GetJobByExternalReference(string strExternalReferenceID)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				// LoadOptions has to be assigned before the first query on this context, because
				// LINQ to SQL rejects a change once results have been returned.
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJob>(j => j.AccountCredential);
				dlo.LoadWith<RemoteJob>(j => j.RemoteAction);
				
				dlo.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
				dlo.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
				
				dlo.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
				dlo.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);
				 
				  
				dataContext.LoadOptions = dlo;
				// SingleOrDefault returns null when no job has this reference and throws when more
				// than one does.
				RemoteJob job = dataContext.RemoteJobs.Where(j => j.ExternalReferenceID == strExternalReferenceID).SingleOrDefault();
				if (job != null) {
				 	// Runs inside the using block, before the context is disposed.
				 	job.LoadDetails();
				}
				
				return job;
			}
		}
		
		/// <summary>
		/// Same as calling the overload with withActions false, so only the parameters are eager
		/// loaded.
		/// </summary>
		public static RemoteJobsHistory GetJobFromHistory(int nJobID) {
			return GetJobFromHistory(nJobID, false);
		}
		
		public static RemoteJobsHistory GetJobFromHistory(int nJobID, bool withActions){
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteJobsHistoryParameters);
				// With withActions true, the action history row and its action also come back with
				// the job.
				if(withActions){
					dlo.LoadWith<RemoteJobsHistory>(h => h.RemoteActionsHistory);
					dlo.LoadWith<RemoteActionsHistory>(h => h.RemoteAction);
				}
				 
				  
				dataContext.LoadOptions = dlo;
				// Returns null for an unknown ID.
				return dataContext.RemoteJobsHistories.Where(j => j.ID == nJobID).SingleOrDefault();
			}
		}
		
		public static RemoteJobsHistory GetJobFromHistoryByExternalReference(string strExternalReferenceID)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteJobsHistoryParameters);
				 
				  
				dataContext.LoadOptions = dlo;
				// History rows are matched on their ReferenceID column.
				return dataContext.RemoteJobsHistories.Where(j => j.ReferenceID == strExternalReferenceID).SingleOrDefault();
			}
		}
		
		public static bool VerifyRemoteActionPIN(int nProfileID, string strPIN)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				// Matches only when both the profile ID and the PIN agree, so a wrong PIN or an
				// unknown profile gives zero and returns false.
				int nCount = dataContext.ProfilesExtensions.Where(j => j.ID == nProfileID && j.RemoteActionPIN == strPIN).Count();
				
				return nCount == 1;
			}
		}
		
		public static List<RemoteJob> GetJobsRunningForUser(int nProfileID)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJob>(j => j.AccountCredential);
				dlo.LoadWith<RemoteJob>(j => j.RemoteAction);
				
				dlo.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
				dlo.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
				
				dlo.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
				dlo.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);
				 
				  
				dataContext.LoadOptions = dlo;
				// The query is deferred and only runs when the foreach below enumerates it, while
				// the context is still open.
				var rvJobs = dataContext.RemoteJobs.Where(j => j.ProfileID == nProfileID);
				var ret = new List<RemoteJob>();
				
				foreach (var job in rvJobs)
				{
					// LoadDetails is called on each job before it is added, and a profile with no
					// jobs yields an empty list.
					job.LoadDetails();
					ret.Add(job);
				}
				
				return ret;
			}
		}
		
	
	public static List<RemoteJobsHistory> GetJobsExecutedByUser(int nProfileID)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.MMPROFILE);
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteActionsHistory);
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteJobsHistoryParameters);
				 
				  
				
				dataContext.LoadOptions = dlo;
				var queryAllJobsForUser = dataContext.RemoteJobsHistories.Where(j => j.ProfileID == nProfileID);
				
				
				
				// ToList materializes the rows here, because an IQueryable returned past the using
				// block would run against a disposed context.
				return queryAllJobsForUser.ToList();
			}
		}
	
		public static RemoteJob GetJobRunning(int nRemoteJobId)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJob>(j => j.RemoteAction);
				dlo.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
				dlo.LoadWith<RemoteJob>(j => j.MMPROFILE);
				
		
				
				dlo.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
				dlo.LoadWith<RemoteJobParameter>(p => p.RemoteActionParameter);
				
				dlo.LoadWith<RemoteActionParameter>(p => p.RemoteActionDefinitionParameter);
				
				dataContext.LoadOptions = dlo;
				// FirstOrDefault returns the first match without checking for duplicates and
				// returns null when none exist.
				return dataContext.RemoteJobs.Where(j => j.ID == nRemoteJobId).FirstOrDefault();
			}
		}
		
		public static List<RemoteJob> GetJobsRunningByActionPaged(int nRemoteActionId, ref int nSkip, ref int nTake)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				List<RemoteJob> jobs = new List<RemoteJob>();	
				// With nothing to take, both ref values are left unchanged and no query runs.
				if(nTake <= 0)
					return jobs;
					
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJob>(j => j.RemoteAction);
				dlo.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
				dlo.LoadWith<RemoteJob>(j => j.MMPROFILE);
				
		
				
				dlo.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
				dlo.LoadWith<RemoteJobParameter>(p => p.RemoteActionParameter);
				
				dlo.LoadWith<RemoteActionParameter>(p => p.RemoteActionDefinitionParameter);
				
				dataContext.LoadOptions = dlo;
				IQueryable<RemoteJob> query = dataContext.RemoteJobs
					.Where(j => j.ActionID == nRemoteActionId)
					.OrderByDescending(j => j.CreationTime);
				
					
				// A separate count query decides whether this source is used up by the skip.
				int nCountAll = query.Count();
				if(nCountAll <= nSkip)
				{
					// For example, nSkip 30 with 20 matching jobs returns nothing, leaves nSkip at
					// 10 for the next source and keeps nTake as it was.
					nSkip = nSkip - nCountAll;
				}
				else
				{
					// Results are newest first by CreationTime, for example nSkip 5, nTake 25 and
					// 20 matches returns 15 jobs.
					jobs.AddRange(query.Skip(nSkip).Take(nTake));
					
					
					nSkip = 0;
					// Continuing that example, nSkip becomes 0 and nTake becomes 10, the number
					// still wanted from another source.
					nTake = nTake - jobs.Count;
				}
				
				
				
					
				return jobs;
			}
		}
		
		public static RemoteJobsHistory GetJobExecuted(int nRemoteJobId)
		{
			return GetJobExecuted(nRemoteJobId, false);
		}
		
		/// <summary>
		/// Always loads the profile, action history and parameters, and withRemoteAction adds the
		/// action, its definition and its parameter definitions.
		/// </summary>
		public static RemoteJobsHistory GetJobExecuted(int nRemoteJobId, bool withRemoteAction)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.MMPROFILE);
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteActionsHistory);
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteJobsHistoryParameters);
				
				if(withRemoteAction){
					dlo.LoadWith<RemoteActionsHistory>(j => j.RemoteAction);
					dlo.LoadWith<RemoteAction>(j => j.RemoteActionDefinition);
					
					dlo.LoadWith<RemoteAction>(j => j.RemoteActionParameters);
					dlo.LoadWith<RemoteActionParameter>(j => j.RemoteActionDefinitionParameter);
				}
				
				dataContext.LoadOptions = dlo;
				var rvJob = dataContext.RemoteJobsHistories.Where(j => j.ID == nRemoteJobId);
				
				 return rvJob.FirstOrDefault();
			}
		}
		
			public static List<RemoteJobsHistory> GetJobsExecutedByActionPaged(int nRemoteActionId, ref int nSkip, ref int nTake)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				List<RemoteJobsHistory> jobs = new List<RemoteJobsHistory>();	
				if(nTake <= 0)
					return jobs;
					
				DataLoadOptions dlo	= new DataLoadOptions ();
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.MMPROFILE);
				
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteActionsHistory);
				dlo.LoadWith<RemoteJobsHistory>(j => j.RemoteJobsHistoryParameters);
				
				dataContext.LoadOptions = dlo;
				// The filter checks the action history and its nullable ActionID before comparing
				// it to nRemoteActionId.
				IQueryable<RemoteJobsHistory> query = dataContext.RemoteJobsHistories
					.Where(j => j.RemoteActionsHistory != null && j.RemoteActionsHistory.ActionID.HasValue && j.RemoteActionsHistory.ActionID.Value == nRemoteActionId)
					.OrderByDescending(j => j.CreationTime);
				
					
				int nCountAll = query.Count();
				if(nCountAll <= nSkip)
				{
					nSkip = nSkip - nCountAll;
				}
				else
				{
					jobs.AddRange(query.Skip(nSkip).Take(nTake));
					
					
					nSkip = 0;
					// Skip and take are updated as in GetJobsRunningByActionPaged, for example 12
					// matches with nSkip 4 and nTake 10 return 8 rows and leave nTake at 2.
					nTake = nTake - jobs.Count;
				}
				
				
				
					
				return jobs;
			}
		}
		
		/// <summary>
		/// Renumbers a policy's recommendations to 0..n-1 in their current order, for example
		/// indexes 0, 2, 2, 5 become 0, 1, 2, 3, and writes only if some index changed.
		/// </summary>
		private static void EnsureRecommendedRemoteActionOrder(MMEADataContext dataContext, int nPolicyID)
		{
			
				bool bHasDataChanged = false;
				List<RemoteActionsRecommended> previousResults = dataContext.RemoteActionsRecommendeds.Where(r => r.PolicyID == nPolicyID).OrderBy(r => r.OrderIndex).ToList();
				
				for(int i = 0; i < previousResults.Count; i++)
				{
				    RemoteActionsRecommended recommandedAction = previousResults[i];   
				    if(recommandedAction.OrderIndex != i)
				    {
				       recommandedAction.OrderIndex = i;
				       bHasDataChanged = true;
				    }	
				}
				
				if(bHasDataChanged)
					dataContext.SubmitChanges();
				
			
		}
		
		/// <summary>
		/// Moves one recommendation to a new position and returns its policy ID, or null when nID
		/// matches no row.
		/// </summary>
		public static int? UpdateRecommendedRemoteActionOrderIndex(int nID, int nNewOrderIndex)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
				RemoteActionsRecommended currentRecommandedAction = dataContext.RemoteActionsRecommendeds.FirstOrDefault(r => r.ID == nID);
				if(currentRecommandedAction == null)
					return null;
				
				int nCurrentOrderIndex = currentRecommandedAction.OrderIndex;
				int nPolicyID = currentRecommandedAction.PolicyID;
				
				//Update the ones that are after the item we are changing
			    foreach (RemoteActionsRecommended ractionRec in dataContext.RemoteActionsRecommendeds.Where(r => r.PolicyID == nPolicyID && r.OrderIndex > nCurrentOrderIndex && r.ID != nID))
			    {
			        ractionRec.OrderIndex--;
			    }	
				
				// Saved before the next query, which filters on database values and would
				// otherwise see the old indexes.
				dataContext.SubmitChanges();
				
				//And the ones after
				foreach (RemoteActionsRecommended ractionRec in dataContext.RemoteActionsRecommendeds.Where(r => r.PolicyID == nPolicyID && r.OrderIndex >= nNewOrderIndex && r.ID != nID))
			    {
			        ractionRec.OrderIndex++;
			    }	
				
				currentRecommandedAction.OrderIndex = nNewOrderIndex;
				
				dataContext.SubmitChanges();
				
				// Normalizes out-of-range targets, for example moving to 10 in a four-item list
				// ends up as index 3.
				EnsureRecommendedRemoteActionOrder(dataContext, nPolicyID);
				
				return nPolicyID;
			}
		}
		
		public static void AppendRecommendedRemoteAction(int nPolicyID, int nActionID)
		{ 
			using(MMEADataContext  dataContext = GetDataContext())
			{
				AppendRecommendedRemoteAction(dataContext, nPolicyID, nActionID);
			}
		}
		
		public static void AppendRecommendedRemoteAction(MMEADataContext dataContext, int nPolicyID, int nActionID)
		{
			// Max over a nullable projection gives null for a policy with no rows instead of
			// throwing.
			int? nOrder = dataContext.RemoteActionsRecommendeds
				.Where(p => p.PolicyID == nPolicyID)
				.Max(r => (int?)r.OrderIndex);
			// An empty list or a negative maximum restarts at -1, so the new row gets index 0.
			if(nOrder == null || nOrder < 0)
				nOrder = -1;	
				
			// The prefix increment places the new row right after the current maximum, for example
			// a maximum of 4 gives index 5, with Options set to 0.
			RemoteActionsRecommended rActionRecommended = new RemoteActionsRecommended(){PolicyID = nPolicyID, ActionID = nActionID, OrderIndex = (++nOrder).Value, Options = 0 };
			dataContext.RemoteActionsRecommendeds.InsertOnSubmit(rActionRecommended);
			
			dataContext.SubmitChanges();
		}
		
		public static Evtaria.Models.RemoteActions.RemoteActionRecommended GetRecommendeRemoteActionById(int nID)
		{
			using(MMEADataContext  dataContext = GetDataContext())
			{
			    // Passes the open context to the overload that takes one, and the context is
			    // disposed when that call returns.
			    return GetRecommendeRemoteActionById(dataContext, nID);
			}
		}
		
	}
}
