/*
 * Parses a selectItems element with a required type, an optional filter and a required collection
 * name. At run time it stores the items returned by OnActionSelectItems under that name in
 * args.GlobalCollections, where ForeachElement and GetItemCountElement read them.
 */
using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    public class SelectItemsElement : SpecificElement
    {
        public SelectItemsElement()
            : base(Types.SELECTITEMS)
        {
            
        }
        
        public string Type
        { get; set; }
        
        public string Filter
        { get; set; }
        
        public string Collection
        {
            get; set;
        }
        
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            base.Parse(node, variableScope);

            try
            {
                // A missing type attribute throws NullReferenceException here, which is reported
                // as VoiceXmlParseException.
                this.Type = node.Attributes["type"].Value;
            }
            catch (Exception)
            {
                throw new VoiceXmlParseException("Type of selectItems element could not be parsed.");
            }

            this.Filter =  node.Attributes["filter"]?.Value;

            // Reads the attribute's InnerText. A missing or empty collection attribute is rejected
            // just below.
            if (node.Attributes["collection"] != null)
            {
                Collection = node.Attributes["collection"].InnerText;
            }
            if (string.IsNullOrEmpty(Collection))
                throw new VoiceXmlParseException("An selectItems element needs a resultVar attribute.");
        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Overwrites any collection already stored under the same name, so running selectItems
            // again replaces earlier results.
            args.GlobalCollections[Collection] = args.ParserActions.OnActionSelectItems(this.Type, this.Filter);
        }
    }
}
