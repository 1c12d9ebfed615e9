/*
 * Reads and changes IIS configuration through Microsoft.Web.Administration's ServerManager.
 * GetIISMappings walks every site and application, opens the Web.config of each application's
 * first virtual directory, and keeps those the caller's delegate accepts, together with the site's
 * named host bindings. SetHttpsBindingInIIS reuses or creates a self-signed certificate tagged
 * with a fixed friendly name, can purge older tagged certificates from the Personal and Root
 * stores, then updates or adds HTTPS bindings and commits only when something changed.
 * GetCertificateOfHttpsBinding reads back the certificate behind a site's HTTPS binding. Each
 * public method opens and disposes its own ServerManager, so no IIS state is carried between
 * calls.
 */
using System.Collections.Generic;
using Evtaria.Common.Logging;
using Microsoft.Web.Administration;
using System.Linq;
using System.IO;
using System;
using System.Configuration;
using Evtaria.Models.IIS;

namespace Evtaria.Modules.OperationsModule.Services
{
	public class IISManager
	{
		/// <summary>
		/// The friendly name is the only key used to find certificates this class created, because
		/// CreateSelfSignedCertificateForIIS is always passed it; changing the value means earlier
		/// certificates are no longer found, reused or cleaned up.
		/// </summary>
		private const string EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME =
			"Enterprise Alert self signed SSL certificate for IIS";

		/// <summary>
		/// Prefix compared case-insensitively against application pool names to choose sites when
		/// no site name is given, so a pool named "Enterprise Alert Pool" also matches.
		/// </summary>
		private const string EA_APP_POOL = "Enterprise Alert";

		/// <summary>
		/// Returns one mapping per application whose Web.config exists and passes isMappedConfig.
		/// Failures for a single application are logged and that application is skipped, so one
		/// broken application does not stop the scan. Any other failure, including the
		/// ArgumentException for a null delegate, is wrapped in a plain Exception with the inner
		/// exception attached.
		/// </summary>
		public static List<IISApplicationMapping> GetIISMappings(IsMappedConfigDelegate isMappedConfig,
			CTraceLogger logger)
		{
			try
			{
				if (isMappedConfig == null)
					throw new ArgumentException("isMappedConfig may not be null");

				var resultConfigs = new List<IISApplicationMapping>();


				using (var srvMgr = new ServerManager())
				{
					var websites = srvMgr.Sites;
					foreach (var website in websites)
					{
						var applications = website.Applications;
						foreach (var application in applications)
						{
							string webConfigPath = null;
							VirtualDirectory virtualDirectory = null;
							try
							{
								// Only the first virtual directory of an application is used to
								// locate its Web.config.
								if(application.VirtualDirectories == null|| application.VirtualDirectories.Count == 0)
									continue;

								virtualDirectory = application.VirtualDirectories[0];
								// Environment variables are expanded, so
								// "%SystemDrive%\inetpub\wwwroot" becomes a real drive path. Empty
								// paths pass through unchanged and are skipped by the next check.
								var physicalPath = string.IsNullOrEmpty(virtualDirectory.PhysicalPath)
									? virtualDirectory.PhysicalPath
									: Environment.ExpandEnvironmentVariables(virtualDirectory.PhysicalPath);
								if (string.IsNullOrEmpty(physicalPath) || !Directory.Exists(physicalPath))
									continue;

								webConfigPath = physicalPath + "\\Web.config";
								if (!File.Exists(webConfigPath))
									continue;
							}
							catch (Exception ex)
							{
								logger.LogErrorFormat(
									"Unable to read the virtual directory for application '{0}' for site '{1}'. Error: {2}",
									application.Path, website.Name, ex.Message);
								continue;
							}

							System.Configuration.Configuration webConfiguration;
							try
							{

								// A null configuration skips the application silently. Exceptions
								// raised here or inside the delegate are logged below and the
								// application is skipped.
								webConfiguration = ConfigManager.OpenWebConfig(webConfigPath,  application.Path, website.Name);
								if (webConfiguration == null)
									continue;

								if(!isMappedConfig(webConfiguration))
									continue;

							}
							catch (Exception ex)
							{
								logger.LogErrorFormat(
									"Unable to read the Web.config for application '{0}' for site '{1}'. Error: {2}",
									application.Path, website.Name, ex.Message);
								continue;
							}

							var mapping = new IISApplicationMapping
							{
								SiteName = website.Name,
								ApplicationPath = application.Path,
								VirtualDirectoryPath = virtualDirectory.Path,
								PhysicalPath = Environment.ExpandEnvironmentVariables(virtualDirectory.PhysicalPath),
								Bindings = new List<IISApplicationBinding>(),
								WebConfig = webConfiguration

							};

							// Bindings come from the site, so every application of the same site
							// gets the same list. Bindings with no host name, a "*" host, no
							// protocol or no endpoint are dropped, so an application on a site
							// bound only to "*:80:" ends up with an empty Bindings list.
							foreach (var binding in website.Bindings)
							{
								if (string.IsNullOrEmpty(binding.Host) || binding.Host.Equals("*") ||
								    string.IsNullOrEmpty(binding.Protocol) || binding.EndPoint == null)
									continue;

								var resultBinding = new IISApplicationBinding
								{
									Host = binding.Host,
									Protocol = binding.Protocol,
									Port = binding.EndPoint.Port
								};
								mapping.Bindings.Add(resultBinding);
							}

							resultConfigs.Add(mapping);
						}
					}


				}

				return resultConfigs;
			}
			catch (Exception ex)
			{
				throw new Exception("Error reading the configurations from IIS.", ex);
			}
		}

