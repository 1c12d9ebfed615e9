/*
 * Plain row form of a remote action parameter, tied to its action by ActionId and, when set, to
 * the definition parameter it comes from, with a nullable Order.
 */
using System;

namespace Evtaria.Models.RemoteActions
{
    public class RemoteActionParameterInfo
    {
        public int Id { get; set; }

        public int ActionId { get; set; }

        public int? ActionDefinitionParameterId { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public RemoteParameterTypes Type { get; set; }

        public string DefaultValue { get; set; }

        public string[] Values { get; set; }

        public string ReferenceID { get; set; }

        public RemoteParameterOptions Options { get; set; }

        public int? Order { get; set; }
    }
}
