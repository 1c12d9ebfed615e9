using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using System;
using MPTypes = Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client.ManagementPackMeta.MPTypes;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client
{
    /// <summary>
    /// Management pack meta informations
    /// </summary>
    /// <remarks>
    /// The Evtaria management packs are described by their unique name, their version 
    /// and their type (sealed, bundle or unsealed).
    /// </remarks>
    public class ManagementPackMeta
    {
        /// <summary>
        /// Shared by every pack this class describes; PublicKeyToken returns it regardless of which
        /// pack the instance names, so all Evtaria packs are assumed to be signed with one key.
        /// </summary>
        private const string EVTARIA_MP_KEY_TOKEN = "2e109d131ff74bfd";

        /// <summary>
        /// Sealed packs and unsealed bundles are both binary, while XML_unsealed marks a plain XML
        /// pack; no singleton below uses XML_unsealed.
        /// </summary>
        public enum MPTypes
        {
            MP_sealed,
            MPB_unsealed,
            XML_unsealed
        }

        #region 
        // Evtaria Singleton objects for MPs 
        private static ManagementPackMeta s_Library;

        /// <summary>
        /// Each singleton is built lazily on first read of its property and then reused for the
        /// life of the process.
        /// </summary>
        private static ManagementPackMeta s_Templates;

        private static ManagementPackMeta s_Resources;

        private static ManagementPackMeta s_Console;

        private static ManagementPackMeta s_workflows;

        /// <summary>
        /// Evtaria.EnterpriseAlert.Library Management Pack
        /// </summary>
        public static ManagementPackMeta Library
        {
            get
            {
                // The null check is not locked, so two threads reading at once may each build an
                // instance; the last write wins, and both instances hold equal values.
                if (s_Library == null)
                {
                    s_Library = new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "2.0.0.0", MPTypes.MP_sealed);
                }
                return s_Library;
            }
        }

        /// <summary>
        /// Evtaria.EnterpriseAlert.Templates Management Pack
        /// </summary>
        public static ManagementPackMeta Templates
        {
            get
            {
                if (s_Templates == null)
                {
                    s_Templates = new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "2.0.0.0", MPTypes.MP_sealed);
                }
                return s_Templates;
            }
        }

        /// <summary>
        /// Evtaria.EnterpriseAlert.Resources Management Pack
        /// </summary>
        public static ManagementPackMeta Resources
        {
            get
            {
                if (s_Resources == null)
                {
                    // Resources and Console are unsealed bundles, unlike the sealed Library and
                    // Templates packs.
                    s_Resources = new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "2.0.0.0", MPTypes.MPB_unsealed);
                }
                return s_Resources;
            }
        }

        /// <summary>
        /// Evtaria.EnterpriseAlert.Console Management Pack
        /// </summary>
        public static ManagementPackMeta Console
        {
            get
            {
                if (s_Console == null)
                {
                    s_Console = new ManagementPackMeta("Evtaria.EnterpriseAlert.Console", "2.0.0.0", MPTypes.MPB_unsealed);
                }
                return s_Console;
            }
        }

        /// <summary>
        /// Evtaria.EnterpriseAlert.Workflows Management Pack
        /// </summary>
        public static ManagementPackMeta Workflows
        {
            get
            {
                if (s_workflows == null)
                {
                    s_workflows = new ManagementPackMeta("Evtaria.EnterpriseAlert.Workflows", "1.0.0.0", MPTypes.MP_sealed);
                }
                return s_workflows;
            }
        }
        #endregion 
        #region Properties
        /// <summary>
        /// Management pack type: sealed, unsealed or sealed bundle
        /// </summary>
        public MPTypes MPType { get; private set; }

        /// <summary>
        /// Management pack name (unique)
        /// like "Evtaria.EnterpriseAlert.Library" for example
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Version like "2.0.0.0"
        /// </summary>
        public string Version { get; private set; }


        /// <summary>
        /// Evtaria Public key token of the management pack signing key
        /// </summary>
        public string PublicKeyToken
        {
            get { return EVTARIA_MP_KEY_TOKEN; }
        }
        #endregion

        /// <summary>
        /// Support creation of evtaria management packs by this class
        /// </summary>
        /// <param name="strName">mp unique name</param>
        /// <param name="strVersion">like "2.0.0.0"</param>
        /// <param name="type">management pack type</param>
        public ManagementPackMeta(string strName, string strVersion, MPTypes type)
        {
            // Name and Version are stored as given, without validation, so null or malformed
            // strings pass through to whoever compares against them.
            Name = strName;
            Version = strVersion;
            MPType = type;

        }
    }
}
