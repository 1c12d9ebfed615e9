/*
 * Attribute that carries a management pack name, set once in its constructor and read through
 * Name.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal
{
    internal class ManagementPackInfo : Attribute
    {
        public string Name { get; private set; }

        public ManagementPackInfo(string strName)
        {
            this.Name = strName;
        }
    }
}
