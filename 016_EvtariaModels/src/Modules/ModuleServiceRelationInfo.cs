/*
 * Pairs one module service with a related one, each given by service, module and string ids, plus
 * a relation type and integer options.
 */
namespace Evtaria.Models.Modules
{
    public class ModuleServiceRelationInfo
    {
        public int ModuleServiceID { get; set; }

        public int ModuleID { get; set; }

        public string ServiceID { get; set; }

        public int RelatedModuleServiceID { get; set; }

        public int RelatedModuleID { get; set; }

        public string RelatedServiceID { get; set; }

        public ModuleServiceRelationTypes RelationType { get; set; }

        public int Options { get; set; }

        /// <summary>
        /// Shows only this side's ServiceID, or empty when it is null.
        /// </summary>
        public override string ToString()
        {
            return ServiceID ?? "";
        }
    }
}