		/// <summary>
		/// An empty strSite targets every site with an application in a pool starting with
		/// EA_APP_POOL. bAlwaysCreateNewCert forces a fresh certificate and puts it on every
		/// existing HTTPS binding. bKeepExistingBindingsAndCerts leaves old certificates in the
		/// stores and leaves existing HTTPS bindings untouched, so with it only sites without any
		/// HTTPS binding get one added.
		/// </summary>
		public static void SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bAlwaysCreateNewCert,
			bool bKeepExistingBindingsAndCerts, CTraceLogger logger)
		{
			// Candidates are gathered from both the Personal and Root stores of the local machine.
			var existingCerts =
				Common.Security.CertificateManager.FindCertsByFriendlyName(System.Security.Cryptography.X509Certificates.
						StoreName.My,
					System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
					EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
			var rootCertsFriendlyNameMatch =
				Common.Security.CertificateManager.FindCertsByFriendlyName(
					System.Security.Cryptography.X509Certificates.StoreName.Root,
					System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
					EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
			foreach (var cert in rootCertsFriendlyNameMatch)
			{
				// Duplicates are detected by hash, so a certificate present in both stores is
				// examined and deleted only once.
				if (!existingCerts.Exists(c => c.GetCertHashString() == cert.GetCertHashString()))
					existingCerts.Add(cert);
			}

			System.Security.Cryptography.X509Certificates.X509Certificate2 resultCert = null;
			// The first certificate valid for the DNS name is reused unless a new one is forced.
			// Every other certificate, whether invalid, an extra valid one, or all of them when
			// forcing, is deleted from both stores unless the keep flag is set. Failed deletions
			// are only logged as warnings.
			foreach (var existingCert in existingCerts)
			{
				var bIsValid = VerifyCertificateForDomain(existingCert, strPublicDns);
				if (bIsValid && !bAlwaysCreateNewCert && resultCert == null)
				{
					logger.LogInfoFormat("Valid cert '{0}' for domain '{1}' in store found.", existingCert.Subject,
						strPublicDns);
					resultCert = existingCert;
					continue;
				}

				if (!bIsValid)
					logger.LogInfoFormat("EA cert '{0}' in store is invalid for the given DNS '{1}'.", existingCert.Subject,
						strPublicDns);
				if (!bKeepExistingBindingsAndCerts)
				{
					try
					{
						logger.LogInfoFormat("Deleting cert '{0}' from Personal store...", existingCert.Subject);

						Evtaria.Common.Security.CertificateManager.RemoveCertFromStore(
							System.Security.Cryptography.X509Certificates.StoreName.My,
							System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, existingCert.GetCertHash());
					}
					catch
					{
						logger.LogWarnFormat("Could not Delete cert '{0}' from Personal store", existingCert.Subject);
					}

					try
					{
						logger.LogInfoFormat("Deleting cert '{0}' from Root store...", existingCert.Subject);

						Evtaria.Common.Security.CertificateManager.RemoveCertFromStore(
							System.Security.Cryptography.X509Certificates.StoreName.Root,
							System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, existingCert.GetCertHash());
					}
					catch
					{
						logger.LogWarnFormat("Could not Delete cert '{0}' from Root store", existingCert.Subject);
					}
				}
			}

			var bCertIsInStores = false;
			if (resultCert == null)
			{
				// The new certificate exists only in memory at this point; it is written to the
				// stores further down, only when a binding needs it.
				logger.LogInfoFormat("Creating self signed cert for domain '{0}'...", strPublicDns);
				resultCert = CreateSelfSignedCertificateForIIS($"CN={strPublicDns}",
					EA_SELF_SIGNED_SSL_CERT_FOR_IIS_FRIENDLY_NAME);
			}

			using (var srvMgr = new ServerManager())
			{
				var sitesToUse = new List<Site>();
				// If no site has a matching application pool, sitesToUse stays empty and the
				// method finishes without committing anything.
				if (string.IsNullOrEmpty(strSite))
				{
					//search default website which has EA app pool
					foreach (var site in srvMgr.Sites)
					{
						if (site.Applications.Any(a =>
							    a.ApplicationPoolName.StartsWith(EA_APP_POOL, StringComparison.CurrentCultureIgnoreCase)))
						{
							sitesToUse.Add(site);
						}
					}
				}
				else
				{
					// SingleOrDefault throws if two site names differ only by case.
					var site = srvMgr.Sites.SingleOrDefault(s => s.Name.Equals(strSite, StringComparison.CurrentCultureIgnoreCase));
					if (site == null)
					{
						logger.LogErrorFormat("No valid Web Site found with name '{0}'", strSite);
						throw new ApplicationException($"No valid Web Site found with name '{strSite}'");
					}

					sitesToUse.Add(site);
				}

				var bSomeSiteChanged = false;
				foreach (var site in sitesToUse)
				{
					// There are three outcomes per site: it has HTTPS bindings and the keep flag
					// is set, so nothing changes; it has HTTPS bindings without the keep flag, so
					// the certificate is replaced where needed; or it has no HTTPS binding, so a
					// new one is added.
					var bindings = site.Bindings.Where(b => b.Protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase)).ToList();
					if (bindings != null && bindings.Count > 0)
					{
						if (!bKeepExistingBindingsAndCerts)
						{
							foreach (var binding in bindings)
							{
								// Forcing replaces the certificate on every HTTPS binding without
								// checking the current one.
								if (bAlwaysCreateNewCert)
								{
									if (!bCertIsInStores)
									{
										logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...",
											resultCert.Subject);
										Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
											System.Security.Cryptography.X509Certificates.StoreName.My,
											System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
										Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
											System.Security.Cryptography.X509Certificates.StoreName.Root,
											System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
									}

									logger.LogInfoFormat(
										"Setting new cert '{0} in existing Https binding of site '{1}'...",
										resultCert.Subject, site.Name);
									binding.CertificateHash = resultCert.GetCertHash();
									// "MY" is the store name IIS records for the Personal store,
									// matching where the certificate was saved.
									binding.CertificateStoreName = "MY";
									bSomeSiteChanged = true;
								}
								else
								{
									System.Security.Cryptography.X509Certificates.X509Certificate2 currentCert = null;
									if (binding.CertificateHash != null)
									{
										// The store name saved on the binding is parsed
										// case-insensitively into StoreName, with My as the
										// fallback, so "MY" maps to StoreName.My.
										var storeName =
											Evtaria.Common.Conversion.EnumHelper
												.ParseToEnum<System.Security.Cryptography.X509Certificates.StoreName>(
													binding.CertificateStoreName, true,
													System.Security.Cryptography.X509Certificates.StoreName.My);
										currentCert = Evtaria.Common.Security.CertificateManager.FindCertByHash(storeName,
											System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
											binding.CertificateHash);
									}

									// The binding is repointed when its certificate cannot be
									// found in the store or does not pass
									// VerifyCertificateForDomain for the requested DNS name.
									if (currentCert == null || !VerifyCertificateForDomain(currentCert, strPublicDns))
									{
										if (currentCert != null)
											logger.LogInfoFormat(
												"Existing cert '{0}' used in Https binding of site '{1}' is invalid for the given DNS '{2}'.",
												currentCert.Subject, site.Name, strPublicDns);

										if (!bCertIsInStores)
										{
											logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...",
												resultCert.Subject);
											Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
												System.Security.Cryptography.X509Certificates.StoreName.My,
												System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
											Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
												System.Security.Cryptography.X509Certificates.StoreName.Root,
												System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
										}

										logger.LogInfoFormat(
											"Setting new cert '{0} in existing Https binding of site '{1}'...",
											resultCert.Subject, site.Name);
										binding.CertificateHash = resultCert.GetCertHash();
										binding.CertificateStoreName = "MY";
										bSomeSiteChanged = true;
									}
									else
									{
										logger.LogInfoFormat(
											"Used cert '{0}' in existing Https binding of site '{1}' is valid and must not be replaced.",
											resultCert.Subject, site.Name);
									}
								}
							}
						}
					}
					else
					{
						if (!bCertIsInStores)
						{
							logger.LogInfoFormat("Saving cert '{0}' in Personal and Root cert store...", resultCert.Subject);
							Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
								System.Security.Cryptography.X509Certificates.StoreName.My,
								System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
							Evtaria.Common.Security.CertificateManager.AddCertToStoreIfCertHashNotExists(
								System.Security.Cryptography.X509Certificates.StoreName.Root,
								System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultCert);
						}

						logger.LogInfoFormat("Adding new Https binding with cert '{0}' to site '{1}'...", resultCert.Subject,
							site.Name);
						// IIS binding information has the form IP:port:host, so "*:443:" listens
						// on all addresses on port 443 with no host header.
						site.Bindings.Add("*:443:", resultCert.GetCertHash(), "MY");
						bSomeSiteChanged = true;
					}
				}

				// Edits made to the bindings are written back to IIS configuration only here, and
				// only if at least one binding changed.
				if (bSomeSiteChanged)
					srvMgr.CommitChanges();
			}
		}

		private static bool VerifyCertificateForDomain(System.Security.Cryptography.X509Certificates.X509Certificate2 cert,
			string strPublicDomain)
		{
			//verify cert expiration
			if (!cert.Verify())
				return false;

			var strCertDnsInfo = cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.DnsName, false);
			var strCertNameInfo = cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);

			//verify domain name
			if (Evtaria.Common.Text.StringHelper.WildCardMatch(strCertNameInfo, strPublicDomain, true))
				return true;

			if (Evtaria.Common.Text.StringHelper.WildCardMatch(strCertDnsInfo, strPublicDomain, true))
				return true;

			if (!string.IsNullOrWhiteSpace(strCertDnsInfo) && strPublicDomain.EndsWith(strCertDnsInfo))
				return true;

			return false;
		}

		private static System.Security.Cryptography.X509Certificates.X509Certificate2 CreateSelfSignedCertificateForIIS(string strCertString,
			string strFriendlyName)
		{
			// A random GUID names the key container, so each certificate gets its own key. The
			// machine key store makes the key a machine-level key rather than one tied to the
			// calling user.
			var cspParams = new System.Security.Cryptography.CspParameters
			{
				KeyContainerName = Guid.NewGuid().ToString(),
				KeyNumber = (int)System.Security.Cryptography.KeyNumber.Signature,
				Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore
			};

			//IIS must have this extension to detect a certificate as SSL certificate
			var basicConstraintsExtension = new System.Security.Cryptography.X509Certificates.X509ExtensionCollection
			{
				new System.Security.Cryptography.X509Certificates.X509BasicConstraintsExtension(false, false, 0, false)
			};

			// Valid from now (UTC) for 20 years, with a 2048-bit key.
			var settings = new Evtaria.Cryptography.Certificates.CertificateSettings
			{
				Subject = strCertString,
				ValidFrom = DateTime.UtcNow,
				ValidUntil = DateTime.UtcNow.AddYears(20),
				KeySize = 2048,
				Parameters = cspParams,
				Extensions = basicConstraintsExtension
			};

			var resultCert = Evtaria.Cryptography.Certificates.CertificateCreator2.CreateSelfSignedCertificate(settings);
			// The friendly name is set after creation so that the store lookups in
			// SetHttpsBindingInIIS find this certificate on later runs.
			resultCert.FriendlyName = strFriendlyName;

			return resultCert;
		}

		/// <summary>
		/// Prefers the HTTPS binding on port 443 and otherwise takes the first HTTPS binding. The
		/// certificate is looked up by hash in the LocalMachine store named on the binding, falling
		/// back to My. An ApplicationException is thrown when the site, an HTTPS binding or the
		/// certificate is missing.
		/// </summary>
		internal static System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificateOfHttpsBinding(string strSite, CTraceLogger logger)
		{
			using (var srvMgr = new ServerManager())
			{
				logger.LogDebugFormat("Opening Site '{0}' in IIS Manager...", strSite);
				{
					var site = srvMgr.Sites.SingleOrDefault(s => s.Name.Equals(strSite, StringComparison.CurrentCultureIgnoreCase));
					if (site == null)
						throw new ApplicationException($"No valid Web Site found with name '{strSite}'");

					logger.LogDebugFormat("Looking for Https bindings in Site '{0}'...", strSite);
					var listBindings =
						site.Bindings.Where(b => b.Protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase))
							.ToList();

					if (listBindings == null || listBindings.Count < 1)
						throw new ApplicationException(
							$"No Https Binding in Web Site with name '{strSite}' found.");

					logger.LogDebugFormat("{0} Https binding(s) in Site '{1}' found.", listBindings.Count, strSite);

					var resultBinding = listBindings.FirstOrDefault(b => b.EndPoint.Port == 443) ?? listBindings.First();

					logger.LogDebugFormat("Loading certificate used in binding with port {0}...", resultBinding.EndPoint.Port);
					System.Security.Cryptography.X509Certificates.X509Certificate2 cert = null;
					if (resultBinding.CertificateHash != null)
					{
						var storeName =
							Evtaria.Common.Conversion.EnumHelper
								.ParseToEnum<System.Security.Cryptography.X509Certificates.StoreName>(
									resultBinding.CertificateStoreName, true,
									System.Security.Cryptography.X509Certificates.StoreName.My);
						cert = Evtaria.Common.Security.CertificateManager.FindCertByHash(storeName,
							System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, resultBinding.CertificateHash);
					}

					if (cert == null)
						throw new ApplicationException(
							$"No certificate in Https Binding of Web Site with name '{strSite}' found.");

					return cert;
				}
			}
		}

		/// <summary>
		/// Returns true when an opened Web.config belongs to an application that GetIISMappings
		/// should report.
		/// </summary>
		public delegate bool IsMappedConfigDelegate(System.Configuration.Configuration config);
	}
}
