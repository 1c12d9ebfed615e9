/*
 * Describes a management pack to load: its name, version string, packaging kind and public key
 * token. The four-argument constructor is used for packs that carry a key token. The
 * three-argument one leaves PublicKeyToken null, as for the unsealed resources pack.
 * FrameworkRefs.InitMP reads Name and PublicKeyToken and parses the version string into a Version.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    public class ManagementPackMeta
    {
        #region Members
        public MPTypes MPType { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string PublicKeyToken { get; set; }
        #endregion

        #region MPTypes
        public enum MPTypes
        {
            /// <summary>
            /// Sealed dll 
            /// </summary>
            MP_sealed,
            /// <summary>
            /// Unseald MPB file
            /// </summary>
            MPB_unsealed,
            /// <summary>
            /// Unsealed XML file
            /// </summary>
            XML_unsealed
        }
        #endregion

        #region Constructors
        public ManagementPackMeta(string strName, string strVersion, MPTypes type)
        {
            this.Name = strName;
            this.Version = strVersion;
            this.MPType = type;
        }

        /// <summary>
        /// Chains to the three-argument constructor for name, version and type, then adds the key
        /// token.
        /// </summary>
        public ManagementPackMeta(string strName, string strVersion, MPTypes type, string strKeyToken)
            : this(strName, strVersion, type)
        {
            this.PublicKeyToken = strKeyToken;
        }
        #endregion
    }
}
