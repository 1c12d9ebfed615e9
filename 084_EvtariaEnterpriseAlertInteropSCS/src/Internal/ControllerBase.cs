using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client;
using System;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;
using System.ComponentModel;
using Evtaria.EnterpriseAlert.Interop.ITSM;
using Microsoft.EnterpriseManagement.Configuration;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal
{
    /// <summary>
    /// Base class for the different controllers. holds all the basic functionality
    /// </summary>
    public abstract class ControllerBase
    {
        private DataContext m_DataContext;

        protected DataContext Context
        {
            get
            {
                return m_DataContext;
            }
        }

        /// <summary>
        /// Creates the controller on top of a data context
        /// </summary>
        /// <param name="context">Reference to the DataContext: The DataContext holds all classes, relationships, management packs etc</param>
        public ControllerBase(DataContext context)
        {
            m_DataContext = context;
        }

        /// <summary>
        /// gets properties out of an emo as a NameValueCollection
        /// </summary>
        /// <param name="emo">SCSM Object</param>
        /// <returns>Value Collection</returns>
        protected NameValueCollection GetEmoProperties(EnterpriseManagementObject emo)
        {
            return GetEmoProperties(emo, false);
        }

        /// <summary>
        /// gets properties out of an emo as a NameValueCollection
        /// </summary>
        /// <param name="emo">SCSM Object</param>
        /// <param name="bFormatValues">true, if enumeration display strings should be used, else false</param>
        /// <returns>Value Collection</returns>
        protected NameValueCollection GetEmoProperties(EnterpriseManagementObject emo, bool bFormatValues)
        {
            NameValueCollection nvcRet = new NameValueCollection();

            foreach (var emso in emo.Values)
            {
                if (emso != null)
                {
                    string strValue = string.Empty;

                    if (emso.Value != null)
                    {
                        // must explicitly convert DateTime objects before they are being written to a NameValueCollection
                        if (emso.Value is DateTime)
                        {
                            // A fixed, culture-independent format keeps dates readable the same
                            // way on every machine; ToString alone would follow the current
                            // culture.
                            strValue = (emso.Value as DateTime?).Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else // others can be converted by simply calling .ToString().
                        {
                            strValue = emso.Value.ToString();
                        }
                    }

                    // Enumeration values are only reformatted when the caller asks for it;
                    // otherwise the raw text form is kept, so the same property can be read either
                    // way.
                    if (bFormatValues && emso.Type.Type == ManagementPackEntityPropertyTypes.@enum) // the property is an ENUM!
                    {
                        string strValueToFormat = strValue;

                        // Keeps only the part after the last dot as the fallback, so
                        // "Foo.Bar.Active" falls back to "Active"; a value ending in a dot is kept
                        // whole, so the substring is never empty.
                        if (strValue.Contains('.') && !strValue.EndsWith(".")) // remove everything before the last '.'
                        {
                            strValueToFormat = strValue.Substring(strValue.LastIndexOf('.') + 1);
                        }

                        strValue = TryGetEnumerationDisplayString(emso, strValueToFormat);
                    }

                    // Add appends rather than replaces, so a repeated property name gives one key
                    // with several comma-joined values.
                    nvcRet.Add(emso.Type.Name, strValue);
                }
            }

            return nvcRet;
        }

        /// <summary>
        /// Writes the display string of an emso as a string
        /// </summary>
        /// <param name="emso">SCSM Enumeration Type</param>
        /// <param name="strDesiredReturnValueOnFailure">String to write if the Enumeration Type couldn't be enumerated as a string</param>
        protected string TryGetEnumerationDisplayString(EnterpriseManagementSimpleObject emso, string strDesiredReturnValueOnFailure)
        {
            try
            {
                // If the value is not a ManagementPackEnumeration the cast gives null and the
                // property read throws, which lands in the catch and returns the fallback text.
                return (emso.Value as ManagementPackEnumeration).DisplayName;
            }
            catch
            {
                return strDesiredReturnValueOnFailure;
            }
        }

        /// <summary>
        /// Establishes the name of the SCSM Log Enumeration Type 
        /// </summary>
        /// <returns>Type string</returns>
        protected string GetAnnotationEnumType(Annotation annotation)
        {
            // The result is only a valid name if the annotation type's text matches an entry under
            // System.WorkItem.ActionLogEnum.
            return string.Format("System.WorkItem.ActionLogEnum.{0}", annotation.Type.ToString());
        }

        /// <summary>
        /// finds the domain user object with the given user name
        /// </summary>
        /// <param name="strUsername">user name to look for</param>
        /// <returns>the first matching user, or null</returns>
        protected EnterpriseManagementObject GetEmoDomainUser(string strUsername)
        {
            EnterpriseManagementObjectCriteria eomCriteria = new EnterpriseManagementObjectCriteria(string.Format(
                @"<Criteria xmlns=""http://Microsoft.EnterpriseManagement.Core.Criteria/"">
                    <Expression>
                        <SimpleExpression>
                            <ValueExpressionLeft>
                            <Property>$Target/Property[Type='System.Domain.User']/UserName$</Property>
                            </ValueExpressionLeft>
                            <Operator>Equal</Operator>
                            <ValueExpressionRight>
                            <Value>{0}</Value>
                            </ValueExpressionRight>
                        </SimpleExpression>
                    </Expression>
                </Criteria>", System.Security.SecurityElement.Escape(strUsername)), Context.ClassDomainUsers, Context.ManagementPackSystem, Context.Emg);

            IObjectReader<EnterpriseManagementObject> eomDomainUser = Context.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(eomCriteria, ObjectQueryOptions.Default);

            // When several users share the name, only the first one read is returned; no match
            // gives null.
            if (eomDomainUser.Count > 0)
                return eomDomainUser.ElementAt(0);

            return null;
        }
    }
}
