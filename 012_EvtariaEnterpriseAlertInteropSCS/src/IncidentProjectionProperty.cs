/*
 * Describes one incident projection property by its kind, name, whether several values are
 * possible, and its property object.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    using System;

    public class IncidentProjectionProperty
    {
        #region IncidentPropertyTypes
        [Flags]
        public enum IncidentPropertyTypes
        {
            Default = 0,
            AffectedService = 1,
            User = 2,
            /// <summary>
            /// Under [Flags], 3 equals AffectedService | User, so a HasFlag test for either 1 or 2
            /// is true for this value.
            /// </summary>
            AffectedServiceOwner = 3
        };
        #endregion

        #region Members
        public IncidentPropertyTypes IncidentPropertyType { get; set; }
        public string Name { get; set; }
        public bool MultipleValuesPossible { get; set; }
        public Emo Property { get; set; }

        #endregion
    }
}
