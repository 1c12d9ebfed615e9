/*
 * Serializable description of an IIS application: site name, application path, physical and
 * virtual directory paths, and bindings. ApplicationId falls back to a key built from SiteName and
 * ApplicationPath when no explicit value is set. WebConfigPath derives the config file location
 * from PhysicalPath, and the loaded configuration object is kept out of the data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace Evtaria.Models.IIS
{
    [Serializable]
    [DataContract]
    public class IISApplicationMapping
    {
        /// <summary>
        /// Explicit id. Null or empty means ApplicationId is composed on each read.
        /// </summary>
        private string m_strApplicationId;

        /// <summary>
        /// Not a DataMember, so an explicitly set id is not carried by data-contract serialization,
        /// and the receiver recomputes it from the site and path.
        /// </summary>
        public string ApplicationId
        {
            get
            {
                // The composed value is not cached, so later changes to SiteName or
                // ApplicationPath show on the next read.
                if (String.IsNullOrEmpty(this.m_strApplicationId))
                {
                    StringBuilder strAppId = new StringBuilder();
                    if (!String.IsNullOrEmpty(this.SiteName))
                    {
                        strAppId.Append(this.SiteName);
                    }
                    if (!String.IsNullOrEmpty(this.ApplicationPath))
                    {
                        // A slash is inserted only when the path lacks one. For example, site
                        // "Default Web Site" with path "app" or "/app" both give "Default Web
                        // Site/app".
                        if (!this.ApplicationPath.StartsWith(@"/"))
                        {
                            strAppId.Append(@"/");
                        }
                        strAppId.Append(this.ApplicationPath);
                    }

                    // When both parts are empty, this yields an empty string, not null.
                    return strAppId.ToString();
                }
                else
                {
                    return this.m_strApplicationId;
                }
            }
            set
            {
                this.m_strApplicationId = value;
            }
        }

        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public string ApplicationPath { get; set; }

        [DataMember]
        public string PhysicalPath { get; set; }

        [DataMember]
        public string VirtualDirectoryPath { get; set; }

        [DataMember]
        public List<IISApplicationBinding> Bindings { get; set; }

        /// <summary>
        /// Excluded from the data contract; only this process's loaded configuration lives here.
        /// </summary>
        [IgnoreDataMember]
        public System.Configuration.Configuration WebConfig { get; set; }

        public string WebConfigPath
        {
            get
            {
                if (this.PhysicalPath != null)
                {
                    // For example, C:\inetpub\app becomes C:\inetpub\app\Web.config. A null
                    // PhysicalPath gives null.
                    return this.PhysicalPath + @"\Web.config";
                }

                return null;
            }
        }

        public override string ToString()
        {
            return String.Format("SiteName: {0}, ApplicationPath: {1}, PhysicalPath: {2}, VirtualDirectoryPath: {3}",
                                 this.SiteName, this.ApplicationPath, this.PhysicalPath, this.VirtualDirectoryPath);
        }
    }
}
