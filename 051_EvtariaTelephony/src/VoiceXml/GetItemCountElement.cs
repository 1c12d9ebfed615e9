/*
 * Stores an item count in a local variable. The count comes from a named global collection when
 * collection is set, and otherwise from the parser actions using type and filter. Parse requires
 * resultVar and at least one of type or collection.
 */
using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    public class GetItemCountElement : SpecificElement
    {
        public GetItemCountElement()
            : base(Types.GETITEMCOUNT)
        {
        }
        
        public string Type
        { get; set; }
        
        public string Filter
        { get; set; }
        
        public string ResultVar
        { get; set; }

        public string Collection
        { get; set; }

        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            base.Parse(node, variableScope);

            Type = node.Attributes["type"]?.Value;
            Collection = node.Attributes["collection"]?.Value;
            Filter =  node.Attributes["filter"]?.Value;
            ResultVar = node.Attributes["resultVar"]?.Value;
            // Only one of type and collection is needed; if both are empty the element is
            // rejected.
            if (string.IsNullOrEmpty(Type) && string.IsNullOrEmpty(Collection))
                throw new VoiceXmlParseException("An getItemCount element needs a Type or Collection attribute.");
            if (string.IsNullOrEmpty(ResultVar))
                throw new VoiceXmlParseException("An getItemCount element needs a resultVar attribute.");
        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            if (!string.IsNullOrEmpty(Collection))
                colLocalVars[ResultVar] = args.GlobalCollections[Collection]?.Count.ToString() ?? "0";
            else
                colLocalVars[ResultVar] = args.ParserActions.OnActionGetItemCount(Type, Filter).ToString();
        }
    }
}
