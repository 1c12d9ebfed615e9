/*
 * Defines an attribute that carries one name string, fixed at construction.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal
{
    using System;

    internal class ManagementPackInfo : Attribute
    {
        /// <summary>
        /// The private setter means only the constructor assigns it.
        /// </summary>
        public string Name { get; private set; }

        public ManagementPackInfo(string strName)
        {
            this.Name = strName;
        }
    }
}
