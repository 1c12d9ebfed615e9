using Evtaria.Common.Logging;
using Evtaria.ActiveDirectory.Exceptions;

namespace Evtaria.ActiveDirectory
{
	using System;
	using System.Collections.Generic;
	using System.DirectoryServices;
	using System.DirectoryServices.AccountManagement;
	using System.DirectoryServices.ActiveDirectory;
	using System.Linq;
	using System.Net.NetworkInformation;

	using Evtaria.ActiveDirectory.Models;
	using Evtaria.Common;
	using Evtaria.Common.Collections;
	using Evtaria.Models.ActiveDirectory;
	using Evtaria.Models.Teams;


	/// <summary>
	/// A manager class for all actions related to the Microsoft Active Directory.
	/// </summary>
	public class ActiveDirectoryManager
	{
		/// <summary>
		/// The authentication type used for SSL connections.
		/// </summary>
		private const AuthenticationTypes AuthenticationTypeSsl = AuthenticationTypes.Secure | AuthenticationTypes.Encryption;

		/// <summary>
		/// The filter for directory searches, that only returns objects which are containers.
		/// </summary>
		private const string DirectorySearcherContainerFilter = "(|(objectCategory=organizationalUnit)(objectCategory=container)(objectCategory=builtinDomain)(objectCategory=domainDNS))";

		/// <summary>
		/// The property mapping used to load extended properties.
		/// </summary>
		private PropertyMappings _addressMapping;

		/// <summary>
		/// The logger used by the manager.
		/// </summary>
		private CTraceLogger _logger;

		/// <summary>
		/// The internal list of valid credentials.
		/// </summary>
		private List<ActiveDirectoryCredentials> _credentials = new List<ActiveDirectoryCredentials>();

		/// <summary>
		/// The cache of already validated credentials.
		/// </summary>
		private ListCache<ActiveDirectoryCredentialsValidated> _credentialsValidated = new ListCache<ActiveDirectoryCredentialsValidated>(ValidatedCredentialsCachingTime);

		/// <summary>
		/// Gets or sets the property mapping used to load extended properties.
		/// </summary>
		public PropertyMappings AddressMapping
		{
			get
			{
				// The mapping is created lazily, so callers reading AddressMapping never get null
				// even if it was never set.
				return _addressMapping ?? (_addressMapping = new PropertyMappings());
			}
			set
			{
				_addressMapping = value;
			}
		}

		/// <summary>
		/// Gets or sets the logger used by the manager.
		/// </summary>
		public CTraceLogger Logger
		{
			get
			{
				// The default logger is created on first use; assigning null makes the next read
				// fetch it again.
				return _logger ?? (_logger = CTraceLogger.GetDefaultLogger());
			}
			set
			{
				_logger = value;
			}
		}

		/// <summary>
		/// Creates a new instance of the manager.
		/// </summary>
		public ActiveDirectoryManager()
		{
		}

