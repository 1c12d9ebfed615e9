/*
 * Shared Service Manager helpers for incident controllers, using the data context's connection and
 * management packs. One stamps an incident object with the Enterprise Alert source as last
 * modified source. Two look an incident up by its work item id, one returning the plain object and
 * the other the incident type projection. Both lookups build XML criteria that compare the
 * incident's Id property with the given value.
 */
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;
using System;
using System.Linq;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public abstract class IncidentManagementBase : ControllerBase
    {
        public IncidentManagementBase(DataContext context) : base(context) { }


        /// <summary>
        /// Sets the value only on the object in memory; the caller commits it, as
        /// CreateableIncident does with Overwrite.
        /// </summary>
        protected void SetLastModifiedSourceToMMEA(EnterpriseManagementObject emo)
        {
            var emoValue = Context.Emg.EntityTypes.GetEnumeration("IncidentSourceEnum.EnterpriseAlert", Context.ManagementPackEvtariaLib);
            emo[Context.ClassIncident, "LastModifiedSource"].Value = emoValue;
        }

        protected EnterpriseManagementObjectProjection GetIncidentObjectProjection(EnterpriseManagementObject emoIncident)
        {
            var managementPackTypeProjection = Context.Emg.EntityTypes.GetTypeProjection("System.WorkItem.Incident.ProjectionType", Context.ManagementPackIncidentManagementLibrary);
            // Single throws unless exactly one value of the object has a type named Id.
            string strIncidentId = emoIncident.Values.Single(p => p.Type.Name.Equals("Id")).Value.ToString();

            // The reference uses the key token and version of the context's incident pack, so the
            // alias IncidentManagement resolves to that loaded pack.
            var projectionCriteria = new ObjectProjectionCriteria(
                string.Format(
                     @"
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
            </Criteria>",
                Context.ManagementPackIncident.KeyToken, Context.ManagementPackIncident.Version, strIncidentId),
        managementPackTypeProjection, Context.Emg);

            var projectionReader = Context.Emg.EntityObjects.GetObjectProjectionReader<EnterpriseManagementObject>(projectionCriteria, Microsoft.EnterpriseManagement.Common.ObjectQueryOptions.Default);
            // Zero matches and several matches both raise an exception naming the id, so a caller
            // gets exactly one projection or an error.
            if (projectionReader.Count != 1)
            {
                throw new Exception("It was not possible to retrieve a unique incident object projection for incident: " + strIncidentId);
            }

            return projectionReader.ElementAt(0);
        }

        public EnterpriseManagementObject GetIncidentById(string strId)
        {
            // SecurityElement.Escape turns characters such as < and & into XML entities, so the id
            // cannot break the criteria XML.
            var objectCriteria
    = new EnterpriseManagementObjectCriteria(
        string.Format("<Criteria xmlns=\"http://Microsoft.EnterpriseManagement.Core.Criteria/\"><Expression><SimpleExpression><ValueExpressionLeft><Property>$Target/Property[Type='System.WorkItem.Incident']/Id$</Property></ValueExpressionLeft><Operator>Equal</Operator><ValueExpressionRight><Value>{0}</Value></ValueExpressionRight></SimpleExpression></Expression></Criteria>", System.Security.SecurityElement.Escape(strId)),
                    Context.ClassIncident, Context.ManagementPackIncident, Context.Emg);

            // ElementAt(0) throws when nothing matches and returns the first object when several
            // do.
            return Context.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(objectCriteria, ObjectQueryOptions.Default).ElementAt(0);
        }
    }
}
