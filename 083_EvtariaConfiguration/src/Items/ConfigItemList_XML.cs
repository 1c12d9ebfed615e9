using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.XPath;
using Evtaria.Xml;

namespace Evtaria.Configuration.Items
{
    public partial class ConfigItemList
    {
        /// <summary>
        ///  xmlParamDescriptor
        /// </summary>
        /// <param name="strXMLParam"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement xmlElementParam)
        {
            // Uses the same element for both the descriptor and the member values.
            return this.Parse(xmlElementParam, xmlElementParam);
        }


        /// <summary>
        /// The descriptor is parsed from xmlParamDescriptor, while members come from
        /// xmlElementParam, which may be null.
        /// </summary>
        public bool Parse(XmlElement xmlElementParam, XmlElement xmlParamDescriptor)
        {
            //
            // Generic settings.
            if (!base.Parse(xmlParamDescriptor))
                return false;


            // Only the exact lowercase "true" enables load balancing.
            LoadBalancing = Attributes["loadBalancing"] == "true";


            string messageProcessing = Attributes["messageProcessing"];
            if( messageProcessing != null)
            {
                try
                {
                    // Case-insensitive; unknown names fall back to All.
                    MessageProcessing = (Common.Definitions.EnterpriseAlert.MessageProcessingType)Enum.Parse(typeof(Common.Definitions.EnterpriseAlert.MessageProcessingType), messageProcessing, true);
                }
                catch (Exception)
                {
                    MessageProcessing = Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending | Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving;
                }
            }


            //
            // Value / Members.
            //

            // (parse in any event, for fixing the report delivery receipt)

            if (xmlElementParam != null)
            {
                // Parse all members
                foreach (XmlNode key in xmlElementParam.SelectNodes("value/list_member"))
                {
                    if (key != null && key is XmlElement)
                    {
                        XmlElement element = key as XmlElement;
                        ConfigItemListMember def = new ConfigItemListMember(this, IsSubList);
                        if (def.Parse(element, ListDescriptor))
                        {
                            // A duplicate member id throws from Dictionary.Add.
                            Members.Add(def.ID, def);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Update the xml-configuraiton string in xmlElementParam with the ConfigParam values.
        /// 
        /// For the following configuration:
        ///     <value>
        ///         <list_member id="1" guid="RULE-B7B4-4478-AD1E-400640A71931">
        ///              <param name="edit" operation="1"> <value>1</value> </param>
        ///              <param name="..." operation="1">  <value>host02.example</value> </param>
        ///         </list_member>
        ///         <list_member id="2" guid="ROUTER-8CF2-4B1C-B407-81EC1843E011">
        ///              <param name="load" operation="0"> <value>405</value> </param>
        ///         </list_member>
        ///     </value>
        ///     
        ///   It will:
        ///     1) Update all ListMembers, whose id are present in Members with the current ListMember attribute values.
        ///     2) Delete all ListMembers within XML which are not present in Members with the attribute operation=delete
        ///     3) Create new list members with attribute operation=add for all keys in Members which are not present in the XML string.
        /// </summary>
        /// <param name="xmlElementParam"></param>
        /// <returns></returns>
        public bool UpdateXmlElement(XmlElement xmlElementParam)
        {
            // Writes Members back into the XML in three passes: update or mark existing nodes,
            // remove dropped sublist nodes, then append new members.
            XmlNodeList nodes = xmlElementParam.SelectNodes("value/list_member");

            //
            // Create a list from all keys in Members
            List<int> indices = new List<int>();
            List<int> indicesToRemove = new List<int>();
            {
                indices.AddRange(Members.Keys);
            }


            // Support for delivery receipt change
            int nLastIdUsed = 0;


            foreach (XmlNode node in nodes)
            {

                if ((node != null) && (node is XmlElement))
                {
                    XmlElement element = node as XmlElement;

                    // A "0" prefix makes a missing id parse as 0; non-numeric ids throw.
                    int id = Convert.ToInt32("0" + element.GetAttribute("id"));
                    if (this.Members.ContainsKey(id) == false)
                    {
                        if(IsSubList)
                        {
                            // For a subList it is OK to delete or update entries
                            indicesToRemove.Add(id);
                        }
                        else
                        {
                            // An existing operation attribute is kept as it is, so a member
                            // already marked stays unchanged.
                            XmlAttribute attrOperation = element.Attributes["operation"];
                            if (attrOperation == null)
                            {
                                attrOperation = element.OwnerDocument.CreateAttribute("operation");
                                attrOperation.Value = "delete";
                                element.Attributes.Append(attrOperation);
                            }
                        }
             
                    }
                    else
                    {
                        // The first failed member update stops the whole write with false; earlier
                        // changes stay in the XML.
                        if (this.Members[id].UpdateXmlElement(element, this.ListDescriptor) == false)
                        {
                            return false;
                        }
                    }

                    // Remove the id
                    indices.Remove(id);

                    // Tracks the highest id in the XML so new members get fresh ids above it.
                    if (nLastIdUsed < id)
                    {
                        nLastIdUsed = id;
                    }

                }
            }

            // Done after the loop so the node list being walked is not changed.
            foreach (int id in indicesToRemove)
            {
                XmlNode root = xmlElementParam.SelectSingleNode("value");
                if( root != null)
                {
                    XmlNode node = root.SelectSingleNode(String.Format("list_member[@id={0}]", id));
                    if( node != null)
                    {
                        root.RemoveChild(node);
                    }
                }
            }


            //
            // For the list members which are not yet in the XML string, need to be added.
            foreach (int keyToAdd in indices)
            {
                ConfigItemListMember memberToAdd = Members[keyToAdd];
                if (memberToAdd != null)
                {
                    // Get the XML document
                    XmlDocument docMaster = xmlElementParam.OwnerDocument;

                    //
                    XmlNode nodeValue = xmlElementParam.SelectSingleNode("value");
                    if (nodeValue == null)
                    {
                        nodeValue = xmlElementParam.AppendChild(docMaster.CreateElement("value"));
                    }

                    if (nodeValue == null)
                    {
                        return false;
                    }

                    //
                    XmlElement nodeListMember = docMaster.CreateElement("list_member");

                    {
                        XmlAttribute attrId = docMaster.CreateAttribute("id");
                        // New ids continue from the highest XML id, e.g. ids 1 and 4 present gives
                        // 5, 6, and not the member's own key.
                        attrId.Value = Convert.ToString(++nLastIdUsed);
                        nodeListMember.Attributes.Append(attrId);
                    }

                    {
                        XmlAttribute attrGuid = docMaster.CreateAttribute("guid");
                        attrGuid.Value = memberToAdd.ServiceId.ToString("D");
                        nodeListMember.Attributes.Append(attrGuid);
                    }

                    // We have to set the operation attribute to add only when we are on the top level
                    if( !IsSubList )
                    {
                        XmlAttribute attrOperation = docMaster.CreateAttribute("operation");
                        attrOperation.Value = "add";
                        nodeListMember.Attributes.Append(attrOperation);
                    }


                    foreach (string key in ListDescriptor.Keys)
                    {
                        // Create param
                        XmlElement nodeParam = docMaster.CreateElement("param");
                        {
                            XmlAttribute attrName = docMaster.CreateAttribute("name");
                            attrName.Value = key;
                            nodeParam.Attributes.Append(attrName);
                        }

                        // Check whether key is present in Creator.ConfigParams / Members to determine whether the iparam should be added / updated / deleted.
                        XmlElement nodeValue2 = docMaster.CreateElement("value");
                        {
                            // Check the ConfigParams identified by the keys
                            if (ListDescriptor[key].ValueType == ConfigItemBase.ValueTypes.List)
                            {
                                // Writes the sublist into the param element, not into nodeValue2,
                                // so an empty value element is appended after it.
                                ConfigItemList subList = memberToAdd.GetValueAsConfigItemList(key);
                                subList.UpdateXmlElement(nodeParam);
                            }
                            else
                            {
                                string strValue = memberToAdd.GetValue(key);
                                if (strValue == null)
                                {
                                    strValue = "";
                                }

                                if (ListDescriptor[key].ValueType == ConfigItemBase.ValueTypes.XML && strValue.Length > 0)
                                {
                                    try
                                    {
                                        nodeValue2.InnerXml = strValue;
                                    }
                                    catch (XmlException)
                                    {
                                        // Bad XML stops with false after earlier members were
                                        // already appended.
                                        return false;
                                    }
                                }
                                else
                                {
                                    nodeValue2.InnerText = strValue;
                                }
                            }

                        }
                        nodeParam.AppendChild(nodeValue2);


                        NameValueCollection attributes = memberToAdd.GetValueAttributes(key);
                        if( attributes != null)
                        {
                            foreach (string attr in attributes.AllKeys)
                            {
                                // Skipped because the name attribute is already set from the
                                // descriptor key.
                                if( attr == "name")
                                {
                                    continue;
                                }

                                XmlAttribute xmlAttribute = docMaster.CreateAttribute(attr);
                                xmlAttribute.Value = attributes[attr];
                                nodeParam.Attributes.Append(xmlAttribute);
                            }
                        }

                        nodeListMember.AppendChild(nodeParam);
                    }

                    nodeValue.AppendChild(nodeListMember);
                }
            }

            return true;
        }
    }
}
