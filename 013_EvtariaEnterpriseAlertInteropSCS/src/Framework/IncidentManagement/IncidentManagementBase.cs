/*
 * Helpers shared by incident controllers working against the management group held in the
 * DataContext. One stamps an object's LastModifiedSource with the Enterprise Alert source
 * enumeration without committing. Two others look an incident up by its Id property, either as a
 * type projection or as a plain object, building criteria XML with the Id escaped.
 */
using System;
using System.Linq;
using System.Security;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public abstract class IncidentManagementBase : ControllerBase
    {
        public IncidentManagementBase(DataContext context) : base(context)
        {
        }

        /// <summary>
        /// The enumeration is looked up on each call, and the value is set only on the in-memory
        /// object; the caller commits it, as Create does with Overwrite.
        /// </summary>
        protected void SetLastModifiedSourceToMMEA(EnterpriseManagementObject emo)
        {
            
            // > LastModifiedSource Enterprise Alert
            //--------------------------------------
            ManagementPackEnumeration mpeLastModifiedByMMEA = Context.Emg.EntityTypes.GetEnumeration(FrameworkConstants.IncidentSourceEnum_EnterpriseAlert, Context.ManagementPackEvtariaLib);

            // > Changed last modifed source to external
            emo[Context.ClassIncident, "LastModifiedSource"].Value = mpeLastModifiedByMMEA;

        }

        protected EnterpriseManagementObjectProjection GetIncidentObjectProjection(EnterpriseManagementObject emoIncident)
        {
            // The projection type is found by name in the incident management library pack, while
            // the criteria reference the incident pack by key token and version.
            ManagementPackTypeProjection mptpIncidentProjection = Context.Emg.EntityTypes.GetTypeProjection("System.WorkItem.Incident.ProjectionType", Context.ManagementPackIncidentManagementLibrary);
            // Single throws if the object carries no value, or more than one, whose type is named
            // "Id".
            string incidentId = emoIncident.Values.Single(p => p.Type.Name.Equals("Id")).Value.ToString();
            // The Id is escaped before it enters the XML, so "IR<1>" becomes "IR&lt;1&gt;" and
            // cannot break the criteria. Placeholders {0} and {1} bind the reference to the loaded
            // pack's key token and version.
            ObjectProjectionCriteria opcIncident = new ObjectProjectionCriteria(string.Format(@"
            <Criteria xmlns=""http://Microsoft.EnterpriseManagement.Core.Criteria/"">
            <Reference Id=""System.WorkItem.Incident.Library"" PublicKeyToken=""{0}"" Version=""{1}"" Alias=""IncidentManagement"" />
                <Expression>
                    <SimpleExpression>
                        <ValueExpressionLeft>
                            <Property>$Target/Property[Type='IncidentManagement!System.WorkItem.Incident']/Id$</Property>
                        </ValueExpressionLeft>
                        <Operator>Equal</Operator>
                        <ValueExpressionRight>
                            <Value>{2}</Value>
                        </ValueExpressionRight>
                    </SimpleExpression>
                </Expression>
            </Criteria>", Context.ManagementPackIncident.KeyToken, Context.ManagementPackIncident.Version.ToString(), SecurityElement.Escape(incidentId)), mptpIncidentProjection, Context.Emg);
            IObjectProjectionReader<EnterpriseManagementObject> opr = Context.Emg.EntityObjects.GetObjectProjectionReader<EnterpriseManagementObject>(opcIncident, ObjectQueryOptions.Default);
            // Zero matches and several matches both raise an exception naming the id, so a caller
            // gets exactly one projection or an error.
            if (opr.Count != 1)
            {
                throw new Exception("It was not possible to retrieve a unique incident object projection for incident: " + incidentId);
            }
            return opr.ElementAt(0);
        }

        public EnterpriseManagementObject GetIncidentById(string strId)
        {
            EnterpriseManagementObjectCriteria emoc = new EnterpriseManagementObjectCriteria(
                @"<Criteria xmlns=""http://Microsoft.EnterpriseManagement.Core.Criteria/"">" +
                    "<Expression>" +
                        "<SimpleExpression>" +
                            "<ValueExpressionLeft>" +
                                "<Property>$Target/Property[Type='System.WorkItem.Incident']/Id$</Property>" +
                            "</ValueExpressionLeft>" +
                            "<Operator>Equal</Operator>" +
                            "<ValueExpressionRight>" +
                                "<Value>" + SecurityElement.Escape(strId) + "</Value>" +
                            "</ValueExpressionRight>" +
                        "</SimpleExpression>" +
                    "</Expression>" +
                "</Criteria>", Context.ClassIncident, Context.ManagementPackIncident, Context.Emg);

            // Unlike the projection lookup, no count is checked here: ElementAt(0) throws when
            // nothing matches and returns the first object when several do.
            return Context.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(emoc, ObjectQueryOptions.Default).ElementAt(0);
        }

    }
}
