using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common;
using Evtaria.Models.ActiveDirectory;
using Acs = Evtaria.Models.ActiveDirectory;
using Models = Evtaria.ActiveDirectory.Models;
using System.Xml.Serialization;

namespace Evtaria.Modules.ADSynchronizer.Models
{
    /// <summary>
    /// Configuration holder for one directory login. The string members are marked for encrypted
    /// storage; only UseSsl is stored as plain configuration.
    /// </summary>
    public class Credentials
    {
        #region Properties.
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [ConfigurationParam(Encrypt = true)]
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        [ConfigurationParam(Encrypt = true)]
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the distinguished name (most of times the <see cref="Domain"/>).
        /// </summary>
        /// <value>The distinguished name.</value>
        [ConfigurationParam(Encrypt = true)]
        public string DistName { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        [ConfigurationParam(Encrypt = true)]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the use SSL.
        /// </summary>
        /// <value>The use SSL.</value>
        [ConfigurationParam]
        public bool UseSsl { get; set; }
        #endregion

        #region Converter.

        /// <summary>
        /// Converts <see cref="Credentials"/> to <see cref="ActiveDirectoryCredentials"/> objects.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public static List<ActiveDirectoryCredentials> ToActiveDirectoryCredentials(IEnumerable<Credentials> credentials)
        {
            // A null input yields an empty list rather than null, so callers can iterate the
            // result without checking.
            var result = new List<ActiveDirectoryCredentials>();
            if (credentials == null)
            {
                return result;
            }

            foreach (var credential in credentials)
            {
                // A blank ID maps to Guid.Empty, so every credential without an ID shares that
                // same value.
                Guid id;
                if (string.IsNullOrWhiteSpace(credential.ID))
                {
                    //Default
                    id = new Guid();
                }
                else if (!Guid.TryParse(credential.ID, out id))
                {
                    // An ID that is present but not a valid GUID drops the whole entry silently
                    // instead of failing the conversion.
                    continue;
                }

                // A blank DistName falls back to Domain, and blank account names or passwords
                // become null. A whitespace-only password is therefore treated as no password.
                result.Add(new ActiveDirectoryCredentials()
                {
                    ID = id,
                    Domain = credential.Domain,
                    DistName = string.IsNullOrWhiteSpace(credential.DistName) ? credential.Domain : credential.DistName,
                    AccountName = string.IsNullOrWhiteSpace(credential.Username) ? null : credential.Username,
                    Password = string.IsNullOrWhiteSpace(credential.Password) ? null : credential.Password,
                    UseSsl = credential.UseSsl
                });
            }
            return result;
        }

        /// <summary>
        /// Converts <see cref="ActiveDirectoryCredentials"/> to <see cref="Credentials"/> objects.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public static Credentials[] ToCredentials(IEnumerable<ActiveDirectoryCredentials> credentials)
        {
            // A null input gives an empty array, never null, in contrast to the RegExRule
            // converters.
            var result = new List<Credentials>();
            if (credentials == null)
            {
                return result.ToArray();
            }

            foreach (var credential in credentials)
            {
                // The same normalisation as the forward conversion applies here. A Guid.Empty ID
                // is written out as its all-zero string form rather than left blank.
                result.Add(new Credentials()
                {
                    ID = credential.ID.ToString(),
                    Domain = credential.Domain,
                    DistName = string.IsNullOrWhiteSpace(credential.DistName) ? credential.Domain : credential.DistName,
                    Username = string.IsNullOrWhiteSpace(credential.AccountName) ? null : credential.AccountName,
                    Password = string.IsNullOrWhiteSpace(credential.Password) ? null : credential.Password,
                    UseSsl = credential.UseSsl
                });
            }
            return result.ToArray();
        }
        #endregion
    }
}
