/*
 * Repeats its children once for each item of a named global collection. For each item it asks the
 * parser actions for that item's variables and exposes them as name.key in the caller's scope. The
 * loop ends early when the children return a next target. The special <<BREAK>> target ends the
 * loop without being passed up. Item selection is cleaned up after the loop.
 */
using Evtaria.Common;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;

namespace Evtaria.Telephony.VoiceXml
{
    public class ForeachElement : CommonElement
    {
        public string ItemName { get; set; }
        public string Collection { get; set; }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            // Defaults to item, so children can refer to item.key without a name attribute.
            ItemName = node.Attributes["name"]?.Value;
            if (string.IsNullOrWhiteSpace(ItemName))
                ItemName = "item";

            try
            {
                Collection = node.Attributes["in"].Value;
            }
            catch (System.Exception)
            {
                throw new VoiceXmlParseException("Collection name (attribute in) of foreach element could not be parsed.");
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            IList collection = args.GlobalCollections[this.Collection];
            // A null or empty collection returns at once, before the cleanup call is reached.
            if (collection == null || collection.Count == 0)
                return null;

            string nextStep = null;
            for (int i = 0; i < collection.Count; i++)
            {
                // An item whose variables come back null is skipped without running the children.
                var itemVars = args.ParserActions.OnActionSelectItem(collection[i], i);

                if(itemVars != null)
                {
                    // For example, ItemName item and key phone set item.phone. Values left from an
                    // earlier item remain for any keys the current item lacks.
                    foreach (var key in itemVars.AllKeys)
                        colLocalVars[ItemName + "." + key] = itemVars[key];

                    // Each iteration copies the updated caller scope into this element's scope
                    // again before the children run.
                    nextStep = base.RunAndReturnNext(args, colLocalVars);
                    if (!string.IsNullOrEmpty(nextStep))
                        break;
                }
            }

            // <<BREAK>> only stops this loop. Any other target is returned to the parent.
            if (nextStep == "<<BREAK>>")
                nextStep = null;

            args.ParserActions.OnActionCleanupItemSelection();
            return nextStep;
        }
    }
}
