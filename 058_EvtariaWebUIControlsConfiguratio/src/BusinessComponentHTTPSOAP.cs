/*
 * Once the base class has loaded its source components, the members of the HttpClient
 * "WebRequesters" and HttpServer "WebHandlers" configuration lists are grouped into named
 * templates. Each member goes into the MM7 set or the plain HTTP/SOAP set, depending on the
 * protocol in its CommLink metadata. Each member's MM7 flag is recorded in a dictionary that lives
 * as long as the instance. The service-populated hook reads these flags and switches a service's
 * media type to Mms. The hook only sees flags from members already processed by
 * AddCommLinkMetaData.
 */
using System.Collections.Generic;
using Evtaria.Configuration.Items;
using Evtaria.Common.CommLinks;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// This class handles HTTP/SOAP - MM7 components.
    /// 
    /// The HttpClient and HttpServer configuration lists are grouped into templates, one set for MM7 definitions
    /// and one for regular HTTP/SOAP definitions. Services that contain an MM7 configuration list member are marked as MM7.
    /// </summary>
    public class BusinessComponentHTTPSOAP : BusinessComponent
    {
        public const string KEY_REQUESTHANDLER = "HttpRequestHandler";
        public const string KEY_REQUESTER = "HttpRequester";

        /// <summary>
        /// Keyed by group name. Both template sets are null until LoadSourceComponents runs, and
        /// each load replaces them.
        /// </summary>
        protected Dictionary<string, HTTPSOAPTemplate> m_MM7Templates;
        protected Dictionary<string, HTTPSOAPTemplate> m_HTTPSOAPTemplates;
        public Dictionary<string, HTTPSOAPTemplate> MM7Templates { get { return m_MM7Templates; } }
        public Dictionary<string, HTTPSOAPTemplate> HTTPSOAPTemplates { get { return m_HTTPSOAPTemplates; } }

        public override Evtaria.Common.Definitions.MediaType.MediaTypes MediaType { get { return Evtaria.Common.Definitions.MediaType.MediaTypes.Other; } }

        /// <summary>
        /// Keyed by the configuration list member object itself. The value is true when that
        /// member's metadata protocol was MM7.
        /// </summary>
        protected Dictionary<ConfigurationList.ConfigurationListMember,bool> m_dictMM7ConfigLists = new Dictionary<ConfigurationList.ConfigurationListMember,bool>();


        public BusinessComponentHTTPSOAP()
            : base()
        {
        }

        /// <summary>
        /// Files every member of the list under strListKey into a template, doing nothing if the
        /// component lacks that list. Example: member Name "A" with metadata Group "G1" and
        /// protocol "MM7" ends up as MM7Templates["G1"].WebRequestors["A"].
        /// </summary>
        protected void AddCommLinkMetaData(Component component, string strListKey, bool bRequestors)
        {
            if (component.ConfigurationLists.ContainsKey(strListKey))
            {
                foreach (ConfigurationList.ConfigurationListMember member in component.ConfigurationLists[strListKey].ListMembers.Values)
                {
                    ConfigItemGlobal cterm_name = member["Name"];
                    ConfigItemGlobal cterm_commlink = member["CommLinkMetaData"];

                    string strGroup = cterm_name.Value;
                    bool bIsMM7 = false;
                    CommLinkMetaData metadata = null;
                    // With empty metadata, the group stays the member's Name, the member counts as
                    // non-MM7, and null is stored as its metadata.
                    if (cterm_commlink.Value != string.Empty)
                    {
                        metadata = CommLinkMetaData.FromXML(cterm_commlink.Value);
                        strGroup = metadata.Group;
                        // String.Equals here is ordinal and case-sensitive, so only the exact text
                        // "MM7" selects the MM7 set.
                        if (metadata.ProtocolName.Equals("MM7"))
                        {
                            bIsMM7 = true;
                        }
                    }

                    // A template is created the first time its group appears, so members that
                    // share a group land in one template.
                    HTTPSOAPTemplate ittemplate = null;
                    if (bIsMM7)
                    {
                        if (!MM7Templates.ContainsKey(strGroup))
                        {
                            ittemplate = new HTTPSOAPTemplate(strGroup);
                            MM7Templates.Add(strGroup, ittemplate);
                        }
                        else
                        {
                            ittemplate = MM7Templates[strGroup];
                        }
                    }
                    else
                    {
                        if (!HTTPSOAPTemplates.ContainsKey(strGroup))
                        {
                            ittemplate = new HTTPSOAPTemplate(strGroup);
                            HTTPSOAPTemplates.Add(strGroup, ittemplate);
                        }
                        else
                        {
                            ittemplate = HTTPSOAPTemplates[strGroup];
                        }
                    }
                                                    
                    // mark the member as mm7 or regular http
                    m_dictMM7ConfigLists[member] = bIsMM7;

                    // Entries are keyed by the member Name, not the group. With a duplicate name
                    // in the same template, the first member's metadata is kept and later ones are
                    // skipped.
                    if (bRequestors)
                    {
                        if (!ittemplate.WebRequestors.ContainsKey(cterm_name.Value))
                        {
                            ittemplate.WebRequestors.Add(cterm_name.Value, metadata);
                        }
                    }
                    else
                    {
                        if (!ittemplate.WebHandlers.ContainsKey(cterm_name.Value))
                        {
                            ittemplate.WebHandlers.Add(cterm_name.Value, metadata);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the source components and builds the HTTP/SOAP and MM7 templates from the
        /// HttpClient and HttpServer configuration lists.
        /// </summary>
        protected override bool LoadSourceComponents(bool bRequestAlways)
        {
            // The base load runs first so that Components and ComponentStatus reflect the new
            // load. The templates are reset afterwards, so they stay empty when the status is not
            // OK.
            bool bRet = base.LoadSourceComponents(bRequestAlways);

            m_HTTPSOAPTemplates = new Dictionary<string, HTTPSOAPTemplate>();
            m_MM7Templates = new Dictionary<string, HTTPSOAPTemplate>();


            if (this.ComponentStatus == ComponentStatus.OK)
            {
                foreach (Component backendComponent in this.Components)
                {
                    // Names are matched exactly. Any component other than HttpClient or HttpServer
                    // contributes nothing.
                    if (backendComponent.ComponentName.Equals("HttpClient"))
                    {
                        this.AddCommLinkMetaData(backendComponent, "WebRequesters", true);
                    }
                    else if (backendComponent.ComponentName.Equals("HttpServer"))
                    {
                        this.AddCommLinkMetaData(backendComponent, "WebHandlers", false);
                    }         
                }
            }

            return bRet;
        }

        /// <summary>
        /// Stops at the first member flagged MM7. If no member is recorded or flagged, the media
        /// type left by the base handler is unchanged.
        /// </summary>
        protected override void OnBusinessComponentServicePopulated(BusinessComponent businessComponent, BusinessComponentService businesComponentService)
        {
            base.OnBusinessComponentServicePopulated(businessComponent, businesComponentService);
            foreach (ConfigurationList.ConfigurationListMember member in businesComponentService.ConfigurationListMembers)
            {
                // mark the service request, if one of its config list members is an MM7.
                if (m_dictMM7ConfigLists.ContainsKey(member) && m_dictMM7ConfigLists[member])
                {
                    businesComponentService.MediaType = Evtaria.Common.Definitions.MediaType.MediaTypes.Mms;
                    break;
                }
            }
        }

        /// <summary>
        /// Holds one group's requesters and handlers, each mapped from member name to its metadata,
        /// or to null when the member had none.
        /// </summary>
        public class HTTPSOAPTemplate
        {
            public string TemplateName { get; private set; }
            public Dictionary<string, CommLinkMetaData> WebRequestors { get { return m_webRequestors; } }
            public Dictionary<string, CommLinkMetaData> WebHandlers { get { return m_webHandlers; } }

            protected Dictionary<string, CommLinkMetaData> m_webRequestors = new Dictionary<string, CommLinkMetaData>();
            protected Dictionary<string, CommLinkMetaData> m_webHandlers = new Dictionary<string, CommLinkMetaData>();
            public HTTPSOAPTemplate(string strTemplateName)
            {
                TemplateName = strTemplateName;
            }
        }
    }
}
