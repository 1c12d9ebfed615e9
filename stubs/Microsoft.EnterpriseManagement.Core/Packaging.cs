// Stands in for the System Center Service Manager SDK's management pack bundles
// (Microsoft.EnterpriseManagement.Packaging). The stand-in's bundle file is plain XML: a
// ManagementPackBundle element holding the packs' ManagementPack elements.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.EnterpriseManagement.Configuration;

namespace Microsoft.EnterpriseManagement.Packaging
{
    public class ManagementPackBundle
    {
        internal ManagementPackBundle(IList<ManagementPack> managementPacks)
        {
            ManagementPacks = managementPacks;
        }

        public IList<ManagementPack> ManagementPacks { get; private set; }
    }

    public class ManagementPackBundleReader
    {
        internal ManagementPackBundleReader()
        {
        }

        public ManagementPackBundle Read(string strFilePath, EnterpriseManagementGroup managementGroup)
        {
            var packs = new List<ManagementPack>();
            foreach (XElement pack in XDocument.Load(strFilePath).Root.Elements("ManagementPack"))
            {
                string strPackFile = Path.GetTempFileName();
                try
                {
                    pack.Save(strPackFile);
                    packs.Add(new ManagementPack(strPackFile));
                }
                finally
                {
                    File.Delete(strPackFile);
                }
            }
            return new ManagementPackBundle(packs);
        }
    }

    public static class ManagementPackBundleFactory
    {
        public static ManagementPackBundleReader CreateBundleReader()
        {
            return new ManagementPackBundleReader();
        }
    }
}
