/*
 * Serializable description of a connector type: load type, names, type name, file path and whether
 * a license is needed; ToString prints the name and type name.
 */
using System;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes
{
    [Serializable]
    public class ConnectorTypeInfo
    {
        public ConnectorLoadTypes LoadType { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string TypeName { get; set; }
        public string FilePath { get; set; }
        public bool LicenseRequired { get; set; }

        public override string ToString()
        {
            return $"{Name}, {TypeName}";
        }
    }
}