		// Class Methods
		/// <summary>
		/// Sets the credentials used by the manager .
		/// </summary>
		/// <remarks>
		/// The validation process determines the validity of the individual credentials (i.e. 
		/// <see cref="ActiveDirectoryCredentials.IsValid"/> = true) and the accessible domains and forest of the underlying Active Directory.
		/// </remarks>
		/// <param name="listCredentials">The list of credentials to be set.</param>
		/// <returns>The list of credentials after the validation process.</returns>
		/// <exception cref="ActiveDirectoryException">If an Active Directory error occured.</exception>
		public List<ActiveDirectoryCredentials> SetCredentials(List<ActiveDirectoryCredentials> listCredentials)
		{
			try
			{
				// Log process start
				Logger.LogDebug("SET CREDENTIALS START");

				// Declare lists for valid and invalid credentials
				var listValidCredentials = new List<ActiveDirectoryCredentials>();
				var listInvalidCredentials = new List<ActiveDirectoryCredentials>();

				// Check, if there are any credentials provided
				if (listCredentials != null && listCredentials.Count > 0)
				{
					// Log credentials
					Logger.LogDebugFormat("{0} credentials provided.", listCredentials.Count);

					foreach (var p in listCredentials)
					{
						var cred = p;
						var bIsValid = false;

						// The cache is keyed by credential ID. A cached entry replaces the
						// supplied object, so later changes to the supplied account, password or
						// domain with the same ID are not re-validated until the cache entry
						// expires (ValidatedCredentialsCachingTime, 15 minutes).
						var validated = _credentialsValidated.ToList().FirstOrDefault(c => c.Credentials.ID == cred.ID);
						if (validated == null)
						{
							validated = new ActiveDirectoryCredentialsValidated(cred);
							// The current cache contents are passed in so that other credentials
							// with the same initial forest, domain or DistName and the same
							// account and password can reuse earlier results. The wrapper is added
							// to the cache after validation and holds the same credentials object,
							// so the cache sees the validated state.
							bIsValid = ValidateCredentials(cred, _credentialsValidated.ToList());
							_credentialsValidated.Add(validated);
						}
						else
						{
							cred = validated.Credentials;
							bIsValid = cred.IsValid;
						}

						// Validate credentials and add to approriate list
						if (bIsValid)
						{
							listValidCredentials.Add(cred);
						}
						else
						{
							listInvalidCredentials.Add(cred);
						}

						// Log credentials
						LogCredentials(cred, bIsValid);
					}
				}
				else
				{
					// Log information
					Logger.LogDebug("No credentials provided.");
				}

				// The run-as account is tried only when no credentials were supplied to this
				// call. If any credentials were supplied, even invalid ones, the service account
				// is never added.
				if (listCredentials == null || listCredentials.Count == 0)
				{
					// Add credentials determined by run-as-account
					try
					{
						var currentForest = GetCurrentForest(false);
						// The domain is looked up only when a forest was found. Both must be known
						// before the run-as fallback can target them.
						var currentDomain = currentForest == null ? null : GetCurrentDomain(false);

						if (currentDomain != null)
						{
							Logger.LogDebugFormat("Current Forest: {0}", currentForest.Name);
							Logger.LogDebugFormat("Current Domain: {0}", currentDomain.Name);

							// The run-as account is added only if no supplied credential already
							// covers the current forest or domain, so a configured account always
							// takes precedence over the service identity.
							if(!listValidCredentials.Any(c=> (c.Forest == currentForest.Name && c.IsValidForForest) || (c.Domain == currentDomain.Name && c.IsValidForDomain)))
							{
								// No credentials for either the current forest nor the current domain. Trying service "run-as-account"...
								Logger.LogDebug("No credentials found, that are valid for either the current forest or the current domain. Trying service run-as-account...");

								// Set Domain and Forest explicitly for credentials
								var credRunAs = new ActiveDirectoryCredentials()
								{
									ID = Guid.NewGuid(),
									Forest = currentForest.Name,
									Domain = currentDomain.Name,
									AccountName = null,
									Password = null,
								};

								if(ValidateCredentials(ref credRunAs))
								{
									Logger.LogDebug("Run-as-account is valid for current forest/domain. Adding it to credentials list...");

									// Add validated credentials to list
									listValidCredentials.Add(credRunAs);

									// Log credentials
									LogCredentials(credRunAs, true);
								}
								else
								{
									Logger.LogDebug("Run-as-account is not valid for current forest/domain.");
								}
							}
						}
						else
						{
							// Log information
							Logger.LogDebug("No forest or domain for run-as account found.");
						}
					}
					catch (Exception ex)
					{
						// Log information
						Logger.LogDebugFormat("There is no domain or forest available for run-as account. Exception: {0}", Logger.FormatExceptionLogString(ex));
					}
				}

				// Set the internal list of valid credentials
				Logger.LogDebugFormat("Setting internal list to {0} valid credentials.", listValidCredentials.Count);
				// A new list is assigned instead of modifying the old one, so context managers
				// created earlier keep the list they were given.
				_credentials = new List<ActiveDirectoryCredentials>(listValidCredentials);

				// Log results
				Logger.LogDebugFormat("Returning {0} valid and {1} invalid credentials.", listValidCredentials.Count, listInvalidCredentials.Count);
				// Valid credentials come first, followed by invalid ones, each group in input
				// order. The run-as entry, if one was added, appears after the supplied valid
				// credentials.
				var list = new List<ActiveDirectoryCredentials>();
				list.AddRange(listValidCredentials);
				list.AddRange(listInvalidCredentials);
				return list;
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already prepared exception
				throw;
			}
			catch (ActiveDirectoryOperationException ex)
			{
				// No Domain or forest?
				if (ex.HResult == -2146233088)
				{
					// Rethrow exception
					throw new ActiveDirectoryException(string.Format("Error while setting Active Directory credentials. Exception: {0}", ex.Message), ErrorReasons.NoDomainOrForrest, ex);
				}
				else
				{
					// Rethrow exception
					throw new ActiveDirectoryException(string.Format("Unexpected error while setting Active Directory credentials. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
				}
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while setting Active Directory credentials. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while setting Active Directory credentials. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while setting Active Directory credentials. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebug("SET CREDENTIALS END");
			}
		}
		/// <summary>
		/// Logs a set of credentials in debug mode.
		/// </summary>
		/// <param name="credentials">The set of credentials to be logged.</param>
		/// <param name="isValid">Whether the credentials are valid.</param>
		private void LogCredentials(ActiveDirectoryCredentials credentials, bool isValid)
		{
			// Credentials with no account name are the service run-as account. Passwords are never
			// logged.
			Logger.LogDebugFormat("{1} - Accountname: {0}",
				string.IsNullOrEmpty(credentials.AccountName) ? "Run-As-Account" : credentials.AccountName,
				isValid ? "VALID CREDENTIALS" : "INVALID CREDENTIALS"
			);

			if (!string.IsNullOrWhiteSpace(credentials.Forest))
			{
				Logger.LogDebugFormat("Forest: {0} (IsValid={1})", credentials.Forest, credentials.IsValidForForest);
			}

			if (!string.IsNullOrWhiteSpace(credentials.Domain))
			{
				Logger.LogDebugFormat("Domain: {0} (IsValid={1})", credentials.Domain, credentials.IsValidForDomain);
			}

			if (!string.IsNullOrWhiteSpace(credentials.DistName))
			{
				Logger.LogDebugFormat("DistName: {0} (IsValid={1})", credentials.DistName, credentials.IsValidForDistName);
			}

			if (credentials.AccessibleDomains != null && credentials.AccessibleDomains.Count > 0)
			{
				Logger.LogDebugFormat("Accessible Domains: {0}", string.Join(" | ", credentials.AccessibleDomains.Select(domain => string.Format("{0} ({1})", domain.Domain, domain.SecurityId))));
			}
		}
		/// <summary>
		/// Re-validates credentials. The supplied credentials object is modified in the validation process:
		/// - <see cref="ActiveDirectoryCredentials.Forest"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForForest"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.Domain"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForDomain"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.DistName"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForDistName"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.AccessibleDomains"/> is changed during this process.
		/// </summary>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <returns>True if the credentials are valid.</returns>
		public bool ValidateCredentials(ref ActiveDirectoryCredentials credentials)
		{
			// The ref modifier does not replace the object. Validation changes the fields of the
			// passed instance, and no cache is used.
			return ValidateCredentials(credentials, null);
		}
		/// <summary>
		/// Re-validates credentials. The supplied credentials object is modified in the validation process:
		/// - <see cref="ActiveDirectoryCredentials.Forest"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForForest"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.Domain"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForDomain"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.DistName"/> is updated if the value of <see cref="ActiveDirectoryCredentials.IsValidForDistName"/> changes.
		/// - <see cref="ActiveDirectoryCredentials.AccessibleDomains"/> is changed during this process.
		/// </summary>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <param name="listCredentialsValidated">A list of <see cref="ActiveDirectoryCredentialsValidated"/> to use as cache.</param>
		/// <returns>True if the credentials are valid.</returns>
		private bool ValidateCredentials(ActiveDirectoryCredentials credentials, List<ActiveDirectoryCredentialsValidated> listCredentialsValidated)
		{
			// Handle empty credentials
			if (credentials == null)
			{
				// A null credential counts as invalid; no exception is thrown.
				return false;
			}

			try
			{
				// Create context manager
				using (var context = new ContextManager())
				{
					// Reset accessible domains
					credentials.AccessibleDomains = new List<ActiveDirectoryEntry>();

					// DistName either
					// - not specified
					// - or equal to Domain - In this case DistName is actually Domain and has to be validated as such
					if (string.IsNullOrWhiteSpace(credentials.DistName) || credentials.DistName == credentials.Domain)
					{
						// Validate credentials for domain only
						ValidateCredentialsForDomain(context, credentials, listCredentialsValidated);
					}

					// If "IsValidForDomain" is still false, check if DistName is valid
					if (!credentials.IsValidForDomain && !string.IsNullOrWhiteSpace(credentials.DistName) && credentials.DistName != credentials.Domain)
					{
						// Validate credentials for distinguished name in domain
						ValidateCredentialsForDistName(context, credentials, listCredentialsValidated);
					}

					// Validate access to forest
					ValidateCredentialsForForest(context, credentials, listCredentialsValidated);

					// Return IsValid
					return credentials.IsValid;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already prepared exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while validating Active Directory credentials. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while validating Active Directory credentials. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while validating Active Directory credentials. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
		}
		/// <summary>
		/// Validates credentials for a given forest and sets the appropriate properties of credentials during the process.
		/// </summary>
		/// <param name="context">The context manager used for the process.</param>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <param name="listCredentialsValidated">A list of <see cref="ActiveDirectoryCredentialsValidated"/> to use as cache.</param>
		/// <returns>True if the credentials are valid for the given forest.</returns>
		private bool ValidateCredentialsForForest(ContextManager context, ActiveDirectoryCredentials credentials, List<ActiveDirectoryCredentialsValidated> listCredentialsValidated)
		{
			// Handle misssing list
			if(credentials.AccessibleDomains == null)
			{
				// Each validation step makes sure the list exists, because the steps can also run
				// on their own.
				credentials.AccessibleDomains = new List<ActiveDirectoryEntry>();
			}

			// Check if validation results are already cached for the provided values
			if (listCredentialsValidated != null)
			{
				// Cached results are matched on the forest name as originally entered, together
				// with the account name and password. This lets a short or differently cased input
				// reuse an earlier resolution.
				var validated = listCredentialsValidated.FirstOrDefault(c => c.ForestInitial == credentials.Forest && c.AccountName == credentials.AccountName && c.Password == credentials.Password);
				if (validated != null)
				{
					// Set values of already verified credentials
					credentials.Forest = validated.Credentials.Forest;
					credentials.IsValidForForest = validated.Credentials.IsValidForForest;
					// The cached domains are appended rather than copied over, because the domain
					// or DistName step may already have added entries for this run.
					credentials.AccessibleDomains.AddRange(validated.Credentials.AccessibleDomains);
					return credentials.IsValidForForest;
				}
			}

			// Try to load forest itself and attached domains
			try
			{
				// Validate Access to Forest
				if(credentials.UseSsl)
				{
					// If credentials use SSL the forest context will fail to validate itself. So, the result of ValidateCredentialsForDomain is used to validate access to the forest itself.
					credentials.IsValidForForest = false;
				}
				else
				{
					// Get forest
					var forest = Forest.GetForest(context.GetForestContext(credentials.Forest, credentials.AccountName, credentials.Password));

					// Load accessible domains for forest
					IEnumerable<ActiveDirectoryEntry> listDomains = forest.Domains.Cast<Domain>().Select(d => d.ToActiveDirectoryEntry());

					// Check if specified domain is part of the forest
					if (!string.IsNullOrWhiteSpace(credentials.Domain) && !listDomains.Any(d => d.Domain.Equals(credentials.Domain, StringComparison.OrdinalIgnoreCase)))
					{
						credentials.IsValidForForest = false;
						return false;
					}

					// Update internal properties
					credentials.Forest = forest.Name;
					credentials.IsValidForForest = true;

					// Assign internal properties and set accessible domains
					foreach (var domainEntry in listDomains)
					{
						// Add only new values
						if (!credentials.AccessibleDomains.Any(x => x.Guid == domainEntry.Guid))
						{
							credentials.AccessibleDomains.Add(domainEntry);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Log information
				Logger.LogError(this, nameof(ValidateCredentialsForForest), "", "Error loading Forest " + credentials.Forest + " with credentials for " + credentials.AccountName + ": " + Logger.FormatExceptionLogString(ex));

				// Mark credentials as invalid
				credentials.IsValidForForest = false;
			}

			// Return whether the credentials are valid for the forest
			return credentials.IsValidForForest;
		}
		/// <summary>
		/// Validates credentials for a given domain and sets the appropriate properties of credentials during the process.
		/// </summary>
		/// <param name="context">The context manager used for the process.</param>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <param name="listCredentialsValidated">A list of <see cref="ActiveDirectoryCredentialsValidated"/> to use as cache.</param>
		/// <returns>True if the credentials are valid for the given domain.</returns>
		private bool ValidateCredentialsForDomain(ContextManager context, ActiveDirectoryCredentials credentials, List<ActiveDirectoryCredentialsValidated> listCredentialsValidated)
		{
			// Handle misssing list
			if (credentials.AccessibleDomains == null)
			{
				credentials.AccessibleDomains = new List<ActiveDirectoryEntry>();
			}

			// Check if validation results are already cached for the provided values
			if(listCredentialsValidated != null)
			{
				// The lookup uses the initial domain as entered, so a cached hit restores both the
				// resolved domain and its forest.
				var validated = listCredentialsValidated.FirstOrDefault(c => c.DomainInitial == credentials.Domain && c.AccountName == credentials.AccountName && c.Password == credentials.Password);
				if(validated != null)
				{
					// Set values of already verified credentials
					credentials.Domain = validated.Credentials.Domain;
					credentials.Forest = validated.Credentials.Forest;
					credentials.IsValidForDomain = validated.Credentials.IsValidForDomain;
					credentials.AccessibleDomains.AddRange(validated.Credentials.AccessibleDomains);
					return credentials.IsValidForDomain;
				}
			}

			// Validate access to Domain
			try
			{
				// Check if SSL should be used for query
				if(credentials.UseSsl)
				{
					// The SSL path uses an LDAP bind and search instead of the Domain API. It does
					// not set Forest.
					return ValidateCredentialsForDomainViaDirectorySearcher(credentials);
				}	
				else
				{
					// Get domain
					var domain = Domain.GetDomain(context.GetDomainContext(credentials.Domain, credentials.AccountName, credentials.Password));

					// Update internal properties
					credentials.Domain = domain.Name;
					// Forest is filled from the domain, so later forest validation and credential
					// lookups use the real forest name even if none was configured.
					credentials.Forest = domain.Forest.Name;
					credentials.IsValidForDomain = true;

					// Assign internal properties
					var domainEntry = domain.ToActiveDirectoryEntry();
					if (!credentials.AccessibleDomains.Any(x => x.Guid == domainEntry.Guid))
					{
						credentials.AccessibleDomains.Add(domainEntry);
					}
				}
			}
			catch
			{
				// Mark credentials as invalid
				credentials.IsValidForDomain = false;
			}

			// Return whether the credentials are valid for the domain
			return credentials.IsValidForDomain;
		}
		/// <summary>
		/// Validates credentials for a given domain and sets the appropriate properties of credentials during the process using DirectorySearcher.
		/// </summary>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <returns>True if the credentials are valid for the given domain.</returns>
		private bool ValidateCredentialsForDomainViaDirectorySearcher(ActiveDirectoryCredentials credentials)
		{
			try
			{
				// With no domain configured, the domain the host belongs to is used, looked up
				// with these credentials.
				var domainName = string.IsNullOrEmpty(credentials.Domain) ? GetCurrentDomainName(credentials, false) : credentials.Domain;
				if (string.IsNullOrEmpty(domainName))
				{
					return false;
				}

				// Get domain entry to verify credentials
				var domainEntry = GetDirectoryEntry(credentials, domainName);

				// Validate
				using (var searcher = new DirectorySearcher(domainEntry))
				{
					// Filter objects that are actually containers (organizationalUnit != builtinDomain, since it is a real container).
					// This is important, because not every DirectoryEntry is a container (i.e. has subcontainers)
					searcher.Filter = DirectorySearcherContainerFilter;

					// Get only entry (this).
					searcher.SearchScope = SearchScope.Base;

					// A null result means the root object does not match the container filter or
					// cannot be seen with these credentials. In that case the credential is left
					// unchanged, not marked invalid.
					if (searcher.FindOne() == null)
					{
						return false;
					}
				}


				// Update internal properties
				credentials.IsValidForDomain = true;
				// An empty domain input is replaced by the resolved name, so later lookups by
				// Domain find this credential.
				credentials.Domain = domainName;

				// Assign accessible domain
				var domain = domainEntry.ToActiveDirectoryEntry(credentials.Forest, domainName);
				if (!credentials.AccessibleDomains.Any(x => x.Guid == domain.Guid))
				{
					credentials.AccessibleDomains.Add(domain);
				}
			}
			catch (Exception ex)
			{
				// Log information
				Logger.LogError(this, nameof(ValidateCredentialsForDomain), "", "Error loading Domain " + credentials.Domain + " with credentials for " + credentials.AccountName + ": " + Logger.FormatExceptionLogString(ex));

				// Mark credentials as invalid
				credentials.IsValidForDomain = false;
			}

			// Return whether the credentials are valid for the domain
			return credentials.IsValidForDomain;
		}
		/// <summary>
		/// Validates credentials for a given distinguished name in a domain and sets the appropriate properties of credentials during the process.
		/// </summary>
		/// <param name="context">The context manager used for the process.</param>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <param name="listCredentialsValidated">A list of <see cref="ActiveDirectoryCredentialsValidated"/> to use as cache.</param>
		/// <returns>True if the credentials are valid for the given distinguished name in the domain.</returns>
		private bool ValidateCredentialsForDistName(ContextManager context, ActiveDirectoryCredentials credentials, List<ActiveDirectoryCredentialsValidated> listCredentialsValidated)
		{
			// Handle misssing list
			if (credentials.AccessibleDomains == null)
			{
				credentials.AccessibleDomains = new List<ActiveDirectoryEntry>();
			}

			// Check if validation results are already cached for the provided values
			if (listCredentialsValidated != null)
			{
				// The cache is matched on the DistName as originally entered. A hit copies the
				// domain, forest and validity from the cached result.
				var validated = listCredentialsValidated.FirstOrDefault(c => c.DistNameInitial == credentials.DistName && c.AccountName == credentials.AccountName && c.Password == credentials.Password);
				if (validated != null)
				{
					// Set values of already verified credentials
					credentials.Domain = validated.Credentials.Domain;
					credentials.Forest = validated.Credentials.Forest;
					credentials.IsValidForDistName = validated.Credentials.IsValidForDistName;
					credentials.AccessibleDomains.AddRange(validated.Credentials.AccessibleDomains);
					return credentials.IsValidForDistName;
				}
			}

			// Validate access to DistName
			try
			{
				// Check if SSL should be used for query
				if (credentials.UseSsl)
				{
					return ValidateCredentialsForDistNameViaDirectorySearcher(credentials);
				}
				else
				{
					// Use PrincipalContext to determine Domain
					var principalContext = context.GetPrincipalContext(credentials.DistName, credentials, false);
					var domain = Domain.GetDomain(context.GetDomainContext(principalContext.Name, credentials.AccountName, credentials.Password));
					domain.ToActiveDirectoryEntry().SetDistinguishedName(credentials.DistName, false);

					// Get distName to verify credentials
					var distNameEntry = GetDirectoryEntry(credentials, credentials.Domain, credentials.DistName);

					// Get Forest
					var forest = Forest.GetForest(context.GetForestContext(credentials.Forest, credentials.AccountName, credentials.Password));

					// Get DirectorySearcher for the global catalog of the forest
					var forestSearcher = forest == null ? null : forest.FindGlobalCatalog().GetDirectorySearcher();

					if (forestSearcher == null)
					{
						return false;
					}

					// Limit the search to the distinguished name entry
					forestSearcher.SearchRoot = distNameEntry;
					forestSearcher.Filter = DirectorySearcherContainerFilter;

					// Get only entry (this).
					forestSearcher.SearchScope = SearchScope.Base;

					if (forestSearcher.FindOne() == null)
					{
						return false;
					}

					// Update internal properties
					credentials.Domain = domain.Name;
					credentials.Forest = domain.Forest.Name;
					credentials.IsValidForDistName = true;

					// Assign accessible domain
					var domainEntry = domain.ToActiveDirectoryEntry();
					if (!credentials.AccessibleDomains.Any(x => x.Guid == domainEntry.Guid))
					{
						credentials.AccessibleDomains.Add(domainEntry);
					}
				}
			}
			catch (Exception ex)
			{
				// Log information
				Logger.LogError(this, nameof(ValidateCredentialsForDistName), "", "Error loading Distname " + credentials.DistName + " with credentials for " + credentials.AccountName + ": " + Logger.FormatExceptionLogString(ex));

				// Mark credentials as invalid
				credentials.IsValidForDistName = false;
			}

			// Return whether the credentials are valid for the given distinguished name in the domain.
			return credentials.IsValidForDistName;
		}
		/// <summary>
		/// Validates credentials for a given distinguished name and sets the appropriate properties of credentials during the process using DirectorySearcher.
		/// </summary>
		/// <param name="credentials">The credentials to be validated.</param>
		/// <returns>True if the credentials are valid for the given distinguished name in the domain.</returns>
		private bool ValidateCredentialsForDistNameViaDirectorySearcher(ActiveDirectoryCredentials credentials)
		{
			try
			{
				// An empty DistName falls back to the DN of the host's current domain, so the
				// domain root is validated as the container.
				var distinguishedName = string.IsNullOrEmpty(credentials.DistName) ? GetCurrentDomainName(credentials, true) : credentials.DistName;
				if (string.IsNullOrEmpty(distinguishedName))
				{
					return false;
				}

				// Get distName to verify credentials
				var distNameEntry = GetDirectoryEntry(credentials, credentials.Domain, distinguishedName);

				// Validate
				using (var searcher = new DirectorySearcher(distNameEntry))
				{
					// Filter objects that are actually containers (organizationalUnit != builtinDomain, since it is a real container).
					// This is important, because not every DirectoryEntry is a container (i.e. has subcontainers)
					searcher.Filter = DirectorySearcherContainerFilter;

					// Get only entry (this).
					searcher.SearchScope = SearchScope.Base;

					if (searcher.FindOne() == null)
					{
						return false;
					}
				}

				// The domain is taken from the DC parts of the DN; for example
				// "OU=Staff,DC=corp,DC=local" gives "corp.local".
				var domain = new DistinguishedName(distinguishedName).Domain;

				// Assign accessible forest domain
				var domainEntry = distNameEntry.ToActiveDirectoryEntry(credentials.Forest, domain);
				if (!credentials.AccessibleDomains.Any(x => x.Guid == domainEntry.Guid))
				{
					credentials.AccessibleDomains.Add(domainEntry);
				}

				// Update internal properties
				credentials.IsValidForDistName = true;
				credentials.DistName = distinguishedName;
				// A domain that was already set is kept, even when it differs from the domain in
				// the DN.
				if(string.IsNullOrWhiteSpace(credentials.Domain))
				{
					credentials.Domain = domain;
				}
			}
			catch
			{
				// Mark credentials as invalid
				credentials.IsValidForDistName = false;
			}

			// Return whether the credentials are valid for the given distinguished name in the domain.
			return credentials.IsValidForDistName;
		}
		/// <summary>
		/// Gets the first set of internal credentials, that are valid for the specified domain.
		/// </summary>
		/// <param name="strDomain">The name of the domain the credentials are generally valid on.</param>
		/// <returns>The first set of internal credentials, that are valid for the specified domain or NULL, if no set of credentials could be found.</returns>
		private ActiveDirectoryCredentials GetDomainCredentials(string strDomain)
		{
			// Handle NULL credentials
			if (_credentials == null)
			{
				return null;
			}

			// A credential valid only for a DistName still counts as a domain credential. The
			// domain name must match exactly, case included.
			return _credentials.FirstOrDefault(c => (c.IsValidForDomain || c.IsValidForDistName) && c.Domain == strDomain);
		}
		/// <summary>
		/// Gets the first set of internal credentials, that are valid for the specified forest.
		/// </summary>
		/// <param name="strForest">The name of the forest the credentials are generally valid on.</param>
		/// <returns>The first set of internal credentials, that are valid for the specified forest or NULL, if no set of credentials could be found.</returns>
		private ActiveDirectoryCredentials GetForestCredentials(string strForest)
		{
			// Handle NULL credentials
			if (_credentials == null)
			{
				return null;
			}

			// The forest name must match exactly, case included. The first match in list order
			// wins.
			return _credentials.FirstOrDefault(c => c.IsValidForForest && c.Forest == strForest);
		}
		/// <summary>
		/// Checks, if an Active Directory object exists.
		/// </summary>
		/// <param name="group">The information about the Active Directory object.</param>
		/// <returns>True, if the object exists.</returns>
		/// <exception cref="ActiveDirectoryException">If an Active Directory error occured.</exception>
		public bool Exists(Evtaria.Models.Teams.TeamADInfo group)
		{
			// A missing group or missing directory part means "does not exist"; no directory query
			// is made.
			if (group == null || group.ActiveDirectory == null)
			{
				return false;
			}

			try
			{
				// Return whether or not the object exists
				return Exists(group.ActiveDirectory.Guid, group.ActiveDirectory.DistinguishedName);
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already prepared exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while checking if an Active Directory object exists. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while checking if an Active Directory object exists. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while checking if an Active Directory object exists. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
		}
		/// <summary>
		/// Checks, if an Active Directory object exists.
		/// </summary>
		/// <param name="strGuid">The GUID of the Active Directory object.</param>
		/// <param name="strDistName">The Distinguished Name of the Active Directory object.</param>
		/// <returns>True, if the object exists.</returns>
		/// <exception cref="ActiveDirectoryException">If an Active Directory error occured.</exception>
		public bool Exists(string strGuid, string strDistName)
		{
			try
			{
				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					return GetGroupPrincipal(context, strGuid, strDistName) != null;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already prepared exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while checking if an Active Directory object exists. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while checking if an Active Directory object exists. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while checking if an Active Directory object exists. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
		}
		/// <summary>
		/// Gets an Active Directory group.
		/// </summary>
		/// <param name="strGuid">The GUID of the group.</param>
		/// <param name="strDistName">The DN of the group.</param>
		/// <param name="bGetMemberCount">Whether or not to query the member count.</param>
		/// <param name="bLoadExtendedProperties">Whether or not to load extended properties via <see cref="TeamInfoWrapper"/>.</param>
		/// <returns>The group, including properties according to mapping, if <paramref name="bLoadExtendedProperties"/> is true.</returns>
		public Evtaria.Models.Teams.TeamADInfo GetTeamADInfo(string strGuid, string strDistName, bool bGetMemberCount, bool bLoadExtendedProperties = false)
		{
			try
			{
				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					// Get informatoin about group
					var group = GetGroupPrincipal(context, strGuid, strDistName);

					// Convert to internal information
					var result = ToTeamInfo(group, bGetMemberCount);

					// Return, if extended properties should not be loaded
					if (!bLoadExtendedProperties)
					{
						return result;
					}

					// Create information wrapper to load extended properties according to mapping
					var teamInfoWrapper = TeamInfoWrapper.ToTeamInfoWrapper(GetGroupPrincipal(context, strGuid, strDistName));

					// Check, if object could be converted
					if (teamInfoWrapper == null)
					{
						return result;
					}

					try
					{
						// Query group principal to load extended ADSI properties and load extended properties according to mapping

						// Log information
						Logger.LogDebug("Querying group principal...");
						GroupPrincipalExtended gpe = GetGroupPrincipal(context, strGuid, strDistName);
						if (gpe != null)
						{
							teamInfoWrapper.LoadExtendedProperties(gpe, AddressMapping);
						}
						else
						{
							// Set error
							teamInfoWrapper.Error = ErrorReasons.NotFound;
							// The wrapper is still returned with the error set, so callers get the
							// basic group data together with the reason the extended properties
							// are missing.
							teamInfoWrapper.ErrorDescription = string.Format("The query for the group (GUID: '{0}' | DN: '{1}') returned with an empty result.", group.Guid, group.DistinguishedName);
						}
					}
					catch (Exception ex)
					{
						// Log information
						Logger.LogWarnFormat("Unexpected error while querying group principal. Marking group '{0}' with error. Exception: {1}", group.Name, Logger.FormatExceptionLogString(ex));

						// Set error
						teamInfoWrapper.Error = ErrorReasons.Unknown;
						teamInfoWrapper.ErrorDescription = string.Format("An unknown error occured. | Type: {0} | Message: {1}", ex.GetType(), ex.Message);
					}

					// Return result
					return teamInfoWrapper.Team;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already prepared exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting an Active Directory group. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting an Active Directory group. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting an Active Directory group. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
		}
		/// <inheritdoc cref="GetGroupMembers(string, string, bool)" />
		public List<Models.UserInfoWrapper> GetGroupMembers(Evtaria.Models.Teams.TeamADInfo group, bool bLoadExtendedProperties)
		{
			// Check if group is NULL
			if(group == null)
			{
				// A null group is reported as an ActiveDirectoryException like the other errors of
				// this class; a group with a null ActiveDirectory part is not checked here.
				throw new ActiveDirectoryException("Unable to query group members. The specified group is NULL.");
			}

			// Pass as strGuid and strDistName
			return GetGroupMembers(group.ActiveDirectory.Guid, group.ActiveDirectory.DistinguishedName, bLoadExtendedProperties);
		}
		/// <summary>
		/// Gets the user members of an Active Directory group.
		/// </summary>
		/// <param name="strGuid">The GUID of the group.</param>
		/// <param name="strDistName">The DN of the group.</param>
		/// <param name="bLoadExtendedProperties">Whether or not to load extended properties of the members according to mapping.</param>
		/// <returns>The list of user members.</returns>
		/// <exception cref="ActiveDirectoryException">If an Active Directory error occured.</exception>
		public List<UserInfoWrapper> GetGroupMembers(string strGuid, string strDistName, bool bLoadExtendedProperties)
		{
			try
			{
				// Log process start
				Logger.LogDebugFormat("GET GROUP MEMBERS START - Guid: {0} | DN: {1} | Load extended properties: {2}", strGuid, strDistName, bLoadExtendedProperties);

				// Declare result list
				var listResult = new List<UserInfoWrapper>();

				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					// Build group principal from supplied DN
					var group = GetGroupPrincipal(context, strGuid, strDistName);
					// A missing group becomes a NotFound ActiveDirectoryException through the
					// catch below.
					if (group == null)
					{
						throw new ActiveDirectoryObjectNotFoundException(string.Format("The query for the group (DN: '{0}') returned with an empty result.", strDistName));
					}

					// Log object
					if(Logger.IsDebugLogging)
					{
						Logger.LogDebug(group.ToLogString());
						Logger.LogDebug(group.Context.ToLogString());

						// Log information
						Logger.LogDebug("Getting members...");
					}

					IEnumerable<Principal> listMembers = null;

					bool bMethodFailed = false;
					bool bErrorFallback = false;

					listMembers = GetGroupMembersInternal(context, group, out bMethodFailed);

					// The fallback runs only when the bulk query reported failure. If the fallback
					// also reports an error, the whole call fails, so a partially resolved member
					// list is never returned as if it were complete.
					if (bMethodFailed)
					{
						// Log information
						Logger.LogError("Trying fallback method...");

						listMembers = GetGroupMembersInternalFallback(context, group, out bErrorFallback);

						if (bErrorFallback)
						{
							// This exception is already in its final form, so the first catch
							// rethrows it unchanged.
							throw new ActiveDirectoryException("Error while querying Active Directory group members. See log for more information.", ErrorReasons.Unknown);
						}
					}

					// Log information
					Logger.LogDebug("Processing members...");

					// Process members
					foreach (Principal p in listMembers)
					{
						// Null members are skipped silently, so one unresolvable entry does not
						// abort the synchronisation of the others.
						if(p == null)
						{
							// Skip empty members without aborting the whole process
						}
						else
						{
							// Check if member is a user
							if (!(p is UserPrincipal))
							{
								// Log information
								Logger.LogDebugFormat("Skipping group member '{0}' because it is not a user pricipal.", p.Name);
							}
							else
							{
								var member = p as UserPrincipal;
								if (member != null)
								{
									// Log object
									Logger.LogDebug(member.ToLogString());

									// Convert principal immediately
									var pw = UserInfoWrapper.ToUserInfoWrapper(member);

									// Check, if object could be converted
									if (pw != null)
									{
										// Check if extended properties should be loaded
										if (bLoadExtendedProperties)
										{
											// A failure loading one user's extended properties is
											// recorded on that user's wrapper, and the user is
											// still added to the result. Callers must check Error
											// and ErrorDescription on each wrapper rather than
											// rely on an exception.
											try
											{
												// Query user principal to load the extended properties

												// Log information
												Logger.LogDebug("Querying user principal...");
												UserPrincipalExtended upe = GetUserPrincipal(context, member.DistinguishedName, member.Guid);
												if (upe != null)
												{
													pw.LoadExtendedProperties(upe, AddressMapping);
												}
												else
												{
													// Set error
													pw.Error = ErrorReasons.NotFound;
													pw.ErrorDescription = string.Format("The query for the user (GUID: '{0}' | DN: '{1}') returned with an empty result.", member.Guid, member.DistinguishedName);
												}
											}
											catch (Exception ex)
											{
												// Log information
												Logger.LogWarnFormat("Unexpected error while querying user principal. Marking user '{0}' with error. Exception: {1}", member.Name, Logger.FormatExceptionLogString(ex));

												// Set error
												pw.Error = ErrorReasons.Unknown;
												pw.ErrorDescription = string.Format("An unknown error occured. | Type: {0} | Message: {1}", ex.GetType(), ex.Message);
											}
										}

										// Add wrapper to result
										listResult.Add(pw);
									}
								}
							}
						}
					}

					// Return result
					return listResult;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting Active Directory group members. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting Active Directory group members. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting Active Directory group members. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebug("GET GROUP MEMBERS END");
			}
		}
		/// <summary>
		/// Gets all principal members of the given AD group.
		/// </summary>
		/// <param name="contextManager">The context manager to use for member resolvation.</param>
		/// <param name="groupPrincipal">The group to get the members from.</param>
		/// <param name="bError">Whether or not the operation failed.</param>
		/// <returns>A list of <see cref="Principal"/> containing all member objects only if the operation succeeded. Otherwise the method returns NULL and <paramref name="bError"/> is set to True.</returns>
		private IEnumerable<Principal> GetGroupMembersInternal(ContextManager contextManager, GroupPrincipal groupPrincipal, out bool bError)
		{
			bError = false;
			if(groupPrincipal == null)
			{
				return null;
			}
			// GetMembers can fail with an enumeration-context error when the group's identity is
			// stored under a foreign security principal DN. Every exception is caught here, so the
			// caller's fallback runs instead of the whole call aborting. On failure this returns
			// null and sets bError; an empty group returns an empty list with bError false.
			try
			{
				// Internally DirectoryServices can use a strategy to get all members at once using GetMembers (this strategy uses DirectoryServices Cross-domain referrals)
				// or return an IEnumerator<T> which loads members step by step (this single strategy uses GetGroupMemberInfo, which is faster)
				// The problem is, that the GetMembers() method will fail (EnumerationContext exception) if the group identity is stored with a "CN=foreignSecurityPrincipals"
				// DN (i.e. the group belongs to another domain which has the current domain as a trusted domain).
				// To solve this issue, errors of GetMembers are caught as "Exception" type. Besides that, no real information about the ErrorReason can be
				// reliably determined.
				using (var members = groupPrincipal.GetMembers())
				{
					// The members are materialised before the using block disposes the collection.
					// Iterating lazily after disposal would enumerate a disposed result.
					return members.ToList();
				}
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Log error
				Logger.LogErrorFormat("Error while getting Active Directory group members. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Log error
				Logger.LogErrorFormat("Error while getting Active Directory group members. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode);
			}
			catch (Exception ex)
			{
				// Log error
				Logger.LogErrorFormat("Unexpected error while getting Active Directory group members. Exception: {0}", Logger.FormatExceptionLogString(ex));
			}

			bError = true;
			return null;
		}
		/// <summary>
		/// Gets all principal members of the given AD group but with a fallback method to get all member information step by step.
		/// </summary>
		/// <param name="contextManager">The context manager to use for member resolvation.</param>
		/// <param name="groupPrincipal">The group to get the members from.</param>
		/// <param name="bError">Whether or not the operation failed.</param>
		/// <returns>A list of <see cref="Principal"/> containing all member objects only if the operation succeeded. Otherwise the method returns NULL and <paramref name="bError"/> is set to True.</returns>
		/// <remarks>
		/// This fallback manually retrieves all member objects from the group via LDAP query by evaluating DNs.
		/// Secondarily, Group Type (and other group member information) is resolved manually by querying the individual members instead of the whole group.
		/// </remarks>
		private IEnumerable<Principal> GetGroupMembersInternalFallback(ContextManager contextManager, GroupPrincipal groupPrincipal, out bool bError)
		{
			bError = false;
			if(groupPrincipal == null)
			{
				return null;
			}
			try
			{
				// Log information
				Logger.LogDebug("GET GROUP MEMBERS INTERNAL FALLBACK START");

				// Declare result list
				var listMembers = new List<Principal>();

				// Extract group members manually
				var groupDE = groupPrincipal.GetUnderlyingObject() as DirectoryEntry;
				if (groupDE == null)
				{
					// Cancel process
					return null;
				}

				// Log information
				Logger.LogDebugFormat("Getting members of '{0}'...", groupDE.Name);

				// Get member info
				var members = groupDE.Properties["member"];
				foreach (var m in members)
				{
					if (m == null)
					{
						continue;
					}

					var distName = m as string;
					if (!string.IsNullOrWhiteSpace(distName))
					{
						try
						{
							// Retrieve user data
							Principal p = GetPrincipal(contextManager, null, distName);
							if (p == null)
							{
								Logger.LogWarnFormat("Principal not found while querying group members. Distinguished Name: {0}", distName);
								continue;
							}

							// Log object
							Logger.LogDebug(p.ToLogString());

							// Add member to result
							listMembers.Add(p);
						}
						catch (ActiveDirectoryException ex)
						{
							// Indicate that at least one member could not be queried
							if (ex.ErrorReason != ErrorReasons.NoAccessToForeignSecurityPrincipal)
							{
								bError = true;
							}

							// Log information
							Logger.LogErrorFormat("Active Directory error while querying member information for '{0}'. Reason: {1} | Exception: {2}", distName, ex.ErrorReason, Logger.FormatExceptionLogString(ex));
							Logger.LogError("Continuing with next member...");
							continue;
						}
						catch (Exception ex)
						{
							// Log information
							Logger.LogErrorFormat("Unexpected error while querying member information for '{0}'. Exception: {1}", distName, Logger.FormatExceptionLogString(ex));

							// Indicate error
							Logger.LogError("Continuing with next member...");
							bError = true;
							continue;
						}
					}
				}

				// Handle, when no members could be queried (also consider, no type)
				if (!bError)
				{
					if (listMembers == null || (listMembers.Count == 0))
					{
						if (members != null && members.Count > 0)
						{
							Logger.LogErrorFormat("Setting group member result of '{0}' to 'Error', because none of the {1} members could be queried.", groupDE.Name, members.Count);
							bError = true;
						}
					}
				}

				// Return result
				return listMembers;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Log error
				Logger.LogErrorFormat("Error while getting Active Directory group members. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Log error
				Logger.LogErrorFormat("Error while getting Active Directory group members. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode);
			}
			catch (Exception ex)
			{
				// Log error
				Logger.LogErrorFormat("Unexpected error while getting Active Directory group members. Exception: {0}", Logger.FormatExceptionLogString(ex));
			}
			finally
			{
				// Log information
				Logger.LogDebug("GET GROUP MEMBERS INTERNAL FALLBACK END");
			}

			bError = true;
			return null;
		}
		/// <inheritdoc cref="GetGroups(ActiveDirectoryEntry, string, bool)" />
		public List<Evtaria.Models.Teams.TeamADInfo> GetGroups(ActiveDirectoryEntry searchRoot, string strSearch)
		{
			return GetGroups(searchRoot, strSearch, false);
		}

		/// <summary>
		/// Gets the list of groups from Active Directory. The optional parameter <paramref name="strSearch"/> can be used as a filter.
		/// </summary>
		/// <param name="searchRoot">The container to start the group search from.</param>
		/// <param name="strSearch">A filter string to be applied on the name of groups.</param>
		/// <param name="bGetMemberCounts">Whether or not to query member counts.</param>
		/// <returns>The list of groups from Active Directory, that match the optional parameter <paramref name="strSearch"/>.</returns>
		/// <exception cref="ActiveDirectoryException">If an Active Directory error occured.</exception>
		public List<Evtaria.Models.Teams.TeamADInfo> GetGroups(ActiveDirectoryEntry searchRoot, string strSearch, bool bGetMemberCounts)
		{
			try
			{
				// Log process start
				Logger.LogDebugFormat("GET GROUPS START - Root: {0} | Search String: {1}", searchRoot != null ? searchRoot.DistinguishedName : "None", !string.IsNullOrEmpty(strSearch) ? strSearch : "None");

				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					// Get distinguished name of search root, if supplied
					string strDomainName = searchRoot == null ? null : searchRoot.DistinguishedName;

					// Use distinguished name of search root, if present (use explicitly supplied credentials), if not (system credentials are used)
					Logger.LogDebug("Initializing context, filter and searcher...");
					// With no search root the principal context is chosen by the context manager
					// without a DN. The comment above says the system credentials are then used.
					using (var _context = context.GetPrincipalContext(strDomainName))
					{
						using (var filter = new GroupPrincipal(_context))
						{
							// Use name filter, if search string is supplied
							if (!string.IsNullOrWhiteSpace(strSearch))
							{
								// Surrounding asterisks are stripped and the text is wrapped
								// again, so "sales", "*sales" and "*sales*" all become the
								// contains filter "*sales*".
								filter.Name = string.Format("*{0}*", strSearch.Trim('*'));
							}

							// Initialize searcher
							using (var searcher = new PrincipalSearcher(filter))
							{
								if (searcher.Context != null)
								{
									Logger.LogDebugFormat("Searcher - {0}", searcher.Context.ToLogString());
								}

								System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
								watch.Start();

								// Get results
								using (var results = searcher.FindAll())
								{
									watch.Stop();
									Logger.LogDebugFormat("Get groups: {0}ms", watch.ElapsedMilliseconds);
									watch.Restart();

									// Convert principals to group principals and return list
									var list = results.Select(p => p as GroupPrincipal).Select(x => ToTeamInfo(x, bGetMemberCounts)).ToList();

									watch.Stop();

									Logger.LogDebugFormat("Get group member counts: {0}ms", watch.ElapsedMilliseconds);
									Logger.LogDebugFormat("Returning {0} groups...", list != null ? list.Count : 0);
									return list;
								}
							}
						}
					}
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting Active Directory groups. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting Active Directory groups. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting Active Directory groups. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebug("GET GROUPS END");
			}
		}
		/// <summary>
		/// Gets a list of all child containers of the given container.
		/// </summary>
		/// <param name="searchRoot">The container to start the search from.</param>
		/// <returns>The list of child containers.</returns>
		public List<ActiveDirectoryEntry> GetChildContainers(ActiveDirectoryEntry searchRoot)
		{
			// Return container of level 1
			return GetContainers(searchRoot, SearchScope.OneLevel);
		}
		/// <summary>
		/// Gets the current domain the application is running in. If the request is beeing resolved in a trusted domain, it is NOT the current domain in this case.
		/// </summary>
		public Domain GetCurrentDomain(bool throwOnError)
		{
			try
			{
				// This resolves the domain of the process account, not the domain of any
				// configured credential.
				return Domain.GetCurrentDomain();
			}
			catch
			{
				if (throwOnError)
				{
					throw;
				}

				return null;
			}
		}
		/// <summary>
		/// Gets a specific domain as active directory entry using explicit credentials.
		/// </summary>
		/// <param name="cred">The credentials to use for querying.</param>
		/// <returns>The domain as active directory entry.</returns>
		public ActiveDirectoryEntry GetDomainAsActiveDirectoryEntry(ActiveDirectoryCredentials cred)
		{
			// With SSL the domain API is not used. The entry is read by LDAP bind, and the domain
			// or DistName validity decides which object is returned.
			if(cred.UseSsl)
			{
				if(cred.IsValidForDomain)
				{
					using (var searcher = new DirectorySearcher(GetDirectoryEntry(cred, cred.Domain)))
					{
						// Filter objects that are actually containers (organizationalUnit != builtinDomain, since it is a real container).
						// This is important, because not every DirectoryEntry is a container (i.e. has subcontainers)
						searcher.Filter = DirectorySearcherContainerFilter;

						// Get only entry (this).
						searcher.SearchScope = SearchScope.Base;

						var result = searcher.FindOne();
						if(result == null)
						{
							return null;
						}

						// Convert to active directory entry
						var entry = result.GetDirectoryEntry().ToActiveDirectoryEntry(cred.Forest, cred.Domain, cred.Domain);

						// Overwrite distName with initial cred DistName, if specified
						entry.SetDistinguishedName(cred.DistName, true);

						return entry;
					}
				}
				else if(cred.IsValidForDistName)
				{
					// For a DistName-only credential the entry is built without a search;
					// validation already confirmed that the object exists.
					var entry = GetDirectoryEntry(cred, cred.Domain, cred.DistName).ToActiveDirectoryEntry(cred.Forest, cred.Domain, cred.Domain);
					entry.SetDistinguishedName(cred.DistName, true);
					return entry;
				}
				else
				{
					return null;
				}
			}
			else
			{
				// Without SSL the domain is resolved through the shared credential list, not this
				// credential, and the DistName is applied afterwards.
				var entry = GetDomainAsActiveDirectoryEntry(cred.Domain);
				entry.SetDistinguishedName(cred.DistName, false);
				return entry;
			}
		}
		/// <summary>
		/// Gets a specific domain as active directory entry.
		/// </summary>
		/// <param name="strDomain">The name of the domain to get.</param>
		/// <returns>The domain as active directory entry.</returns>
		public ActiveDirectoryEntry GetDomainAsActiveDirectoryEntry(string strDomain)
		{
			try
			{
				// Log process start
				Logger.LogDebug("GET DOMAIN START");
				Logger.LogDebugFormat("Domain: {0}", strDomain);

				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					// Create directory context
					var ctx = context.GetDomainContext(strDomain);
					if (ctx == null)
					{
						// Log information
						Logger.LogErrorFormat("Can't get domain '{0}'. Could not create valid context.", strDomain);
						return null;
					}

					// Log information
					Logger.LogDebugFormat("Account Name: {0}", ctx.UserName);

					// Get domain
					var domain = Domain.GetDomain(ctx);

					// Check if domain could be loaded
					if(domain == null)
					{
						// Log information
						Logger.LogErrorFormat("Can't get domain '{0}'. Domain not found.", strDomain);
						return null;
					}

					// Build entry
					var entry = domain.ToActiveDirectoryEntry();

					// Log information
					Logger.LogDebugFormat("Name: {0} | Guid: {1} | DN: {2}", entry.Name, entry.Guid, entry.DistinguishedName);

					// Return result
					return entry;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting domain '{2}'. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type, strDomain), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting domain '{2}'. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode, strDomain), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting domain '{1}'. Exception: {0}", ex.Message, strDomain), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebug("GET DOMAIN END");
			}
		}
		/// <summary>
		/// Gets all domains from a specific forest as active directory entries as list.
		/// </summary>
		/// <param name="strForest">The name of the forest to get.</param>
		/// <returns>The list of domains from the specific forest.</returns>
		public List<ActiveDirectoryEntry> GetDomainsAsActiveDirectoryEntries(string strForest)
		{
			try
			{
				// Log process start
				Logger.LogDebug("GET DOMAINS START");
				Logger.LogDebugFormat("Forest: {0}", strForest);

				// Declare result list
				List<ActiveDirectoryEntry> listDomains = new List<ActiveDirectoryEntry>();

				// Create context manager
				using (ContextManager context = new ContextManager(_credentials))
				{
					// Create directory context
					var ctx = context.GetForestContext(strForest);
					if (ctx == null)
					{
						// Log information
						Logger.LogErrorFormat("Can't get domains for forest '{0}'. Could not create valid context.", strForest);
						// An empty list, not null, is returned when no context can be built, so
						// callers can iterate the result without a null check.
						return listDomains;
					}

					// Log information
					var accountName = string.IsNullOrWhiteSpace(ctx.UserName) ? "Run-As Account" : ctx.UserName;
					Logger.LogDebugFormat("Credentials: {0}", accountName);

					// Get forest
					var forest = Forest.GetForest(context.GetForestContext(strForest));

					// Check if forest could be loaded
					if (forest == null)
					{
						// Log information
						Logger.LogErrorFormat("Can't get domains for forest '{0}'. Forest not found.", strForest);
						return listDomains;
					}

					// Log information
					Logger.LogDebugFormat("Getting domains...");

					// Add domains
					foreach (var d in forest.Domains)
					{
						try
						{
							// Check item
							if (d == null || !(d is Domain))
							{
								continue;
							}

							// Build entry
							var entry = (d as Domain).ToActiveDirectoryEntry();

							// Add entry to list
							listDomains.Add(entry);

							// Log information
							Logger.LogDebugFormat("Name: {0} | Guid: {1} | DN: {2}", entry.Name, entry.Guid, entry.DistinguishedName);
						}
						catch (Exception ex)
						{
							// Log information
							Logger.LogErrorFormat("Error while adding domain from forest '{0}'. Exception: {1}.", strForest, Logger.FormatExceptionLogString(ex));
						}

					}

					// Return result
					return listDomains;
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting domains in forest '{2}'. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type, strForest), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting domains in forest '{2}'. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode, strForest), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting domains in forest '{1}'. Exception: {0}", ex.Message, strForest), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebug("GET DOMAINS END");
			}
		}
		/// <summary>
		/// Gets the root containers of all accessible forests and domains as active directory entries.
		/// </summary>
		/// <returns>The list of containers.</returns>
		public List<ActiveDirectoryEntry> GetRootContainers()
		{
			try
			{
				// Log process start
				Logger.LogDebugFormat("GET ROOT CONTAINERS START");

				// Declare list for results
				List<ActiveDirectoryEntry> listResults = new List<ActiveDirectoryEntry>();

				// Get forest credentials
				var blForestCredentials = _credentials.Where(c => c.IsValidForForest);
				// Domains of each forest are listed using that forest's credentials. The
				// credential's DistName replaces each domain's DN, so browsing starts at the
				// configured container.
				if (blForestCredentials != null && blForestCredentials.Count() > 0)
				{
					// Log information
					Logger.LogDebugFormat("Getting domains using forest credentials...");

					// Get domains per forest
					foreach (var fc in blForestCredentials)
					{
						string forest = fc.Forest;

						var forestDomains = GetDomainsAsActiveDirectoryEntries(forest);
						foreach (var domain in forestDomains)
						{
							// Apply DistName from credentials
							domain.SetDistinguishedName(fc.DistName, false);
							listResults.Add(domain);
						}
					}
				}

				// Get domain-only credentials
				var listDomainCredentials = _credentials.Where(c => (c.IsValidForDomain || c.IsValidForDistName) && !c.IsValidForForest);
				if (listDomainCredentials != null && listDomainCredentials.Count() > 0)
				{
					// Log information
					Logger.LogDebugFormat("Getting domains using domain only credentials...");

					foreach (var dc in listDomainCredentials)
					{
						var dom = GetDomainAsActiveDirectoryEntry(dc);
						if (dom != null)
						{
							listResults.Add(dom);
						}
					}
				}

				// Log information
				Logger.LogDebugFormat("Sorting and returning results...");

				// Return sorted results
				return listResults.Distinct().OrderBy(e => e.Name).ToList();
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow already exception
				throw;
			}
			catch (ActiveDirectoryObjectNotFoundException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting root containers. The object '{0}' could not be found. Object Type: {1}", ex.Name, ex.Type), ErrorReasons.NotFound, ex);
			}
			catch (ActiveDirectoryServerDownException ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Error while getting root containers. The active directory server '{0}' is down. Error Code: {1}", ex.Name, ex.ErrorCode), ErrorReasons.ServerDown, ex);
			}
			catch (Exception ex)
			{
				// Rethrow exception
				throw new ActiveDirectoryException(string.Format("Unexpected error while getting root containers. Exception: {0}", ex.Message), ErrorReasons.Unknown, ex);
			}
			finally
			{
				// Log process end
				Logger.LogDebugFormat("GET ROOT CONTAINERS END");
			}
		}

		/// <summary>
		/// Caching time for <see cref="_CurrentForest"/>.
		/// </summary>
		private static readonly TimeSpan CurrentForestCachingTime = TimeSpan.FromMinutes(30);

		/// <summary>
		/// Caching time for <see cref="_credentialsValidated"/>.
		/// </summary>
		private static readonly TimeSpan ValidatedCredentialsCachingTime = TimeSpan.FromMinutes(15);

		/// <summary>
		/// The cached instance of <see cref="Forest"/> of the current domain to save ressources.
		/// </summary>
		private static Expirable<Forest> _CurrentForest = null;

		/// <summary>
		/// Gets the current forest the application is running in. If the request is beeing resolved in a trusted domain, it is NOT the current Forest in this case.
		/// </summary>
		internal static Forest GetCurrentForest(bool throwOnError)
		{
			// Return cached instance, if present
			if (_CurrentForest != null && !_CurrentForest.IsExpired)
			{
				return _CurrentForest.Value;
			}

			// Query new instance
			try
			{
				var forest = Forest.GetCurrentForest();

				// Save instance to internal cache
				_CurrentForest = new Expirable<Forest>(forest, CurrentForestCachingTime);

				return forest;
			}
			catch
			{
				if (throwOnError)
				{
					throw;
				}

				// Save cache to indicate that there is no current forest
				_CurrentForest = new Expirable<Forest>(null, CurrentForestCachingTime);

				return null;
			}
		}

		/// <summary>
		/// Gets the forest the entry is in.
		/// </summary>
		/// <param name="context">The context manager used to create all contexts.</param>
		/// <param name="entry">The entry to get the forest from.</param>
		/// <returns>The forest, or NULL if an error occured.</returns>
		internal static Forest GetForest(ContextManager context, ActiveDirectoryEntry entry)
		{
			// Handle NULL
			if(context == null || entry == null)
			{
				return null;
			}

			// Any failure returns null, so callers cannot tell an unreachable forest from a wrong
			// name.
			try
			{
				// Get forest the entry is in
				return Forest.GetForest(context.GetForestContext(entry.Forest));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the forest with the given name.
		/// </summary>
		/// <param name="context">The context manager used to create all contexts.</param>
		/// <param name="strForest">The name of the forest.</param>
		/// <returns>The forest, or NULL if an error occured.</returns>
		internal static Forest GetForest(ContextManager context, string strForest)
		{
			// Handle NULL
			if (string.IsNullOrWhiteSpace(strForest))
			{
				// A blank forest name returns null without contacting a server.
				return null;
			}

			try
			{
				// Get forest by name
				return Forest.GetForest(context.GetForestContext(strForest));
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Gets a list of all container of the given <paramref name="searchScope"/>.
		/// </summary>
		/// <param name="searchRoot">The container to start the search from.</param>
		/// <param name="searchScope">The scope of the search.</param>
		/// <returns>The list of containers.</returns>
		private List<ActiveDirectoryEntry> GetContainers(ActiveDirectoryEntry searchRoot, SearchScope searchScope)
		{
			// Get DirectorySearcher
			List<ActiveDirectoryEntry> listResults = new List<ActiveDirectoryEntry>();
			using (var searcher = GetDirectorySearcher(searchRoot))
			{
				if (searcher == null)
				{
					return listResults;
				}

				// Filter objects that are actually containers (organizationalUnit != builtinDomain, since it is a real container).
				// This is important, because not every DirectoryEntry is a container (i.e. has subcontainers)
				searcher.Filter = DirectorySearcherContainerFilter;

				// Get only results with specified scope
				searcher.SearchScope = searchScope;

				// Add child containers
				listResults.AddRange(searcher.FindAll().Cast<SearchResult>().Where(result => result != null).Select(result => result.ToActiveDirectoryEntry(searchRoot.Forest, searchRoot.Domain)));
			}

			// Return results
			return listResults;
		}
		/// <summary>
		/// Gets a DirectorySearcher for a given entry.
		/// </summary>
		/// <param name="searchRoot">The entry to work with.</param>
		/// <returns>A DirectorySearcher for the given entry.</returns>
		private DirectorySearcher GetDirectorySearcher(ActiveDirectoryEntry searchRoot)
		{
			// Get DirectoryEntry for specific container
			var rootDE = GetDirectoryEntry(searchRoot);
			if (rootDE == null)
			{
				return null;
			}

			// Return DirectorySearcher if SSL is used (just get root DirectoryEntry).
			if (rootDE.AuthenticationType == (AuthenticationTypes.Secure | AuthenticationTypes.Encryption))
			{
				return new DirectorySearcher(rootDE);
			}

			// Return DirectorySearcher for complete forest, if SSL is not used
			using (ContextManager context = new ContextManager(_credentials))
			{
				// Get forest
				var forest = GetForest(context, searchRoot);

				// Return DirectorySearcher
				var searcher = forest == null ? null : forest.FindGlobalCatalog().GetDirectorySearcher();
				if (searcher == null)
				{
					return null;
				}

				searcher.SearchRoot = rootDE;
				return searcher;
			}
		}
		/// <summary>
		/// Gets a directory entry directly providing the name domain.
		/// </summary>
		/// <param name="credentials">The credentials to use to connect to the directory entry.</param>
		/// <param name="domain">The domain name to connect to.</param>
		/// <param name="distName">The optional distinguished name within the domain.</param>
		/// <returns>The directory entry.</returns>
		private DirectoryEntry GetDirectoryEntry(ActiveDirectoryCredentials credentials, string domain, string distName = null)
		{
			// The domain can be left out only when the DN has DC parts to derive it from;
			// otherwise an argument exception is thrown.
			if(string.IsNullOrEmpty(domain))
			{
				if(string.IsNullOrEmpty(distName))
				{
					throw new ArgumentNullException("domain", "domain or distName must not be null or empty");
				}
				else
				{
					// Try to get domain from distName
					domain = new DistinguishedName(distName).Domain;

					if (string.IsNullOrEmpty(domain))
					{
						throw new ArgumentException("domain", "Either domain must be specified or distName must contain domain parts (DN=)");
					}
				}
			}

			// Build basic URI
			var uri = "LDAP://" + domain;

			// Apply distName, if specified
			if (!string.IsNullOrEmpty(distName))
			{
				uri += "/" + distName;
			}

			// Create instance of DirectoryEntry with credentials
			var directoryEntry = new DirectoryEntry(uri)
			{
				Username = string.IsNullOrEmpty(credentials.AccountName) ? null : credentials.AccountName,
				Password = string.IsNullOrEmpty(credentials.Password) ? null : credentials.Password,
			};

			// Apply SSL, if needed
			if (credentials.UseSsl)
			{
				directoryEntry.AuthenticationType = AuthenticationTypes.Secure | AuthenticationTypes.Encryption;
			}

			// Return DirectoryEntry
			return directoryEntry;
		}
		/// <summary>
		/// Gets a directory entry identified by an Active Directory entry.
		/// </summary>
		/// <param name="entry">The Active Directory entry to identify the directory entry by.</param>
		/// <returns>The directory entry identified by an Active Directory entry.</returns>
		private DirectoryEntry GetDirectoryEntry(ActiveDirectoryEntry entry)
		{
			try
			{
				// Get credentials
				var blCredentials = GetForestCredentials(entry.Forest);
				var blCredentialsDomain = GetDomainCredentials(entry.Domain);

				// Use domain credentials as secondary credentials to query DirectoryEntry
				if (blCredentials == null)
				{
					blCredentials = blCredentialsDomain;
				}

				if (blCredentials == null)
				{
					return null;
				}
				else
				{
					// Check, if SSL should be used
					if (blCredentials.UseSsl)
					{
						return new DirectoryEntry(entry.DistinguishedName)
						{
							Username = string.IsNullOrEmpty(blCredentials.AccountName) ? null : blCredentials.AccountName,
							Password = string.IsNullOrEmpty(blCredentials.Password) ? null : blCredentials.Password,
							AuthenticationType = AuthenticationTypes.Secure | AuthenticationTypes.Encryption,
						};
					}
					else
					{
						// Using username and password only to query DirectoryEntry (without DistName) doesn't work for GroupPrincipal (PrincipalContext)
						return new DirectoryEntry(entry.DistinguishedName, blCredentials.AccountName, blCredentials.Password);
					}
				}
			}
			catch (ActiveDirectoryException)
			{
				// Rethrow
				throw;
			}
			catch (Exception ex)
			{
				// Rethrow ActiveDirectoryException
				throw new ActiveDirectoryException(string.Format("Unexpected error while querying group members. GUID: {0} | Distinguished Name: {1} | Exception: {2}", entry.Guid, entry.DistinguishedName, ex.Message), ex);
			}
		}
		/// <summary>
		/// Gets the name of the current domain if run as regular user.
		/// </summary>
		/// <param name="credentials">The credentials to use for querying the directory.</param>
		/// <param name="asDistName">Whether or not to get the DistinguishedName of the domain instead.</param>
		/// <returns>The name of the current domain or NULL, if it could not be determined.</returns>
		private string GetCurrentDomainName(ActiveDirectoryCredentials credentials, bool asDistName)
		{
			// Try to use network informations
			{
				// Log information
				Logger.LogDebug("Trying to determine current domain by IPGlobalProperties...");

				// Apply credentials
				try
				{
					// Lookups are tried from cheapest to most costly: host network settings, then
					// an LDAP RootDSE query with the credentials, then the process user's domain.
					// Each step swallows its own errors.
					var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
					if (!string.IsNullOrEmpty(domainName))
					{
						return asDistName ? DistinguishedName.FromDomain(domainName).Value : domainName;
					}
				}
				catch
				{
				}
			}

			// Try using RootDSE
			{
				// Log information
				Logger.LogDebug("Trying to determine current domain by LDAP://RootDSE...");

				// Get DirectoryEntry
				try
				{
					// defaultNamingContext is the DN of the domain that the bind reached, for
					// example "DC=corp,DC=local".
					var distName = GetDirectoryEntry(credentials, "RootDSE")?.Properties["defaultNamingContext"]?.Value?.ToString();
					if (distName != null)
					{
						return asDistName ? distName : new DistinguishedName(distName).Domain;
					}
				}
				catch
				{
				}
			}

			// Fallback (credentials don't have an effect here)
			{
				// Log information
				Logger.LogDebug("Using current domain of environment...");

				// Try using System.Environment
				try
				{
					// This reflects the process account only, so it can name a domain that differs
					// from the credentials being validated.
					var domainName = System.Environment.UserDomainName;
					if (domainName != null)
					{
						return asDistName ? DistinguishedName.FromDomain(domainName).Value : domainName;
					}
				}
				catch
				{
				}
			}

			// Log information
			Logger.LogDebug("Current domain could not be determined.");
			return null;
		}
		/// <summary>
		/// Converts a Principal to GroupInfo.
		/// </summary>
		internal static TeamADInfo ToTeamInfo(GroupPrincipal principal)
		{
			// The member count is not queried, which avoids loading the group's underlying
			// directory object.
			return ToTeamInfo(principal, false);
		}
		/// <summary>
		/// Converts a Principal to GroupInfo.
		/// </summary>
		internal static TeamADInfo ToTeamInfo(GroupPrincipal principal, bool bGetMemberCount)
		{
			// Handle NULL
			if (principal == null)
			{
				return null;
			}

			// Convert Principal to GroupInfo
			TeamADInfo group = new TeamADInfo()
			{
				Name = principal.Name,
				ADName = principal.Name,
				Description = principal.Description,
				ADDescription = principal.Description,
				ActiveDirectory =
				{
					Guid = principal.Guid == null ? null : principal.Guid.Value.ToString(),
					DistinguishedName = principal.DistinguishedName,
					Name = principal.Name
				}
			};

			// Query member count, if supplied
			if (bGetMemberCount)
			{
				try
				{
					// The count is the number of direct "member" values on the group object;
					// nested members are not expanded. Any failure reads as zero.
					var count = (principal.GetUnderlyingObject() as DirectoryEntry).Properties["member"].Count;
					group.ActiveDirectory.MemberCount = count;
					group.MemberCount = count;
				}
				catch
				{
					group.ActiveDirectory.MemberCount = 0;
					group.MemberCount = 0;
				}
			}

			// Return entry
			return group;
		}
		/// <summary>
		/// Converts a list of Principal to a list of GroupInfo.
		/// </summary>
		internal static List<TeamADInfo> ToTeamInfo(IEnumerable<GroupPrincipal> principals, bool bGetMemberCounts)
		{
			// Nulls in the input produce null entries, so the output has the same length and order
			// as the input.
			return principals.Select(x => ToTeamInfo(x, bGetMemberCounts)).ToList();
		}
		/// <summary>
		/// Queries a PrincipalContext for a given principal according to DistinguishedName and Guid.
		/// </summary>
		/// <param name="contextManager">The <see cref="ContextManager"/> to query the principal from.</param>
		/// <param name="strGuid">The GUID of the principal.</param>
		/// <param name="strDistName">The DistinguishedName of the principal.</param>
		/// <returns>The principal, or NULL if it could not be found.</returns>
		/// <exception cref="ActiveDirectoryException">If an error occured while querying or the queried object is of wrong type.</exception>
		private Principal GetPrincipal(ContextManager contextManager, string strGuid, string strDistName)
		{
			Principal p = null;

			try
			{
				// Search narrow in current PrincipalContext
				p = GetPrincipalInternal(contextManager.GetPrincipalContext(strDistName), strGuid, strDistName);
			}
			catch (ActiveDirectoryException ex)
			{
				// Log information
				Logger.LogWarnFormat("Active Directory error while getting principal with narrow search. Exception: {0}", Logger.FormatExceptionLogString(ex));

				// Process FSPs
				if (ex.ErrorReason == ErrorReasons.NoAccessToForeignSecurityPrincipal)
				{
					// Just ignore this member (e.g. user that is in this group doesn't exist anymore)
					return null;
				}
			}
			catch (Exception ex)
			{
				// Log information
				Logger.LogWarnFormat("Unexpected error while getting principal with narrow search. Exception: {0}", Logger.FormatExceptionLogString(ex));
			}

			// Log information
			Logger.LogWarn("Trying broad search...");

			if (p == null)
			{
				// Search broad in global catalog of current forest
				p = GetPrincipalInternal(contextManager.GetPrincipalContext(strDistName, null, true), strGuid, strDistName);
			}

			return p;
		}
		/// <summary>
		/// The internal method to query a principal for a PrincipalContext according to DistinguishedName and Guid.
		/// </summary>
		/// <param name="context">The <see cref="PrincipalContext"/> to query the principal from.</param>
		/// <param name="strGuid">The GUID of the principal.</param>
		/// <param name="strDistName">The DistinguishedName of the principal.</param>
		/// <returns>The principal, or NULL if it could not be found.</returns>
		/// <exception cref="ActiveDirectoryException">If an error occured while querying or the queried object is of wrong type.</exception>
		private Principal GetPrincipalInternal(PrincipalContext context, string strGuid, string strDistName)
		{
			// Handle NULL
			if(context == null)
			{
				return null;
			}

			// Declare additional query arguments
			string strForeignSID = null;

			// Query user several times because the underlying domain controller might be unreachable at the moment
			var attempts = 0;
			// Only a PrincipalOperationException is retried, once. The second failure is wrapped
			// in an ActiveDirectoryException, and other exception types are not retried.
			while (attempts < 2)
			{
				attempts++;
				try
				{
					// Resolve foreign SID, if present
					if (!string.IsNullOrWhiteSpace(strDistName) && DistinguishedName.TryParse(strDistName, out var dn))
					{
						if(dn.IsForeignSecurityPrincipal)
						{
							strForeignSID = dn.ForeignSecurityPrincipalSID;
						}
					}

					// Get user principal - Try using SID
					if (!string.IsNullOrWhiteSpace(strForeignSID))
					{
						// Log information
						if (Logger.IsDebugLogging)
						{
							Logger.LogDebugFormat("Getting principal by Foreign SID: {0}", strForeignSID);
							Logger.LogDebug(context.ToLogString());
						}

						var p = Principal.FindByIdentity(context, IdentityType.Sid, strForeignSID);
						if (p != null)
						{
							return p;
						}
					}

					// Get user principal - Try using guid
					if (!string.IsNullOrEmpty(strGuid))
					{
						// Log information
						if (Logger.IsDebugLogging)
						{
							Logger.LogDebugFormat("Getting principal by GUID: {0}", strGuid);
							Logger.LogDebug(context.ToLogString());
						}

						var p = Principal.FindByIdentity(context, IdentityType.Guid, strGuid);
						if (p != null)
						{
							return p;
						}
					}

					// Get user principal - Try using distinguished name
					if (!string.IsNullOrEmpty(strDistName))
					{
						// Remove "LDAP://" from DN. It's not used by the DirectoryServices libraries
						var strDN = strDistName.Replace("LDAP://", string.Empty);

						// Log information
						if (Logger.IsDebugLogging)
						{
							Logger.LogDebugFormat("Getting principal by DN: {0}", strDN);
							Logger.LogDebug(context.ToLogString());
						}

						return Principal.FindByIdentity(context, IdentityType.DistinguishedName, strDN);
					}
				}
				catch (PrincipalOperationException ex)
				{
					// Repeat process up to two times
					if (attempts != 2)
					{
						continue;
					}

					// Error Code: "There is no such global catalog available.\r\n"
					string strError = ex.ErrorCode == 1355 ? "Please ensure that firewall ports and trusts are configured to allow cross domain querying." : string.Empty;

					// Rethrow exception with more detail
					throw new ActiveDirectoryException(string.Format("Principal operation error while getting group principal. {4} GUID: {0} | Distinguished Name: {1} | Query Attempts: {2} | Error Code: {3}", strGuid, strDistName, attempts, ex.ErrorCode, strError), ex);
				}
			}

			// Return NULL
			return null;
		}
		/// <summary>
		/// Gets a group principal from a context manager.
		/// </summary>
		/// <param name="contextManager">The manager to use to query.</param>
		/// <param name="group">The group info containing DN and GUID of the group.</param>
		/// <returns>The group principal.</returns>
		private GroupPrincipal GetGroupPrincipal(ContextManager contextManager, TeamADInfo group)
		{
			// Check if group is NULL
			if (contextManager == null || group == null)
			{
				// A null group or context manager returns null instead of throwing.
				return null;
			}

			// Get group principal
			return GetGroupPrincipal(contextManager, group.ActiveDirectory.Guid, group.ActiveDirectory.DistinguishedName);
		}
		/// <summary>
		/// Gets a group principal wrapper from a context manager and extended its properties.
		/// </summary>
		/// <param name="contextManager">The manager to use to query.</param>
		/// <param name="strGuid">The GUID of the group principal to query.</param>
		/// <param name="strDistName">The Distinguished Name of the group principal to query.</param>
		/// <returns>The group principal wrapper.</returns>
		private GroupPrincipalExtended GetGroupPrincipal(ContextManager contextManager, string strGuid, string strDistName)
		{
			// First try narrow search
			GroupPrincipalExtended result = null;

			try
			{
				// Use specific context
				result = GetGroupPrincipalInternal(contextManager.GetPrincipalContext(strDistName), strGuid, strDistName);
			}
			catch (Exception ex)
			{
				// Log warning (first query attempt - continue with second attempt)
				Logger.LogDebug("Unexpected error while getting group principal using narrow search, trying broad search instead. Guid: {0} | DN: {1} | Exception: {2}", strGuid == null ? "" : strGuid.ToString(), strDistName, Logger.FormatExceptionLogString(ex));
			}

			// Second, try broad search
			if (result == null)
			{
				// Use global catalog of current forest and ignore explicitly supplied credentials
				result = GetGroupPrincipalInternal(contextManager.GetPrincipalContext(strDistName, null, true), strGuid, strDistName);
			}

			// Return result
			return result;
		}
		/// <summary>
		/// The internal method to query a group principal wrapper for a PrincipalContext according to DistinguishedName and GUID.
		/// </summary>
		/// <param name="context">The <see cref="PrincipalContext"/> to query the group principal from.</param>
		/// <param name="strGuid">The GUID of the group principal to query.</param>
		/// <param name="strDistName">The Distinguished Name of the group principal to query.</param>
		/// <returns>The group principal.</returns>
		/// <exception cref="ActiveDirectoryException">If an error occured while querying or the queried object is of wrong type.</exception>
		private GroupPrincipalExtended GetGroupPrincipalInternal(PrincipalContext context, string strGuid, string strDistName)
		{
			// Handle NULL
			if(context == null)
			{
				return null;
			}

			// The loop makes at most two attempts, matching GetPrincipalInternal and
			// GetUserPrincipalInternal.
			var attempts = 0;
			while (attempts < 2)
			{
				attempts++;
				try
				{
					// Get group principal via guid
					if (!string.IsNullOrEmpty(strGuid))
					{
						// The GUID comes first because it stays stable when a group is renamed or
						// moved. The DN is used only when the GUID is empty or not found.
						var group = GroupPrincipalExtended.FindByIdentity(context, IdentityType.Guid, strGuid);
						if (group != null)
						{
							return group;
						}
					}

					// Get group principal via distinguished name
					if (!string.IsNullOrEmpty(strDistName))
					{
						// Remove "LDAP://" from DN. It's not used by the DirectoryServices libraries
						var strDN = strDistName.Replace("LDAP://", string.Empty);
						return GroupPrincipalExtended.FindByIdentity(context, IdentityType.DistinguishedName, strDN);
					}
				}
				catch (PrincipalOperationException ex)
				{
					// Repeat process up to two times
					if (attempts != 2)
					{
						continue;
					}

					// Error Code: "There is no such global catalog available.\r\n"
					string strError = ex.ErrorCode == 1355 ? "Please ensure that firewall ports and trusts are configured to allow cross domain querying." : string.Empty;

					// Rethrow exception with more detail
					throw new ActiveDirectoryException(string.Format("Principal operation error while getting group principal. {4} GUID: {0} | Distinguished Name: {1} | Query Attempts: {2} | Error Code: {3}", strGuid, strDistName, attempts, ex.ErrorCode, strError), ex);
				}
			}

			// Return NULL
			return null;
		}
		/// <summary>
		/// Gets a user principal wrapper from a context manager and extended its properties using fallback methods in case of error.
		/// </summary>
		/// <param name="contextManager">The manager to use to query.</param>
		/// <param name="strDistName">The Distinguished Name of the user principal to query.</param>
		/// <param name="guid">The GUID of the user principal to query.</param>
		/// <returns>The user principal wrapper.</returns>
		private UserPrincipalExtended GetUserPrincipal(ContextManager contextManager, string strDistName, Guid? guid)
		{
			// First try narrow search
			UserPrincipalExtended result = null;

			try
			{
				// Use specific context
				result = GetUserPrincipalInternal(contextManager.GetPrincipalContext(strDistName), guid);
			}
			catch (Exception ex)
			{
				// Log warning (first query attempt - continue with second attempt)
				Logger.LogDebug("Unexpected error while getting user principal using narrow search, trying broad search instead. Guid: {0} | DN: {1} | Exception: {2}",guid.HasValue?guid.ToString():"", strDistName, Logger.FormatExceptionLogString(ex));
			}

			// Second, try broad search
			if (result == null)
			{
				// Use global catalog of current forest and ignore explicitly supplied credentials
				result = GetUserPrincipalInternal(contextManager.GetPrincipalContext(strDistName, null, true), guid);
			}

			// Return result
			return result;
		}
		/// <summary>
		/// The internal method to query a user principal wrapper for a PrincipalContext according to GUID.
		/// </summary>
		/// <param name="context">The <see cref="PrincipalContext"/> to query the user principal from.</param>
		/// <param name="guid">The GUID of the user principal to query.</param>
		/// <returns>The user principal.</returns>
		/// <exception cref="ActiveDirectoryException">If an error occured while querying.</exception>
		private UserPrincipalExtended GetUserPrincipalInternal(PrincipalContext context, Guid? guid)
		{
			// A user without a GUID is never looked up, so the caller marks it as not found.
			if(context == null || guid == null || !guid.HasValue)
			{
				return null;
			}
			var attempts = 0;
			var strTry = 2;

			// Log information
			Logger.LogDebugFormat("Querying user principal. Guid: {0}", guid.Value);
			Logger.LogDebug(context.ToLogString());

			while (attempts < strTry)
			{
				attempts++;
				try
				{
					// FindByIdentity returns null for a missing user. That null is returned at
					// once and is not retried.
					return UserPrincipalExtended.FindByIdentity(context, IdentityType.Guid, guid.ToString());
				}
				catch (PrincipalOperationException ex)
				{
					// Repeat process up to two times
					if (attempts != strTry)
					{
						continue;
					}

					// Error Code: "There is no such global catalog available.\r\n"
					string strError = ex.ErrorCode == 1355 ? "Please ensure that firewall ports and trusts are configured to allow cross domain querying." : string.Empty;

					// Rethrow exception with more detail
					throw new ActiveDirectoryException(string.Format("Unexpected error while getting user principal. {3} Guid: {0} | Query Attempts: {1} | Error Code: {2}", guid, attempts, ex.ErrorCode, strError), ex);
				}
			}

			// Return NULL
			return null;
		}
	}
}
