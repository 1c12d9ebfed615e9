using System;
using Evtaria.Models.ActiveDirectory;

namespace Evtaria.ActiveDirectory.Models
{
    /// <summary>
    /// Cache an ActiveDirectoryCredentials instance, as long as its validation may take awhile
    /// This is needed for zillions of AD requests using multiple credentials (instant timeouting otherwise, sigh...)
    /// </summary>
    internal class ActiveDirectoryCredentialsValidated
    {
        /// <summary>
        /// The (cloned/cached) version of the Credentials instance received on creation
        /// </summary>
        public ActiveDirectoryCredentials Credentials { get; private set; }

        /// <summary>
        /// The domain provided on instance creation (may be null/but not empty), used as the key for cache lookups
        /// </summary>
        public string DomainInitial { get; private set; }

        /// <summary>
        /// The distinguished name provided on instance creation (may be null/but not empty), used as the key for cache lookups
        /// </summary>
        public string DistNameInitial { get; private set; }

        /// <summary>
        /// The forest provided on instance creation (may be null/but not empty), used as the key for cache lookups
        /// </summary>
        public string ForestInitial { get; private set; }

        /// <summary>
        /// The credentials account name (maybe null)
        /// </summary>
        public string AccountName { get; private set; }

        /// <summary>
        /// The credentials password (maybe null) 
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Date and time of instance creation
        /// Used to determine whether this credentials cache instance is still in time
        /// </summary>
        public DateTime Created { get; private set; }

        public ActiveDirectoryCredentialsValidated(ActiveDirectoryCredentials credential)
        {
            // Stored in UTC so age checks do not depend on the local time zone.
            Created = DateTime.UtcNow;

            // A null credential leaves every field null apart from Created.
            if (credential != null)
            {
                ForestInitial = credential.Forest;
                DomainInitial = credential.Domain;
                DistNameInitial = credential.DistName;

                AccountName = credential.AccountName;
                Password = credential.Password;
                Credentials = credential;
            }
        }
    }
}
