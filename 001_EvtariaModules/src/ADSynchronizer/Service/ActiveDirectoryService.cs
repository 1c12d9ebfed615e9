/*
 * Exposes Active Directory synchronization as a WCF service: reading and saving settings,
 * validating credentials, browsing containers and groups, choosing which teams are synced, running
 * a manual synchronization and switching IIS authentication. Every directory query first pushes
 * the configured credentials into the shared ActiveDirectoryManager and then queries through it,
 * so that manager carries state from call to call. Settings live on the ADSynchronizerMain module,
 * which also persists them and sends info messages; team rows go through DataManager and IIS
 * changes through IISManager. Long operations run as tasks that the public methods wait on with a
 * bounded timeout and then reduce to a Boolean by checking for the status text "executed".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using CTraceLogger = Evtaria.Common.Logging.CTraceLogger;
using ActiveDirectoryManager = Evtaria.ActiveDirectory.ActiveDirectoryManager;
using ErrorReasons = Evtaria.ActiveDirectory.Models.ErrorReasons;
using IISManager = Evtaria.Modules.ADSynchronizer.Synchronization.IISManager;
using DataManager = Evtaria.Modules.ADSynchronizer.Data.DataManager;
using ActiveDirectorySettings = Evtaria.Models.ActiveDirectory.ActiveDirectorySettings;
using ActiveDirectoryCredentials = Evtaria.Models.ActiveDirectory.ActiveDirectoryCredentials;
using ActiveDirectoryEntry = Evtaria.Models.ActiveDirectory.ActiveDirectoryEntry;
using TeamADInfo = Evtaria.Models.Teams.TeamADInfo;
using Evtaria.Models;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;
using Evtaria.Modules.ADSynchronizer.Models;


namespace Evtaria.Modules.ADSynchronizer.Service
{
	/// <summary>
	/// WCF keeps one instance for all callers and handles one call at a time. Because of this, the
	/// credentials one call sets on ActiveDirectoryManager are not replaced by another call in the
	/// middle of a query. It also means a manual Synchronize, which may wait up to four hours,
	/// holds up every other call to this service while it waits.
	/// </summary>
	[ServiceBehavior(Name = "ADSynchronizer", ConfigurationName = "ADSynchronizer", InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
	public class ActiveDirectoryService : Evtaria.ServiceModel.ActiveDirectory.IActiveDirectoryQuery
	{
		#region Constants

		/// <summary>
		/// The operation period in milliseconds that the IIS configuration waits to terminate (otherwise it will block the service indefinitive).
		/// </summary>
		private const Int32 TimeoutSetAuthentication = 240 * 1000;

		/// <summary>
		/// The operation period in milliseconds that the synchronization waits to terminate (otherwise it will block the service indefinitive).
		/// </summary>
		private const Int32 TimeoutSynchronization = 240 * 60 * 1000; // 4 hours -> 240 minutes of 60 seconds with 1000 milliseconds

		#endregion Constants

		#region Properties

		/// <summary>
		/// Created once in the constructor and reused by every call. Each directory query resets
		/// its credentials from the current settings before using it.
		/// </summary>
		protected ActiveDirectoryManager ActiveDirectoryManager { get; private set; }

		/// <summary>
		/// Resolved through Main on each access, so it always follows whatever logger the main
		/// module currently holds.
		/// </summary>
		protected CTraceLogger Logger { get { return Main.Logger; } }
		protected ADSynchronizerMain Main { get; private set; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// A null module is rejected up front, and Main is only set here, so Main is non-null for
		/// the life of the instance. The manager gets the module's logger so that directory
		/// diagnostics land in the same log.
		/// </summary>
		public ActiveDirectoryService(ADSynchronizerMain mainModule)
		{
			if (mainModule == null) throw new ArgumentNullException("mainModule");
			Main = mainModule;
			ActiveDirectoryManager = new ActiveDirectoryManager();
			ActiveDirectoryManager.Logger = mainModule.Logger;
		}

		#endregion Constructors

		#region Methods

		#region IActiveDirectoryQuery Members

		/// <summary>
		/// Receives the active directory settings.
		/// </summary>
		/// <returns>The active directory settings</returns>
		public ActiveDirectorySettings GetSynchronizationSettings()
		{
			// Exceptions are logged and rethrown, so the caller still sees the fault; the finally
			// block writes the END marker on both paths.
			try
			{
				Logger.LogDebug("GET SYNCHRONIZATION SETTINGS START");

				Logger.LogDebug("Gettings settings...");
				return Main.Settings;
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while getting synchronization settings. Exception: {0}", Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				Logger.LogDebug("GET SYNCHRONIZATION SETTINGS END");
			}
		}

		/// <summary>
		/// Sets the active directory settings.
		/// </summary>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public Boolean SetSynchronizationSettings(ActiveDirectorySettings settings)
		{
			try
			{
				Logger.LogDebug("SET SYNCHRONIZATION SETTINGS START");

				// A null settings object returns false without applying or saving anything; the
				// END marker is still logged by the finally block.
				if (settings == null)
				{
					return false;
				}

				Logger.LogDebug("Applying settings...");
				// Settings are applied to the running module first and only then written to the
				// configuration file. If applying throws, nothing is saved.
				Main.ApplySynchronizationSettings(settings);

				Logger.LogDebug("Saving configuration file...");
				Main.SaveSynchronizationSettings(true);
				return true;
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while setting synchronization settings. Exception: {0}", Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				Logger.LogDebug("SET SYNCHRONIZATION SETTINGS END");
			}
		}

		/// <summary>
		/// Gets all credentials.
		/// </summary>
		/// <returns>All credentials to authenticate against Active Directory</returns>
		public ActiveDirectoryCredentials[] GetCredentials()
		{
			try
			{
				Logger.LogDebug("GET CREDENTIALS START");

				var result = new List<ActiveDirectoryCredentials>();
				// Returns an empty array rather than null when there are no settings or no
				// credentials. The null-conditional compared with != true treats a null
				// Credentials list the same as an empty one.
				if (Main == null || Main.Settings == null || Main.Settings.Credentials?.Any() != true)
				{
					return result.ToArray();
				}

				Logger.LogDebug("Getting credentials...");
				// The credentials are copied into a new array, so a caller that replaces array
				// elements does not alter the list held in the settings.
				result.AddRange(Main.Settings.Credentials);
				return result.ToArray();
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error getting credentials. Exception: {0}", Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				Logger.LogDebug("GET CREDENTIALS END");
			}
		}

		/// <summary>
		/// Validates the given credentials.
		/// </summary>
		/// <param name="credentials">Credentials generic Active Directory credentials</param>
		/// <returns>The validated <see cref="ActiveDirectoryCredentials"/></returns>
		public ActiveDirectoryCredentials ValidateCredentials(ActiveDirectoryCredentials credentials)
		{
			try
			{
				this.Logger.LogDebug("VALIDATE CREDENTIALS START");

				this.Logger.LogDebug("Validating credentials...");
				// A null credentials argument fails here with a NullReferenceException. That
				// exception reaches the general catch and is rethrown.
				this.Logger.LogDebugFormat("Username: {0} | Domain: {1} | DN: {2}", credentials.AccountName, credentials.Domain, credentials.DistName);

				// The incoming reference is captured before the ref call, and that captured
				// reference is what the method returns. The validity flag is only logged; it is
				// not passed back to the caller.
				var returnCredentials = credentials;
				var isValid = this.ActiveDirectoryManager.ValidateCredentials(ref credentials);

				this.Logger.LogDebugFormat("Credentials are {0}valid.", isValid ? string.Empty : "in");

				return returnCredentials;
			}
			catch (Evtaria.ActiveDirectory.Exceptions.ActiveDirectoryException adException)
			{
				// A directory exception becomes a null return instead of a fault, so callers must
				// treat null as "could not validate". Any other exception is rethrown.
				this.Logger.LogErrorFormat("There is no domain or forest available. Exception: {0}", this.Logger.FormatExceptionLogString(adException));
				return null;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error validating credentials. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("VALIDATE CREDENTIALS END");
			}
		}

		/// <summary>
		/// Sets credentials directly.
		/// </summary>
		/// <param name="credentials">Generic Active Directory credentials</param>
		/// <returns>The validated <see cref="ActiveDirectoryCredentials"/></returns>
		public List<ActiveDirectoryCredentials> ValidateCredentials(List<ActiveDirectoryCredentials> credentials)
		{
			try
			{
				this.Logger.LogDebug("VALIDATE CREDENTIALS START");

				this.Logger.LogDebug("Validating credentials...");
				// The loop below only logs each credential. A null or empty list is logged as such
				// and is still handed to SetCredentials.
				if (credentials?.Any() != true)
				{
					this.Logger.LogDebug("No Credentials found.");
				}
				else
				{
					foreach (ActiveDirectoryCredentials credential in credentials)
					{
						this.Logger.LogDebugFormat("Current Credentials: Domain: {0} | Forest: {1} | DistName: {2} | ID: {3} | UserName: {4}", credential.Domain, credential.Forest, credential.DistName, credential.ID, credential.AccountName);
					}
				}

				// Whatever the manager's SetCredentials returns is passed back unchanged. As in
				// the single-credential overload, directory exceptions become a null return.
				return this.ActiveDirectoryManager.SetCredentials(credentials);
			}
			catch (Evtaria.ActiveDirectory.Exceptions.ActiveDirectoryException adException)
			{
				this.Logger.LogErrorFormat("There is no domain or forest available. Exception: {0}", this.Logger.FormatExceptionLogString(adException));
				return null;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error validating credentials. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("VALIDATE CREDENTIALS END");
			}
		}

		/// <summary>
		/// Get child containers of a given <see cref="ActiveDirectoryEntry"/>.
		/// </summary>
		/// <param name="entry"><see cref="ActiveDirectoryEntry"/> that is parent of the container</param>
		/// <returns>Child containers of the given <see cref="ActiveDirectoryEntry"/></returns>
		public List<ActiveDirectoryEntry> GetChildContainers(ActiveDirectoryEntry entry)
		{
			try
			{
				this.Logger.LogDebug("GET CHILD CONTAINERS START");

				// A null parent returns null, whereas a successful lookup returns a list that may
				// be empty.
				if (entry == null)
				{
					this.Logger.LogDebug("Can't get child containers. No parent active directory entry provided.");
					return null;
				}

				this.Logger.LogDebugFormat("Parent: {0}", entry.DistinguishedName);
				var results = new List<ActiveDirectoryEntry>();
				this.Logger.LogDebug("Initializing credentials...");
				// Credentials from the current settings are applied before every lookup, so
				// credentials saved through SetSynchronizationSettings take effect on the next
				// browse.
				this.ActiveDirectoryManager.SetCredentials(this.Main.Settings.Credentials);
				this.Logger.LogDebug("Getting child containers...");
				results.AddRange(this.ActiveDirectoryManager.GetChildContainers(entry));

				return results;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error getting child containers. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("GET CHILD CONTAINERS END");
			}
		}

		/// <summary>
		/// Gets all visible root containers.
		/// </summary>
		/// <returns>All visible root containers</returns>
		public List<ActiveDirectoryEntry> GetRootContainers()
		{
			// Declared outside the try so that the directory-exception handler can return it,
			// still empty, as a valid result.
			var results = new List<ActiveDirectoryEntry>();
			try
			{
				this.Logger.LogDebug("GET ROOT CONTAINERS START");

				this.Logger.LogDebug("Initializing credentials...");
				this.ActiveDirectoryManager.SetCredentials(this.Main.Settings.Credentials);
				this.Logger.LogDebug("Getting root containers...");
				results.AddRange(this.ActiveDirectoryManager.GetRootContainers());
				return results;
			}
			catch (Evtaria.ActiveDirectory.Exceptions.ActiveDirectoryException adException)
			{
				this.Logger.LogErrorFormat("Unexpected error getting root containers. Exception: {0}", this.Logger.FormatExceptionLogString(adException));

				// Only the no-domain-or-forest reason is turned into an empty result, so a machine
				// without a reachable domain simply shows no roots. Any other directory error is
				// rethrown.
				if (adException.ErrorReason == ErrorReasons.NoDomainOrForrest)
				{
					return results;
				}

				throw;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error getting root containers. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("GET ROOT CONTAINERS END");
			}
		}

		/// <summary>
		/// Gets teams found under a given <see cref="ActiveDirectoryEntry"/>.
		/// </summary>
		/// <param name="searchRoot">Root <see cref="ActiveDirectoryEntry"/> where to query for teams</param>
		/// <returns>Teams found under a given <see cref="ActiveDirectoryEntry"/></returns>
		public TeamADInfo[] QueryTeams(ActiveDirectoryEntry searchRoot, String strSearch)
		{
			// Delegates with member counts turned on.
			return QueryTeams(searchRoot, strSearch, true);
		}

		/// <summary>
		/// Gets teams found under a given <see cref="ActiveDirectoryEntry"/>.
		/// </summary>
		/// <param name="searchRoot">Root <see cref="ActiveDirectoryEntry"/> where to query for teams</param>
		/// <returns>Teams found under a given <see cref="ActiveDirectoryEntry"/></returns>
		public TeamADInfo[] QueryTeams(ActiveDirectoryEntry searchRoot, String strSearch, Boolean bGetMemberCounts)
		{
			try
			{
				Logger.LogDebug("QUERY TEAMS START");

				// The search root and search text are only logged when present. A null root or
				// blank text is still passed to GetGroups as is.
				if (searchRoot != null)
				{
					this.Logger.LogDebugFormat("Search Root: {0}", searchRoot.DistinguishedName);
				}
				if (!String.IsNullOrWhiteSpace(strSearch))
				{
					this.Logger.LogDebugFormat("Search Text: {0}", strSearch);
				}

				this.Logger.LogDebug("Initializing active directory credentials...");
				// Credentials are refreshed from settings before each group query, the same as for
				// container browsing.
				this.ActiveDirectoryManager.SetCredentials(this.Main.Settings.Credentials);

				this.Logger.LogDebug("Querying teams...");
				return this.ActiveDirectoryManager.GetGroups(searchRoot, strSearch, bGetMemberCounts).ToArray();
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error while querying teams. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("QUERY TEAMS END");
			}
		}

		/// <summary>
		/// Gets all synchronized teams.
		/// </summary>
		/// <returns>All synchronized teams</returns>
		public TeamADInfo[] GetSyncedTeams()
		{
			try
			{
				this.Logger.LogDebug("GET SYNCED TEAMS START");

				List<TeamADInfo> teams = new List<TeamADInfo>();

				this.Logger.LogDebug("Getting synchronized teams...");
				// Normal synced teams are added first and subscription teams after them. Each
				// wrapper is unwrapped to its TeamADInfo before being returned.
				teams.AddRange(DataManager.GetSyncedTeams().Select(w => w.Team));

				this.Logger.LogDebug("Getting synchronized subscription teams...");
				teams.AddRange(DataManager.GetSyncedSubscriptionTeams().Select(w => w.Team));

				return teams.ToArray();
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error while getting teams to synchronize. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("GET SYNCED TEAMS END");
			}
		}

		/// <summary>
		/// Sets all synchronized teams.
		/// </summary>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public Boolean SetSyncedTeams(TeamADInfo[] teams)
		{
			try
			{
				this.Logger.LogDebug("SET SYNCED TEAMS START");

				// A null array throws here; the outer handler logs the exception and rethrows it.
				this.Logger.LogDebug(string.Format("Number of Teams to insert or update: {0}", teams.Length));
				var teamsToSync = TeamInfoWrapper.ToTeamInfoWrapper(teams);

				//  def impossible (we aren't able to write it)
				teamsToSync.RemoveAll(t => t.Team == null);

				// get the current synced teams from the target database
				var existingSyncedTeams = DataManager.GetSyncedTeams();
				// Both existing lists are snapshots taken before any insert, update or delete. The
				// deletion passes below match against these snapshots, so a team inserted in this
				// call is never considered for deletion.
				var existingSyncedSubscriptionTeams = DataManager.GetSyncedSubscriptionTeams();

				// Count after dropping entries whose Team is null; only these remain in play for
				// inserts, updates and deletions.
				this.Logger.LogDebug(string.Format("Number of Teams to insert or update: {0}", teamsToSync.Count));

				// insert or update new ones
				foreach (var team in teamsToSync)
				{
					// Each wrapper is classified as a normal team, a subscription team, or
					// neither. A team of the third kind is logged and skipped, but it still counts
					// as submitted, so a matching existing row is not deleted below.
					if (team.IsNormalTeam)
					{
						// The existing row is found with the wrapper's Equals against the snapshot
						// taken before the loop.
						var existing = existingSyncedTeams.FirstOrDefault(t => team.Equals(t));
						if (existing == null)
						{
							// Add
							if (!DataManager.IsTeamNameUnique(team.Team.Name, team.Team.ActiveDirectory.Guid, team.Team.ActiveDirectory.DistinguishedName))
							{
								// A name clash with a different directory object, checked by GUID
								// and DN, skips only this team and the rest of the batch
								// continues. Because the team stays in teamsToSync, an existing
								// row for it is also kept.
								this.Logger.LogErrorFormat("Skipping insertion of team '{0}', because a different team with the same name already exists . Options: {1}", team.Team.Name, team.Team.Options);
								continue;
							}
						    var rolesTmps = team.Team.Roles != null ? String.Join(", ", team.Team.Roles.Select(c => c.Name)) : "";
						    this.Logger.LogDebugFormat("Inserting new synced team '{0}'. Roles: {1} | Options: {2}", team.Team.Name, rolesTmps, team.Team.Options);
							DataManager.InsertSyncedTeam(team.Team);
						}
						else
						{
							// Update if not already the same
							if ((team.Team.Options & (int)TeamOptions.AD_Synchronized) > 0)
							{
								var rolesTmps = team.Team.Roles != null ? String.Join(", ", team.Team.Roles.Select(c => c.Name)) : "";
								this.Logger.LogDebugFormat("Updating synced team '{0}'. Roles: {1} | Options: {2}", team.Team.Name, rolesTmps, team.Team.Options);
								// An existing normal team is updated only when the incoming team
								// carries the AD_Synchronized bit. Roles and tenants are replaced,
								// but Options are OR-ed, so bits already stored are never cleared
								// here. For example, stored 0b0101 with incoming 0b0011 becomes
								// 0b0111.
								existing.Team.Roles = team.Team.Roles;
								existing.Team.Tenants = team.Team.Tenants;
								existing.Team.Options |= team.Team.Options;
								DataManager.UpdateSyncedTeam(existing.Team);
							}
							else
							{
								var rolesTmps = team.Team.Roles != null ? String.Join(", ", team.Team.Roles.Select(c => c.Name)) : "";
								this.Logger.LogDebugFormat("Synced team '{0}' not changed. Roles: {1} | Options: {2}", team.Team.Name, rolesTmps, team.Team.Options);
							}
						}
					}
					else if (team.IsSubscriptionTeam)
					{
						// Feed creation follows the module-wide flag, but it is switched off for
						// this team alone when another feed already uses the name. The
						// subscription team itself is still inserted or updated.
						var synchronizeFeeds = Main.SynchronizeFeeds;
						if (synchronizeFeeds && !DataManager.IsFeedNameUnique(team.Team.Name, team.Team.ActiveDirectory.Guid))
						{
							this.Logger.LogErrorFormat("Skipping insertion of feed '{0}', because a different feed with the same name already exists.", team.Team.Name);
							synchronizeFeeds = false;
						}

						// Add or Edit subscription team
						var existing = existingSyncedSubscriptionTeams.FirstOrDefault(t => t.Equals(team));
						// Here the snapshot element's Equals is called with the wrapper, the
						// reverse of the normal-team lookup.
						if (existing == null)
						{
							this.Logger.LogDebugFormat("Inserting new synced subscription team '{0}'. Options: {1}. Create Feed: {2}.", team.Team.Name, team.Team.Options, synchronizeFeeds);
							DataManager.InsertSyncedSubscriptionTeam(team.Team, synchronizeFeeds);

						}
						else
						{
							this.Logger.LogDebugFormat("Updating synced subscription team '{0}'. Options: {1}. Create Feed: {2}.", team.Team.Name, team.Team.Options, synchronizeFeeds);
							// As with normal teams, Options are OR-ed and never cleared, while
							// tenants are replaced. Roles are not copied for subscription teams.
							existing.Team.Options |= team.Team.Options;
							existing.Team.Tenants = team.Team.Tenants;
							DataManager.UpdateSyncedSubscriptionTeam(existing.Team, synchronizeFeeds);
						}
					}
					else
					{
						// Teams that are neither normal nor subscription teams are left untouched
						// in the database.
						var rolesTmps = team.Team.Roles != null ? String.Join(", ", team.Team.Roles.Select(c => c.Name)) : "";
						this.Logger.LogDebugFormat("Skipping team '{0}'. Roles: {1} | Options: {2}", team.Team.Name, rolesTmps, team.Team.Options);
						continue;
					}
				}

				// delete teams that changed to subscription teams
				foreach (var team in existingSyncedTeams
					.Where(t => teamsToSync.Any(ts => t.Equals(ts) && ts.IsSubscriptionTeam)))
				{
					// A team found in the normal-team snapshot but now submitted as a subscription
					// team is removed from the normal teams. Its subscription row was already
					// created by the loop above.
					this.Logger.LogDebugFormat("Deleting synced team '{0}' because it's changed to subscription team.", team.Team.Name);
					DataManager.DeleteSyncedTeam(team.Team.ID);
				}

				// delete subscription teams that changed to normal teams
				foreach (var team in existingSyncedSubscriptionTeams
					.Where(t => teamsToSync.Any(ts => t.Equals(ts) && ts.IsNormalTeam)))
				{
					// This is the mirror case: a former subscription team submitted as a normal
					// team loses its subscription row, and its normal row was already written
					// above.
					this.Logger.LogDebugFormat("Deleting synced subscription team '{0}' because it's changed to normal team.", team.Team.Name);
					DataManager.DeleteSyncedSubscriptionTeam(team.Team);
				}

				// delete normal teams no longer set to be synced (if unchecked)
				foreach (var team in existingSyncedTeams
					.Where(t => !teamsToSync.Any(t.Equals)))
				{
					// Any row in the snapshot that matches no submitted team is deleted. The array
					// passed in is therefore the full desired set, not a delta, and passing an
					// empty array removes every synced team.
					this.Logger.LogDebugFormat("Deleting synced team '{0}' because it's no longer set to be synced.", team.Team.Name);
					DataManager.DeleteSyncedTeam(team.Team.ID);
				}

				// delete subscription teams no longer set to be synced (if unchecked)
				foreach (var team in existingSyncedSubscriptionTeams
					.Where(t => !teamsToSync.Any(t.Equals)))
				{
					this.Logger.LogDebugFormat("Deleting synced subscription team '{0}' because it's no longer set to be synced.", team.Team.Name);
					DataManager.DeleteSyncedSubscriptionTeam(team.Team);
				}

				// With feed sync off, all synced subscription feeds are removed in one call after
				// the team changes. A failure here is logged and rethrown, turning the whole call
				// into a fault even though the team changes are already written.
				if (!this.Main.SynchronizeFeeds)
				{
					try
					{
						var deletedFeedsCount = DataManager.DeleteAllSyncedSubscriptionFeeds();
						if (deletedFeedsCount > 0)
						{
							this.Logger.LogInfo($"Deleting all {deletedFeedsCount} unassigned synced subscription feed(s) because they are no longer set to be synced.");
						}
					}
					catch
					{
						this.Logger.LogError("Error while deleting all synced subscription feeds.");
						throw;
					}
				}

				// The method has no false path: it either returns true or throws.
				return true;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error while saving teams to synchronize. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("SET SYNCED TEAMS END");
			}
		}

		/// <summary>
		/// Starts the manual synchronization.
		/// </summary>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public Boolean Synchronize()
		{
			try
			{
				this.Logger.LogDebug("SYNCHRONIZE START");

				var timeout = TimeoutSynchronization;
				// StartSynchronizaion runs on this thread up to its first incomplete await and
				// then continues asynchronously.
				var task = this.StartSynchronizaion(this.Main.Settings.VirtualDirectoryPath);
				// The wait is capped at TimeoutSynchronization, which is 240 × 60 × 1000 =
				// 14,400,000 ms, or 240 minutes. A timeout only stops the waiting, not the
				// synchronization.
				if (!task.Wait(timeout))
				{
					// A timeout will be reached when a synchronization is running for a long time
					// (and this method will and should not wait blocked for so long).
					// In this case, the synchronizer needs to keep running until it's finished.
					this.Logger.LogInfoFormat("Synchronize timed out. The task did not complete within {0} seconds.", timeout / 1000);
				}

				// Checking IsCompleted first keeps Result from being read on an unfinished task,
				// which would block again. As a result, a timed-out run reports false even if it
				// later succeeds.
				return task.IsCompleted && task.Result != null && task.Result.Status == "executed";
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected error while synchronizing. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				throw;
			}
			finally
			{
				this.Logger.LogDebug("SYNCHRONIZE END");
			}
		}

		/// <summary>
		/// Gets the current authentication mode.
		/// </summary>
		/// <param name="strDirectoryPath">The IIS Root-Directory (Default: "IIS:\sites\Default Web Site")</param>
		/// <returns>The current authentication mode</returns>
		public CallResult<AuthenticationModes> GetAuthenticationMode(String strDirectoryPath)
		{
			try
			{
				var mainModule = this.Main;
				if (mainModule == null)
				{
					throw new Exception(string.Format("The main module is null with the result that the authentication mode for '{1}' cannot be retrieved.", strDirectoryPath));
				}

				// check if the mode is set in the configuration
				AuthenticationModes authenticationMode = mainModule.Settings.AuthenticationMode;
				// None in the configuration is treated as "not set", so the live IIS access of the
				// directory is read instead. Any other stored mode wins over IIS.
				if (authenticationMode == AuthenticationModes.None)
				{
					return new CallResult<AuthenticationModes>(IISManager.Instance.GetVirtualDirectoryAccess(strDirectoryPath));
				}

				// the mode is set to something valid, then get it from the configuration
				return new CallResult<AuthenticationModes>(authenticationMode);
			}
			catch (Exception ex)
			{
				// Errors are not thrown to the caller. They are logged, sent to the main module as
				// an error info message with id 16001, and returned as a CallResult carrying the
				// ERROR_AUTHMODE_GET resource key.
				Logger.LogErrorFormat("Unexpected Error retrieving authentication mode. Exception: {0}", this.Logger.FormatExceptionLogString(ex));
				this.Main.SendInfoMessage("error", string.Format("Unexpected Error retrieving authentication mode. Exception: {0}", ex), 16001);
				return new CallResult<AuthenticationModes>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_AUTHMODE_GET");
			}
		}

		/// <summary>
		/// Sets the current authentication mode.
		/// </summary>
		/// <param name="strDirectoryPath">The IIS Root-Directory (Default: "IIS:\sites\Default Web Site")</param>
		/// <param name="authenticationMode"></param>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public CallResult UpdateAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode)
		{
			// This validation sits outside the try. A null or empty path, or one made only of
			// spaces and slashes such as " / ", therefore throws to the caller instead of
			// returning an error CallResult.
			if (string.IsNullOrEmpty(strDirectoryPath) || strDirectoryPath.Trim(new char[] { ' ', '/' }) == string.Empty)
			{
				throw new Exception(string.Format("The given directory path is not valid '{0}'.", strDirectoryPath));
			}

			try
			{
				var mainModule = this.Main;
				if (mainModule == null)
				{
					throw new Exception(string.Format("The main module is null with the result that the authentication mode '{0}' cannot be set for '{1}'.", authenticationMode, strDirectoryPath));
				}

				// A switch to Windows is refused while no synced admins exist, and the refusal
				// happens before any setting is changed.
				if (authenticationMode == AuthenticationModes.Windows && !DataManager.HasSynchedAdmins())
				{
					return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_AUTHMODE_NO_ADMINS");
				}

				// update the configuration
				mainModule.Settings.VirtualDirectoryPath = strDirectoryPath;
				mainModule.Settings.AuthenticationMode = authenticationMode;
				// The configuration is saved before IIS is touched. If the IIS step below throws,
				// the saved mode already holds the new value while the call still returns
				// ERROR_AUTHMODE_SET.
				mainModule.SaveSynchronizationSettings(true);

				// update the values in IIS
				AuthenticationModes currentMode = IISManager.Instance.GetVirtualDirectoryAccess(strDirectoryPath);
				// Windows and Hybrid both count as integrated, so the current and requested modes
				// are compared as two booleans built with HasFlag rather than as exact values.
				bool isIntegratedEnabled = currentMode.HasFlag(AuthenticationModes.Windows) || currentMode.HasFlag(AuthenticationModes.Hybrid);
				bool isAnonymousEnabled = currentMode.HasFlag(AuthenticationModes.Anonymous);
				bool isModeIntegratedEnabled = authenticationMode.HasFlag(AuthenticationModes.Windows) || authenticationMode.HasFlag(AuthenticationModes.Hybrid);
				bool isModeAnonynonymousEnabled = authenticationMode.HasFlag(AuthenticationModes.Anonymous);

				//  apply new settings
				if (isIntegratedEnabled != isModeIntegratedEnabled || isAnonymousEnabled != isModeAnonynonymousEnabled)
				{
					// IIS is rewritten only when integrated or anonymous access actually changes.
					// For example, if IIS already reports Windows and Windows is requested again,
					// both booleans match and the update is skipped.
					IISManager.Instance.UpdateVirtualDirectoryAccess(strDirectoryPath, authenticationMode);
				}

				// The last mode is recorded in the database even when IIS was not rewritten.
				DataManager.SetLastAuthenticationMode(authenticationMode);
				return new CallResult();
			}
			catch (Exception ex)
			{
				Logger.LogErrorFormat("Unexpected Error setting authentication mode. Exception: {0}", this.Logger.FormatExceptionLogString(ex));
				this.Main.SendInfoMessage("error", string.Format("Unexpected Error setting authentication mode. Exception: {0}", ex), 16001);
				return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_AUTHMODE_SET");
			}
		}

		/// <summary>
		/// Sets the current authentication mode.
		/// </summary>
		/// <param name="strDirectoryPath">The IIS Root-Directory (Default: "IIS:\sites\Default Web Site")</param>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public Boolean SetAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode)
		{
			// Delegates with bCreateConfigurationUpdates set to true.
			return this.SetAuthenticationMode(strDirectoryPath, authenticationMode, true);
		}

		/// <summary>
		/// Sets the current authentication mode.    
		/// </summary>
		/// <param name="strDirectoryPath">The IIS Root-Directory (Default: "IIS:\sites\Default Web Site")</param>
		/// <returns><code>True</code> if successful; otherwise <code>False</code></returns>
		public Boolean SetAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode, Boolean bCreateConfigurationUpdates)
		{
			try
			{
				this.Logger.LogDebug("SET AUTHENTICATION MODE START");
				this.Logger.LogDebugFormat("Authentication Mode: {0}", authenticationMode);

				// SetAuthenticationModeTask contains no await. Its whole body, including the IIS
				// update, runs on this thread before the task is returned, so the Wait below finds
				// the task already completed.
				var task = this.SetAuthenticationModeTask(strDirectoryPath, authenticationMode);
				var timeout = TimeoutSetAuthentication;
				if (!task.Wait(timeout))
				{
					// A timeout will be reached when the IIS configuration needs a long time to be executed.
					this.Logger.LogInfoFormat("Set authentication mode timed out. The task did not complete within {0} seconds.", timeout / 1000);
				}

				// Success requires the status text "executed". The task also reports executed when
				// the IIS update itself threw and was only logged.
				var success = task.IsCompleted && task.Result != null && task.Result.Status == "executed";

				// store the new authentication mode in the config since it shall be persistent and the Main-Module takes care of it
				if (this.Main.Settings == null)
				{
					// Without settings, nothing is persisted and only the task outcome is
					// returned.
					return success;
				}

				// Path and mode are saved whether or not the task succeeded.
				// bCreateConfigurationUpdates is passed straight through to
				// SaveSynchronizationSettings.
				this.Main.Settings.VirtualDirectoryPath = strDirectoryPath;
				this.Main.Settings.AuthenticationMode = authenticationMode;
				this.Main.SaveSynchronizationSettings(bCreateConfigurationUpdates);
				return success;
			}
			catch (Exception exception)
			{
				this.Logger.LogErrorFormat("Unexpected Error while setting authentication mode. Exception: {0}", this.Logger.FormatExceptionLogString(exception));
				// Unlike most methods in this service, failures here are swallowed into a false
				// return instead of being rethrown.
				return false;
			}
			finally
			{
				this.Logger.LogDebug("SET AUTHENTICATION MODE END");
			}
		}

		/// <summary>
		/// Applies the requested mode to IIS and reports the outcome as a status string rather than
		/// an exception. Only Windows, Anonymous and Hybrid are accepted.
		/// </summary>
		internal async Task<ServiceOperationResult> SetAuthenticationModeTask(String strDirectoryPath, AuthenticationModes authenticationMode)
		{
			try
			{
				this.Logger.LogDebug("SET AUTHENTICATION MODE START");

				// Uses the same path rule as UpdateAuthenticationMode, but a bad path here returns
				// "failed" instead of throwing.
				if (String.IsNullOrEmpty(strDirectoryPath) || strDirectoryPath.Trim(new Char[] { ' ', '/' }) == String.Empty)
				{
					Logger.LogError(StringTable.ERROR_NO_PATH);
					return new ServiceOperationResult { Status = "failed", StatusDescription = StringTable.ERROR_NO_PATH };
				}

				this.Logger.LogDebugFormat("Directory: {0}", strDirectoryPath);
				Boolean bEnableAnonymousAuthentication = false;

				// Anonymous and Hybrid jump into the Windows case with goto, so all three share
				// one IIS call. Anonymous also sets bEnableAnonymousAuthentication, which is used
				// only for the manual-configuration message. Any other value, None included,
				// fails.
				switch (authenticationMode)
				{
					case AuthenticationModes.Anonymous:
						bEnableAnonymousAuthentication = true;
						goto case AuthenticationModes.Windows;

					case AuthenticationModes.Hybrid:
						goto case AuthenticationModes.Windows;

					default:
						{
							Logger.LogError(StringTable.ERROR_NO_AUTHMODE);
							return new ServiceOperationResult { Status = "failed", StatusDescription = StringTable.ERROR_NO_AUTHMODE };
						}

					case AuthenticationModes.Windows:
						 {
							this.Logger.LogDebug("Setting IIS authentication configuration...");
							try
							{
								//  setup the logger as the logger cannot log into LOCAL_SERVICE context
								IISManager.Instance.Logger = Logger;
								// The requested mode is passed to IIS unchanged. The last mode is
								// recorded in the database only if the IIS update did not throw.
								IISManager.Instance.UpdateVirtualDirectoryAccess(strDirectoryPath, authenticationMode);
								DataManager.SetLastAuthenticationMode(authenticationMode);
							}
							
							//@remark: if iisconfig fails, we'll tell the user so
							catch (Exception exception)
							{
								// An IIS failure is logged together with the settings to apply by
								// hand, but the result does not change: the method still reports
								// executed.
								System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
								stringBuilder.AppendLine("Error while setting IIS authentication configuration.");
								stringBuilder.AppendLine("Please set the following IIS authentication configuration manually:");
								stringBuilder.AppendLine(String.Format("Anonymous Authentication: {0}", bEnableAnonymousAuthentication ? "Enabled" : "Disabled"));
								// Windows is reported as disabled exactly when anonymous is
								// enabled, so Hybrid is described as Windows enabled and anonymous
								// disabled.
								stringBuilder.Append(String.Format("Windows Authentication: {0}", bEnableAnonymousAuthentication ? "Disabled" : "Enabled"));
								Logger.LogError(stringBuilder.ToString());
								this.Logger.LogDebugFormat("Exception: {0}", this.Logger.FormatExceptionLogString(exception));
							}
							
							return new ServiceOperationResult { Status = "executed", StatusDescription = string.Empty };
						}
				}
			}
			catch (Exception exception)
			{
				// Only errors outside the IIS step, such as a logging failure, reach this handler
				// and produce a failed status.
				var statusDescription = string.Format("Unexpected error while setting authentication mode. Exception: {0}", Logger.FormatExceptionLogString(exception));
				Logger.LogError(statusDescription);
				return new ServiceOperationResult { Status = "failed", StatusDescription = statusDescription };				
			}

			finally
			{
				this.Logger.LogDebug("SET AUTHENTICATION MODE END");
			}
		}

		#endregion IActiveDirectoryQuery Members

		/// <summary>
		/// Starts the synchronization.
		/// </summary>
		/// <param name="strPath">The IIS Root-Direcotory (Default: "IIS:\sites\Default Web Site")</param>
		/// <returns>The result of the synchronization</returns>
		internal async Task<ServiceOperationResult> StartSynchronizaion(String strPath)
		{
			try
			{
				this.Logger.LogDebug("START SYNCHRONIZATION START");

				this.Logger.LogDebug("Starting synchronization process...");
				// The start message, id 16101, is sent before synchronization begins.
				this.Main.SendInfoMessage("information", StringTable.INFO_INFORMATION_SYNC_START_CMDMSG, 16101);
				// Synchronize (this can take a while, mostly because a individual message is send to each user)!
				var synchronizationResult = await this.Main.Synchronizer.SynchronizeAsync();

				// The end message, id 16102, is sent whenever SynchronizeAsync returns, including
				// with a failed result. If that call throws, this line is skipped and the typed
				// handlers below take over.
				this.Main.SendInfoMessage("information", StringTable.INFO_INFORMATION_SYNC_END_CMDMSG, 16102);

				if (!synchronizationResult.Success)
				{
					this.Logger.LogError(StringTable.ERROR_SYNCHRONIZING);
					return new ServiceOperationResult { Status = "failed", StatusDescription = StringTable.ERROR_SYNCHRONIZING };
				}

				this.Logger.LogDebug("Querying AD synchronized teams count...");
				Int32 iSyncTeamCount;
				// The count is not used further. The query serves as a check that the database is
				// readable after the run, and both a thrown error and a result of -1 are reported
				// as failed.
				try
				{
					iSyncTeamCount = DataManager.GetSyncedTeamCount();
				}
				catch (Exception exception)
				{
					var statusDescription = string.Format("Error while querying AD synchronized teams from the database. Exception: {0}", Logger.FormatExceptionLogString(exception));
					this.Logger.LogError(statusDescription);
					return new ServiceOperationResult { Status = "failed", StatusDescription = statusDescription };
				}

				if (iSyncTeamCount == -1)
				{
					Logger.LogError(StringTable.ERROR_READING_DATABASE);
					return new ServiceOperationResult { Status = "failed", StatusDescription = StringTable.ERROR_READING_DATABASE };
				}

				// done without errors
				return new ServiceOperationResult { Status = "executed", StatusDescription = string.Empty };
			}
			catch (Evtaria.ActiveDirectory.Exceptions.ActiveDirectoryException activeDirectoryException)
			{
				// Each handler puts only the exception Message into the status description and
				// logs the inner exception separately. Directory, database and other errors differ
				// only in the prefix of that text.
				String strError = String.Format("Active Directory error while performing manual synchronization. Exception: {0}", activeDirectoryException.Message);
				this.Logger.LogError(strError);
				if (activeDirectoryException.InnerException != null)
				{
					this.Logger.LogErrorFormat("Inner Exception: {0}", this.Logger.FormatExceptionLogString(activeDirectoryException.InnerException));
				}

				return new ServiceOperationResult { Status = "failed", StatusDescription = strError };
			}
			catch (System.Data.Common.DbException dbException)
			{
				String strError = String.Format("Database error while performing manual synchronization. Exception: {0}", dbException.Message);
				this.Logger.LogError(strError);
				if (dbException.InnerException != null)
				{
					this.Logger.LogErrorFormat("Inner Exception: {0}", this.Logger.FormatExceptionLogString(dbException.InnerException));
				}

				return new ServiceOperationResult { Status = "failed", StatusDescription = strError };
			}
			catch (Exception exception)
			{
				String strError = String.Format("Unexpected error while performing manual synchronization. Exception: {0}", exception.Message);
				this.Logger.LogError(strError);
				if (exception.InnerException != null)
				{
					this.Logger.LogErrorFormat("Inner Exception: {0}", this.Logger.FormatExceptionLogString(exception.InnerException));
				}

				return new ServiceOperationResult { Status = "failed", StatusDescription = strError };
			}
			finally
			{
				this.Logger.LogDebug("START SYNCHRONIZATION END");
			}
		}

		#endregion Methods
	}
}
