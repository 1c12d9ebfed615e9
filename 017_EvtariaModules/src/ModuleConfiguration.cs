/*
 * Maps configuration between the mm_message/mm_config XML of a CXMLMessage, a dictionary of
 * ModuleConfigParam keyed by parameter name, and objects whose properties carry configuration
 * attributes or that are ConfigObject instances. FromConfigMessage fills the dictionary, which
 * WriteObjectProperties then copies onto objects. ReadObjectProperties fills it from objects, and
 * ToConfigMessage writes it back into the existing param elements. Lists are parameters whose
 * value is a dictionary of numbered members, each with its own parameter dictionary, so most
 * methods recurse. Encrypted values use a key store RSA key, which the ReEncrypt methods swap for
 * a caller's key and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using Evtaria.Common.Conversion;
using Evtaria.Common.Reflection;
using Evtaria.Common.Security;
using Evtaria.Modules.Configuration;
using Evtaria.Xml;

namespace Evtaria.Modules
{
    /// <summary>
    /// service module configuration handler
    /// this class takes an XML config formatted according to the web service configuration format and extends it to allow lists of config objects and to allow hierachical types, marked with custom attributes 
    /// system configuration: a dictionary of dictionary of ModuleConfigParams: key = config key name, value = dictionary with key modulename and value ModuleConfigParam
    /// </summary>
    public class ModuleConfiguration
    {
        /// <summary>
        /// Top-level parameters keyed by their name attribute. A value is either scalar data or,
        /// for LIST parameters, a Dictionary&lt;int, ModuleConfigListMember&gt; keyed by member ID.
        /// GetModuleConfigList tells the two apart by the stored Type. Some methods add entries
        /// through the field directly and others through the ConfigParams property; both reach the
        /// same dictionary.
        /// </summary>
        private Dictionary<string, ModuleConfigParam> m_dictConfigParams = new Dictionary<string, ModuleConfigParam>();
        private Dictionary<string, ModuleConfigParam> ConfigParams
        {
            get { return m_dictConfigParams; }
            set { m_dictConfigParams = value; }
        }

        /// <summary>
        /// reads the output from a service module operation GetConfig into this instance being able to be written to the object with config props eg. by WriteObjectProperties()
        /// </summary>
        /// <param name="xmlMessage">a configuration xml returned by GetServiceModuleConfig() or returned by GetConfig()</param>
        public void FromConfigMessage(CXMLMessage xmlMessage)
        {
            // Only direct param children of mm_config are read. Each one acts as its own
            // descriptor, so its default attribute and its value/list_descriptor block come from
            // the same element that holds the value.
            foreach (XmlNode node in xmlMessage.GetXmlDocument().SelectNodes("mm_message/mm_config/param"))
            {
                if (node != null && node is XmlElement)
                {
                    // The type attribute is required: a param without one fails here with a
                    // NullReferenceException.
                    ModuleConfigParam configParam = GetModuleConfigParam(node as XmlElement, node.Attributes["type"].Value, node as XmlElement);
                    // Dictionary.Add throws ArgumentException on a repeated name. That happens for
                    // duplicate params in one message and for a second call on the same instance.
                    ConfigParams.Add(configParam.Name, configParam);
                }
            }
        }

        /// <summary>
        /// Builds one ModuleConfigParam from a param element. xmlConfigParam supplies the value,
        /// and xmlConfigParamDescriptor supplies the default and the list layout. At the top level
        /// both are the same element; for list items the descriptor is the matching list_descriptor
        /// entry. LIST parameters recurse into each member's params, using the descriptor's types.
        /// </summary>
        private ModuleConfigParam GetModuleConfigParam(XmlElement xmlConfigParam, string strParamType, XmlElement xmlConfigParamDescriptor)
        {
            // Type names are matched upper-cased, so type="list" and type="List" both take the
            // list branch. The upper-cased name is the one passed to ModuleConfigParam.
            strParamType = strParamType.ToUpper();
            string strName = xmlConfigParam.Attributes["name"].Value;
            if (strParamType == "LIST")
            {
                Dictionary<int, ModuleConfigListMember> dictListMembers = new Dictionary<int, ModuleConfigListMember>();
                foreach (XmlNode memberNode in xmlConfigParam.SelectNodes("value/list_member"))
                {
                    // Each member needs an integer id attribute. A missing one gives a
                    // NullReferenceException and a non-numeric one a FormatException. A repeated
                    // id makes the Add further down throw.
                    int nID = Int32.Parse(memberNode.Attributes["id"].Value);
                    // Missing operation and guid attributes become empty strings;
                    // OperationFromString decides what an empty operation means.
                    string strModifyOperation = memberNode.Attributes["operation"] == null ? "" : memberNode.Attributes["operation"].Value;
                    string strServiceGuid = memberNode.Attributes["guid"] == null ? "" : memberNode.Attributes["guid"].Value;
                    ModuleConfigListMember listMember = new ModuleConfigListMember();
                    listMember.ID = nID;
                    listMember.ServiceID = strServiceGuid;
                    listMember.OperationFromString(strModifyOperation);
                    foreach (XmlNode itemNode in memberNode.SelectNodes("param"))
                    {
                        if (itemNode != null && itemNode is XmlElement)
                        {
                            string strItemName = itemNode.Attributes["name"].Value;
                            // The item's type comes from the descriptor entry of the same name.
                            // Items with no descriptor entry are dropped, so a member holds only
                            // parameters the descriptor declares.
                            XmlNode itemTypeNode = xmlConfigParamDescriptor.SelectSingleNode($"value/list_descriptor/param[@name='{strItemName}']");
                            if (itemTypeNode != null)
                            {
                                string strItemTypeName = itemTypeNode.Attributes["type"]?.Value;
                                // A descriptor entry without a type attribute is treated as
                                // STRING.
                                if (String.IsNullOrEmpty(strItemTypeName)) strItemTypeName = "STRING";
                                // Passing the descriptor entry as the new descriptor lets a nested
                                // list find its own list_descriptor under that entry's value
                                // element.
                                ModuleConfigParam itemConfigParam = GetModuleConfigParam(itemNode as XmlElement, strItemTypeName, itemTypeNode as XmlElement);
                                listMember.ConfigParams.Add(itemConfigParam.Name, itemConfigParam);
                            }
                        }
                    }
                    dictListMembers.Add(nID, listMember);
                }
                return new ModuleConfigParam(strName, strParamType, dictListMembers);
            }
            else
            {
                string strValue = "";
                string strDefaultValue = "";

                // A missing default attribute leaves the default as an empty string.
                if (xmlConfigParamDescriptor != null)
                {
                    XmlNode defaultNode = xmlConfigParamDescriptor.Attributes["default"];
                    if (defaultNode != null)
                    {
                        strDefaultValue = defaultNode.Value;
                    }
                }

                // A param without a value child makes the next line throw a
                // NullReferenceException.
                XmlElement valueNode = xmlConfigParam.SelectSingleNode("value") as XmlElement;
                // XML, XSL and KEYVALUELIST keep their markup by reading InnerXml. Every other
                // type reads InnerText, so child markup inside a plain value is flattened to its
                // text. SetValueToXMLConfigParam writes using the same split.
                if (strParamType == "XML" || strParamType == "XSL" || strParamType == "KEYVALUELIST") strValue = valueNode.InnerXml;
                else strValue = valueNode.InnerText;

                // re-encrypted="1" on the value element restores the ReEncrypted flag set by
                // ReEncryptSecureParamsToCSP. This lets the flag survive a round trip through the
                // XML.
                ModuleConfigParam configParam = new ModuleConfigParam(strName, strParamType, strValue, strDefaultValue)
                {
                    ReEncrypted = valueNode.GetAttribute("re-encrypted") == "1"
                };
                return configParam;
            }
        }

        /// <summary>
        /// writes this ModuleConfiguration instance into the inputted XML config (which is passed as out parameter) 
        /// filling in the config parameters too
        /// </summary>
        /// <param name="xmlMessage">input/output config object.</param>
        public void ToConfigMessage(CXMLMessage xmlMessage)
        {
            // Writes only into params already present in the message. Dictionary entries without a
            // matching param element are not added, and param elements without a dictionary entry
            // keep their current value.
            foreach (XmlNode node in xmlMessage.GetXmlDocument().SelectNodes("mm_message/mm_config/param"))
            {
                if (node != null && node is XmlElement)
                {
                    // The element again serves as its own descriptor, as in FromConfigMessage.
                    SetValueToXMLConfigParam(node as XmlElement, ConfigParams, node.Attributes["type"].Value, node as XmlElement);
                }
            }
        }

        /// <summary>
        /// Writes one parameter into its XML element, creating a value child when missing. For LIST
        /// parameters it finds or creates a list_member for each stored member ID and a param for
        /// each descriptor item, then recurses with the item's type. For other types it writes the
        /// stored value and sets or removes the re-encrypted flag. dictConfigParams is either the
        /// top-level dictionary or one member's own.
        /// </summary>
        private void SetValueToXMLConfigParam(XmlElement xmlConfigParam, IDictionary<string, ModuleConfigParam> dictConfigParams, string strParamType, XmlElement xmlConfigParamDescriptor)
        {
            XmlNode valueNode = xmlConfigParam.SelectSingleNode("value");
            XmlElement valueElement = null;
            if (valueNode != null && valueNode is XmlElement) valueElement = valueNode as XmlElement;
            else
            {
                valueElement = xmlConfigParam.OwnerDocument.CreateElement("value");
                xmlConfigParam.AppendChild(valueElement);
            }

            strParamType = strParamType.ToUpper();
            string strName = xmlConfigParam.Attributes["name"].Value;
            if (strParamType == "LIST")
            {
                // A LIST param with no stored list, or whose stored value is not a member
                // dictionary, is left untouched.
                Dictionary<int, ModuleConfigListMember> dictModuleListMembers = GetModuleConfigList(dictConfigParams, strName);
                if (dictModuleListMembers != null)
                {
                    foreach (ModuleConfigListMember moduleListMember in dictModuleListMembers.Values)
                    {
                        // Members are matched by id. XML members whose id is not stored stay as
                        // they are, so this path never removes list members.
                        XmlNode listMemberNode = valueElement.SelectSingleNode($"list_member[@id='{moduleListMember.ID}']");
                        XmlElement listMemberElement = null;
                        if (listMemberNode != null && listMemberNode is XmlElement) listMemberElement = listMemberNode as XmlElement;
                        else
                        {
                            // A new list_member gets only an id attribute; no guid or operation is
                            // written for it.
                            listMemberElement = xmlConfigParam.OwnerDocument.CreateElement("list_member");
                            valueElement.AppendChild(listMemberElement);
                            XmlAttribute attributeID = xmlConfigParam.OwnerDocument.CreateAttribute("id");
                            attributeID.Value = moduleListMember.ID.ToString();
                            listMemberElement.Attributes.Append(attributeID);
                        }
                        // The descriptor, not the stored member, decides which items are written,
                        // so every declared item ends up in the XML even when the member lacks it.
                        // The descriptor's type attribute must be present here.
                        foreach (XmlNode xmlItemNode in xmlConfigParamDescriptor.SelectNodes("value/list_descriptor/param"))
                        {
                            string strItemName = xmlItemNode.Attributes["name"].Value;
                            string strItemType = xmlItemNode.Attributes["type"].Value;
                            ModuleConfigParam moduleItemNode = null;
                            // A missing item is created from the descriptor default and stored
                            // back into the member's dictionary. This call therefore changes the
                            // in-memory configuration as well as the XML.
                            if (moduleListMember.ConfigParams.ContainsKey(strItemName)) moduleItemNode = moduleListMember.ConfigParams[strItemName];
                            else
                            {
                                //if the config parameter is not available create it. Get the default value from the xmlnode and insert it: <param name="xxx" sync="0" default="50"/>
                                XmlAttribute defaultAttribute = xmlItemNode.Attributes["default"]; //get default value from descriptor
                                moduleItemNode = new ModuleConfigParam(strItemName, strItemType, defaultAttribute != null ? defaultAttribute.Value : string.Empty);
                                moduleListMember.ConfigParams[strItemName] = moduleItemNode;
                            }
                            XmlNode itemParamNode = listMemberElement.SelectSingleNode($"param[@name='{moduleItemNode.Name}']");
                            XmlElement itemParamElement = itemParamNode as XmlElement;
                            if (itemParamNode == null)
                            {
                                itemParamElement = xmlConfigParam.OwnerDocument.CreateElement("param");
                                listMemberElement.AppendChild(itemParamElement);
                                XmlAttribute attributeName = xmlConfigParam.OwnerDocument.CreateAttribute("name");
                                attributeName.Value = moduleItemNode.Name;
                                itemParamElement.Attributes.Append(attributeName);
                            }
                            // The recursion receives the member's dictionary, so the non-list
                            // branch finds the item by name there.
                            SetValueToXMLConfigParam(itemParamElement, moduleListMember.ConfigParams, strItemType, xmlItemNode as XmlElement);
                        }
                    }
                }
            }
            else
            {
                // Parameters with no stored entry keep whatever value the XML already holds.
                if (dictConfigParams.ContainsKey(strName))
                {
                    // The text form comes from ModuleConfigParam.ToString, called with the type
                    // name taken from the XML.
                    string strValue = dictConfigParams[strName].ToString(strParamType);
                    if (strParamType == "XML" || strParamType == "XSL" || strParamType == "KEYVALUELIST") valueElement.InnerXml = strValue;
                    else valueElement.InnerText = strValue;
                    // The attribute mirrors the ReEncrypted flag. Removing it when the flag is
                    // clear keeps an old flag from a previous round trip out of the message.
                    if (dictConfigParams[strName].ReEncrypted)
                        valueElement.SetAttribute("re-encrypted", "1");
                    else
                        valueElement.RemoveAttribute("re-encrypted");
                }
            }
        }

        /// <summary>
        /// writes this ModuleConfiguration instance to the property which is marked with the custom attribute ConfigurationObject of the inputted object.
        /// </summary>
        /// <param name="objectWithConfigProps">Generic object to write one of its properties</param>
        public void WriteObjectProperties(Object objectWithConfigProps)
        {
            // Passes no list member. ConfigurationRefList properties on the root object then take
            // every list item unfiltered, and a ConfigurationMemberID property cannot be filled.
            WriteObjectProperties(objectWithConfigProps, ConfigParams.Values, null);
        }

        /// <summary>
        /// writes this ModuleConfiguration instance properties to the property which is marked with the custom attribute ConfigurationObject of the inputted object - from list member config.
        /// </summary>
        /// <param name="objectWithConfigProps">Generic object to write one of its properties</param>
        public void WriteObjectPropertiesFromListMember(Object objectWithConfigProps, string strListName, int nlistMemberID)
        {
            // The list and the member must both exist. A missing list gives a
            // NullReferenceException and a missing ID a KeyNotFoundException. The member is passed
            // on so that ConfigurationMemberID properties receive its ID and ConfigurationRefList
            // properties are filtered by it.
            ModuleConfigListMember listMember = this.GetModuleConfigList(strListName)[nlistMemberID];
            WriteObjectProperties(objectWithConfigProps, listMember.ConfigParams.Values, listMember);
        }

        /// <summary>
        /// Copies stored values onto an object by reflection over its public properties. Each
        /// property is handled by the first attribute found, checked in the order
        /// ConfigurationParam, ConfigurationMemberID, ConfigurationObject, ConfigurationRefList.
        /// Unmarked properties are left alone. listMember is the member whose parameters
        /// colConfigParams holds, or null at the top level.
        /// </summary>
        private void WriteObjectProperties(Object objectWithConfigProps, ICollection<ModuleConfigParam> colConfigParams, ModuleConfigListMember listMember)
        {
            // A ConfigObject describes its parameters in a list rather than in attributes, so it
            // goes to its own overload.
            if (objectWithConfigProps is ConfigObject configObject)
            {
                WriteObjectProperties(configObject, colConfigParams, listMember);
                return;
            }

            foreach (PropertyInfo propertyInfo in objectWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length > 0)
                {
                    //if object property is configuration parameter fill parameter value 
                    ModuleConfigParam moduleConfigParam = ModuleConfigParam.GetConfigParamByName(colConfigParams, propertyInfo.Name);
                    if (moduleConfigParam == null)
                    {
                        // Every marked property needs a stored parameter of the same name. A
                        // missing one stops the whole write with this exception, and properties
                        // handled earlier stay set.
                        throw new MissingConfigParamException($"Property {propertyInfo.Name} marked as config param was found but the according config param does not exist in the config file.", propertyInfo.Name);
                    }
                    if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true)[0] is ConfigurationParam param && param.Encrypt)
                    {
                        // The decrypted value replaces the stored one in this instance, so later
                        // reads of the dictionary see plain text. A value that fails to decrypt is
                        // kept unchanged.
                        moduleConfigParam.Value = DecryptValue(moduleConfigParam.Value);
                    }
                    object inputValue = moduleConfigParam.Value;
                    // A LIST parameter bound to an array of a class type becomes one new element
                    // per member, in the dictionary's enumeration order. Each element is filled
                    // recursively from that member's parameters. Activator.CreateInstance needs a
                    // public parameterless constructor on the element type.
                    if (propertyInfo.PropertyType.IsArray && inputValue is Dictionary<int, ModuleConfigListMember>)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType();
                        if (!elementType.IsPrimitive)
                        {
                            //call recursive because the object is a certain class type with properties
                            List<object> output = new List<object>();
                            foreach (ModuleConfigListMember listMemberOfObject in (inputValue as Dictionary<int, ModuleConfigListMember>).Values)
                            {
                                object objInner = Activator.CreateInstance(elementType);
                                this.WriteObjectProperties(objInner, listMemberOfObject.ConfigParams.Values, listMemberOfObject);
                                output.Add(objInner);
                            }
                            // The list holds plain objects, so they are copied into an array of
                            // the exact element type the property accepts.
                            Array destinationArray = Array.CreateInstance(elementType, output.Count);
                            for (int i = 0; i < output.Count; i++)
                            {
                                destinationArray.SetValue(output[i], i);
                            }
                            inputValue = destinationArray;
                        }
                    }
                    else if (moduleConfigParam.Type != propertyInfo.PropertyType)
                    {
                        // Any other parameter whose stored Type differs from the property type is
                        // converted by ConvertPropertyType; equal types are assigned as stored.
                        inputValue = moduleConfigParam.ConvertPropertyType(propertyInfo.PropertyType);
                    }
                    propertyInfo.SetValue(objectWithConfigProps, inputValue, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationMemberID), true).Length > 0)
                {
                    // Requires a list member, which only member-level calls supply; with
                    // listMember null this line throws a NullReferenceException.
                    propertyInfo.SetValue(objectWithConfigProps, listMember.ID, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length > 0)
                {
                    //work on object property recursive
                    object outputObj = propertyInfo.GetValue(objectWithConfigProps, null);
                    // The nested object is filled in place from the same parameter collection, so
                    // its parameters sit flat beside the parent's. A null property is skipped, not
                    // created.
                    if (outputObj != null)
                    {
                        this.WriteObjectProperties(outputObj, colConfigParams, listMember);
                    }
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true).Length > 0)
                {
                    ConfigurationRefList refLIst = propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true)[0] as ConfigurationRefList;
                    string strListName = refLIst.ListName;
                    string strForeignKeyParam = refLIst.ForeignKeyParam;
                    // Only array properties are filled; a ConfigurationRefList on any other type
                    // is ignored.
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType(); //type of each config item
                        // The list is looked up among the top-level parameters, not in
                        // colConfigParams. A nested object can therefore point at a list stored
                        // beside the main configuration. The list must exist, or the loop below
                        // throws.
                        Dictionary<int, ModuleConfigListMember> listMembers = GetModuleConfigList(strListName);
                        ArrayList objectList = new ArrayList();
                        foreach (int member in listMembers.Keys)
                        {
                            ModuleConfigListMember listItem = listMembers[member];
                            // Inside a list member with a foreign key set, only items whose
                            // foreign-key parameter equals this member's ID are taken. Example:
                            // member ID 3 keeps items whose key param is "3" and skips those with
                            // "4". Every item must hold that parameter, or the indexer throws
                            // KeyNotFoundException.
                            if (listMember != null && !string.IsNullOrEmpty(refLIst.ForeignKeyParam))
                            {
                                //only take care of items with foreign key = listMember parameter value
                                if (listItem.ConfigParams[refLIst.ForeignKeyParam].Value.ToString() != listMember.ID.ToString()) continue;
                            }
                            // Any operation other than None on a referenced item marks an
                            // unchanged parent member as Modify, so the change is reported against
                            // the parent too. Deleted items still mark the parent but are not
                            // turned into objects.
                            if (listItem.ModifyOperation != ModifyOperation.None)
                            {
                                if (listMember != null && listMember.ModifyOperation == ModifyOperation.None)
                                {
                                    listMember.ModifyOperation = ModifyOperation.Modify;
                                }
                                if (listItem.ModifyOperation == ModifyOperation.Delete)
                                    continue; //skip create object
                            }
                            var objTargetListItem = Activator.CreateInstance(elementType);
                            this.WriteObjectProperties(objTargetListItem, listItem.ConfigParams.Values, listItem);
                            objectList.Add(objTargetListItem);
                        }
                        // ArrayList.ToArray with the element type yields a typed array the
                        // property accepts.
                        Array result = objectList.ToArray(elementType);
                        propertyInfo.SetValue(objectWithConfigProps, result, null);
                    }
                }
            }
        }

        /// <summary>
        /// ConfigObject counterpart, in which the object's Parameters list takes the place of
        /// attributed properties. MemberId and ServiceId are copied from listMember first, so this
        /// overload requires a member.
        /// </summary>
        private void WriteObjectProperties(ConfigObject configObject, ICollection<ModuleConfigParam> colConfigParams, ModuleConfigListMember listMember)
        {
            configObject.MemberId = listMember.ID;
            configObject.ServiceId = listMember.ServiceID;
            foreach (ConfigParam configParam in configObject.Parameters)
            {
                // Every parameter needs a stored entry of the same name, including parameters
                // whose type is a nested class. Without one this exception is thrown before any
                // type check.
                ModuleConfigParam moduleConfigParam = ModuleConfigParam.GetConfigParamByName(colConfigParams, configParam.Name);
                if (moduleConfigParam == null)
                {
                    throw new MissingConfigParamException($"Property {configParam.Name} marked as config param was found but the according config param does not exist in the config file.", configParam.Name);
                }
                //first decrypt
                if (configParam.Enrypt)
                {
                    moduleConfigParam.Value = DecryptValue(moduleConfigParam.Value);
                }

                //set object property value

                object inputValue = moduleConfigParam.Value;
                // The array, conversion and nested-object cases are exclusive. A class-typed
                // parameter is filled recursively only when the stored Type already equals
                // configParam.Type; otherwise it goes through ConvertPropertyType like any other
                // value.
                if (configParam.Type.IsArray && inputValue is Dictionary<int, ModuleConfigListMember>)
                {
                    Type elementType = configParam.Type.GetElementType();
                    if (!elementType.IsPrimitive)
                    {
                        //call recursive because the object is a certain class type with properties
                        List<object> output = new List<object>();
                        foreach (ModuleConfigListMember listMemberOfObject in (inputValue as Dictionary<int, ModuleConfigListMember>).Values)
                        {
                            object objInner = Activator.CreateInstance(elementType);
                            this.WriteObjectProperties(objInner, listMemberOfObject.ConfigParams.Values, listMemberOfObject);
                            output.Add(objInner);
                        }
                        Array destinationArray = Array.CreateInstance(elementType, output.Count);
                        for (int i = 0; i < output.Count; i++)
                        {
                            destinationArray.SetValue(output[i], i);
                        }
                        inputValue = destinationArray;
                    }
                }
                else if (moduleConfigParam.Type != configParam.Type)
                {
                    inputValue = moduleConfigParam.ConvertPropertyType(configParam.Type);
                }
                else if (configParam.Type.IsClass && !configParam.Type.IsArray && configParam.Type != typeof(string))
                {
                    //recursive for type object
                    if (configParam.Value == null)
                        configParam.Value = Activator.CreateInstance(configParam.Type);
                    // A nested object shares the flat parameter collection and the same member. A
                    // null value is first replaced by a new instance of the declared type.
                    this.WriteObjectProperties(configParam.Value, colConfigParams, listMember);
                    //for type object continue with next, decrypt is done inside the recursive call
                    continue;
                }
                // Reached only for arrays and for converted or plain values; the nested-object
                // case has already moved on with continue.
                configParam.Value = inputValue;
            }
        }
        /// <summary>
        /// reads the values of the properties of a given object instance marked as module configuration to the internal config module structure. 
        /// </summary>
        /// <param name="objectWithConfigProps">Generic object to read the properties from marked with the configuration attributes</param>
        public void ReadObjectProperties(Object objectWithConfigProps)
        {
            // Writes into the top-level dictionary, replacing entries of the same name and keeping
            // all others.
            ReadObjectProperties(objectWithConfigProps, ConfigParams, null);
        }

        /// <summary>
        /// Reads an object into one member of a named list, creating the list and the member when
        /// missing. An existing member is merged: parameters the object provides replace stored
        /// ones of the same name, and the rest stay. A ConfigurationMemberID property can change
        /// the member's ID, but the member stays stored under nlistMemberID.
        /// </summary>
        public void ReadObjectPropertiesIntoListMember(Object objectWithConfigProps, string strListName, int nlistMemberID)
        {
            Dictionary<int, ModuleConfigListMember> dictListMembers = GetModuleConfigList(strListName);
            if (dictListMembers == null)
            {
                dictListMembers = new Dictionary<int, ModuleConfigListMember>();
                ModuleConfigParam moduleConfigParam = new ModuleConfigParam(strListName, dictListMembers);
                this.m_dictConfigParams[moduleConfigParam.Name] = moduleConfigParam;
            }
            ModuleConfigListMember listMember = null;
            if (dictListMembers.ContainsKey(nlistMemberID))
            {
                listMember = dictListMembers[nlistMemberID];
            }
            else
            {
                listMember = new ModuleConfigListMember();
                listMember.ID = nlistMemberID;
                dictListMembers[nlistMemberID] = listMember;
            }
            ReadObjectProperties(objectWithConfigProps, listMember.ConfigParams, listMember);
        }

        /// <summary>
        /// reading the properties of a given object and convert the values read to this ModuleConfiguration instance.
        /// </summary>
        /// <param name="objectWithConfigProps">generic object</param>
        /// <param name="dictConfigParams">properties found in objectWithConfigProps are put to this config dictionary</param>
        private void ReadObjectProperties(Object objectWithConfigProps, IDictionary<string, ModuleConfigParam> dictConfigParams, ModuleConfigListMember listMember)
        {
            // Reverse of WriteObjectProperties, with the same attribute order. It stores property
            // values into dictConfigParams, which is either the top-level dictionary or one
            // member's own. ConfigObject instances go to their own overload.
            if (objectWithConfigProps is ConfigObject configObject)
            {
                ReadObjectProperties(configObject, dictConfigParams, listMember);
                return;
            }
            foreach (PropertyInfo propertyInfo in objectWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length > 0)
                {
                    //if property is configuration parameter set config value
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType();
                        // Arrays of a class type other than string become a LIST parameter. Arrays
                        // of primitives or strings fall through and are stored as a single value.
                        if (!elementType.IsPrimitive && elementType != typeof(string))
                        {
                            //call recursive because the object is a certain class type with properties
                            Array objects = (Array)propertyInfo.GetValue(objectWithConfigProps, null);
                            Dictionary<int, ModuleConfigListMember> listMembers = new Dictionary<int, ModuleConfigListMember>();
                            if (objects != null)
                            {
                                // Members are numbered 1 to n in array order, so IDs from any
                                // earlier read of the list are not kept. A null array gives an
                                // empty list, not a missing parameter.
                                for (int i = 0; i < objects.Length; i++)
                                {
                                    ModuleConfigListMember listMemberOfObject = new ModuleConfigListMember();
                                    listMemberOfObject.ID = i + 1;
                                    this.ReadObjectProperties(objects.GetValue(i), listMemberOfObject.ConfigParams, listMemberOfObject);
                                    listMembers.Add(listMemberOfObject.ID, listMemberOfObject);
                                }
                            }
                            // The whole list is replaced, so members stored under this name before
                            // are dropped.
                            dictConfigParams[propertyInfo.Name] = new ModuleConfigParam(propertyInfo.Name, "LIST", listMembers);
                            continue;
                        }
                    }

                    // Scalar values are stored as the property returns them, without conversion.
                    ModuleConfigParam newModuleConfigParam = new ModuleConfigParam(propertyInfo.Name, propertyInfo.GetValue(objectWithConfigProps, null));
                    ConfigurationParam param = propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true)[0] as ConfigurationParam;
                    // Values marked Encrypt are stored as cipher text. If the key store fails,
                    // EncryptValue throws; if encryption fails, it keeps the plain value.
                    if (param != null && param.Encrypt)
                    {
                        // Only string and SecureString values are encrypted, and empty strings
                        // stay as they are (see EncryptValue).
                        newModuleConfigParam.Value = EncryptValue(newModuleConfigParam.Value);
                    }
                    dictConfigParams[newModuleConfigParam.Name] = newModuleConfigParam;
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationMemberID), true).Length > 0)
                {
                    // The property must be an int, and a list member must be present; the member
                    // takes its ID from the object.
                    listMember.ID = (int)propertyInfo.GetValue(objectWithConfigProps, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length > 0)
                {
                    //work on object property recursive
                    object propValue = propertyInfo.GetValue(objectWithConfigProps, null);
                    // The nested object's parameters are merged into the same dictionary as the
                    // parent's.
                    this.ReadObjectProperties(propValue, dictConfigParams, listMember);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true).Length > 0)
                {
                    ConfigurationRefList refList = propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true)[0] as ConfigurationRefList;
                    string strListName = refList.ListName;
                    string strForeignKeyParam = refList.ForeignKeyParam;
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        // Referenced lists are always stored at the top level, and created there
                        // when missing, whichever dictionary is being filled.
                        Dictionary<int, ModuleConfigListMember> outList = this.GetModuleConfigList(strListName);
                        if (outList == null)
                        {
                            outList = new Dictionary<int, ModuleConfigListMember>();
                            ModuleConfigParam moduleConfigParam = new ModuleConfigParam(strListName, outList);
                            this.m_dictConfigParams[moduleConfigParam.Name] = moduleConfigParam;
                        }
                        Array list = (Array)propertyInfo.GetValue(objectWithConfigProps, null);
                        if (list != null)
                        {
                            foreach (Object objInner in list)
                            {
                                // Each element becomes a new member appended to the list. Existing
                                // members are not matched or replaced, so reading the same object
                                // twice adds its elements twice.
                                ModuleConfigListMember listMemberOfObject = new ModuleConfigListMember();
                                this.ReadObjectProperties(objInner, listMemberOfObject.ConfigParams, listMemberOfObject);
                                if (!listMemberOfObject.ConfigParams.ContainsKey(strForeignKeyParam))
                                {
                                    // The foreign-key parameter ties the item to the current
                                    // member, holding that member's ID as a string.
                                    // WriteObjectProperties compares this string when filtering.
                                    // This step needs a list member, so ref lists are read only
                                    // inside members.
                                    listMemberOfObject.ConfigParams.Add(strForeignKeyParam, new ModuleConfigParam(strForeignKeyParam, listMember.ID.ToString()));
                                }
                                else
                                {
                                    listMemberOfObject.ConfigParams[strForeignKeyParam].Value = listMember.ID.ToString();
                                }
                                // The ID is the current count plus one and replaces any ID read
                                // from the element. Example: with two members stored, the next
                                // element gets ID 3.
                                listMemberOfObject.ID = outList.Count + 1;
                                outList.Add(listMemberOfObject.ID, listMemberOfObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ConfigObject counterpart of the reader, driven by the object's Parameters list. MemberId
        /// and ServiceId are not read back into listMember.
        /// </summary>
        private void ReadObjectProperties(ConfigObject configObject, IDictionary<string, ModuleConfigParam> dictConfigParams, ModuleConfigListMember listMember)
        {
            foreach (ConfigParam param in configObject.Parameters)
            {
                if (param.Type.IsArray)
                {
                    Type elementType = param.Type.GetElementType();
                    // Arrays of a non-primitive, non-string type become a LIST whose members are
                    // numbered 1 to n in array order. A null array gives an empty list.
                    if (!elementType.IsPrimitive && elementType != typeof(string))
                    {
                        //call recursive for each element because the array member is a config object
                        Dictionary<int, ModuleConfigListMember> dictConfigLink = null;
                        Array objects = (Array)param.Value;
                        dictConfigLink = new Dictionary<int, ModuleConfigListMember>();
                        if (objects != null)
                        {
                            for (int i = 0; i < objects.Length; i++)
                            {
                                ModuleConfigListMember listMemberOfObject = new ModuleConfigListMember();
                                listMemberOfObject.ID = i + 1;
                                this.ReadObjectProperties(objects.GetValue(i), listMemberOfObject.ConfigParams, listMemberOfObject);
                                dictConfigLink.Add(listMemberOfObject.ID, listMemberOfObject);
                            }
                        }
                        dictConfigParams[param.Name] = new ModuleConfigParam(param.Name, "LIST", dictConfigLink);
                        continue;
                    }
                }
                else if (param.Type.IsClass && !param.Type.IsArray && param.Type != typeof(string))
                {
                    //recursive call
                    var value = param.Value;
                    // A class-typed parameter adds no entry of its own. Its value is read into the
                    // same dictionary, so its parameters sit flat beside the parent's.
                    this.ReadObjectProperties(value, dictConfigParams, listMember);
                    //all done in recursive call so continue with next
                    continue;
                }
                ModuleConfigParam newModuleConfigParam = new ModuleConfigParam(param.Name, param.Value);
                // Encryption follows the parameter's own Enrypt flag, with the same string-only
                // rule as the attribute path.
                if (param.Enrypt)
                {
                    newModuleConfigParam.Value = EncryptValue(newModuleConfigParam.Value);
                }
                dictConfigParams[newModuleConfigParam.Name] = newModuleConfigParam;
            }
        }

        /// <summary>
        /// Builds a new ConfigObject describing the object without touching any ModuleConfiguration
        /// instance; no value is encrypted on this path.
        /// </summary>
        public static ConfigObject GetConfigObject(Object objectWithConfigProps)
        {
            ConfigObject configObj = new ConfigObject();
            ReadObjectPropertiesIntoConfigObject(objectWithConfigProps, configObj);
            return configObj;
        }

        public static void ReadObjectPropertiesIntoConfigObject(Object objectWithConfigProps, ConfigObject configObject)
        {
            // A ConfigObject source is handed to ReflectionHelper.SetProperties with the target
            // instead of being walked.
            if (objectWithConfigProps is ConfigObject configObjectSource)
            {
                ReflectionHelper.SetProperties(configObjectSource, configObject);
                return;
            }
            foreach (PropertyInfo propertyInfo in objectWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length > 0)
                {
                    //if property is configuration parameter set config value
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType();
                        // Arrays of class types become one ConfigParam of type ConfigObject[],
                        // with each element read recursively into its own ConfigObject. A null
                        // array gives an empty one. Enrypt is false on the array parameter itself.
                        if (!elementType.IsPrimitive && elementType != typeof(string))
                        {
                            //call recursive because the object is a certain class type with properties
                            Array objects = (Array)propertyInfo.GetValue(objectWithConfigProps, null);

                            List<ConfigObject> items = new List<ConfigObject>();
                            if (objects != null)
                            {
                                for (int i = 0; i < objects.Length; i++)
                                {
                                    ConfigObject objItem = new ConfigObject();
                                    ReadObjectPropertiesIntoConfigObject(objects.GetValue(i), objItem);
                                    items.Add(objItem);
                                }
                            }
                            var newConfigParam = new ConfigParam()
                            {
                                Name = propertyInfo.Name,
                                Enrypt = false,
                                Type = typeof(ConfigObject[]),
                                Value = items.ToArray()
                            };
                            configObject.Parameters.Add(newConfigParam);
                            continue;
                        }
                    }
                    // The attribute's Encrypt flag is recorded on the ConfigParam, but the value
                    // is kept exactly as read.
                    ConfigurationParam param = propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true)[0] as ConfigurationParam;
                    var configParam = new ConfigParam()
                    {
                        Name = propertyInfo.Name,
                        Enrypt = param?.Encrypt ?? false,
                        Type = propertyInfo.PropertyType,
                        Value = propertyInfo.GetValue(objectWithConfigProps, null),
                    };
                    configObject.Parameters.Add(configParam);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationMemberID), true).Length > 0)
                {
                    // The property must be an int; its value becomes the MemberId of the
                    // ConfigObject itself.
                    configObject.MemberId = (int)propertyInfo.GetValue(objectWithConfigProps, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length > 0)
                {
                    //work on object property recursive
                    object propValue = propertyInfo.GetValue(objectWithConfigProps, null);
                    // Nested objects add their parameters to the same ConfigObject.
                    // ConfigurationRefList properties are not read on this path.
                    ReadObjectPropertiesIntoConfigObject(propValue, configObject);
                }
            }
        }

        /// <summary>
        /// Inverse of ReadObjectPropertiesIntoConfigObject: copies ConfigObject parameters onto
        /// attributed properties by name. Values are assigned without conversion or decryption, so
        /// each stored value must already have the property's type.
        /// </summary>
        public static void WriteObjectPropertiesFromConfigObject(Object objectWithConfigProps, ConfigObject configObject)
        {
            if (objectWithConfigProps is ConfigObject configObjectTarget)
            {
                ReflectionHelper.SetProperties(configObject, configObjectTarget);
                return;
            }
            foreach (PropertyInfo propertyInfo in objectWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length > 0)
                {
                    //if object property is configuration parameter fill parameter value 
                    ConfigParam configParam = configObject.Parameters.FirstOrDefault(p => p.Name == propertyInfo.Name);
                    if (configParam == null)
                    {
                        // The lookup is by exact name, and the first match wins. A property with
                        // no matching parameter stops the copy with this exception.
                        throw new MissingConfigParamException($"Property {propertyInfo.Name} marked as config param was found but the according config param does not exist in the config file.", propertyInfo.Name);
                    }
                    object inputValue = configParam.Value;
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        // Only ConfigObject[] values are rebuilt into arrays of the element type;
                        // any other array value is assigned as it is.
                        if (inputValue is ConfigObject[] value)
                        {
                            Type elementType = propertyInfo.PropertyType.GetElementType();
                            if (!elementType.IsPrimitive)
                            {
                                //call recursive because the object is a certain class type with properties
                                List<object> output = new List<object>();
                                foreach (ConfigObject objectInner in value)
                                {
                                    object objInner = Activator.CreateInstance(elementType);
                                    WriteObjectPropertiesFromConfigObject(objInner, objectInner);
                                    output.Add(objInner);
                                }
                                Array destinationArray = Array.CreateInstance(elementType, output.Count);
                                for (int i = 0; i < output.Count; i++)
                                {
                                    destinationArray.SetValue(output[i], i);
                                }
                                inputValue = destinationArray;
                            }
                        }
                    }
                    propertyInfo.SetValue(objectWithConfigProps, inputValue, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationMemberID), true).Length > 0)
                {
                    // ConfigurationMemberID properties receive the ConfigObject's MemberId.
                    propertyInfo.SetValue(objectWithConfigProps, configObject.MemberId, null);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length > 0)
                {
                    //work on object property recursive
                    object outputObj = propertyInfo.GetValue(objectWithConfigProps, null);
                    // Nested objects are filled in place from the same ConfigObject; a null
                    // property is skipped.
                    if (outputObj != null)
                    {
                        WriteObjectPropertiesFromConfigObject(outputObj, configObject);
                    }
                }
            }
        }

        /// <summary>
        /// returns a config list or null if the list does not exist
        /// </summary>
        /// <param name="strListName"></param>
        /// <returns></returns>
        private Dictionary<int, ModuleConfigListMember> GetModuleConfigList(string strListName)
        {
            return GetModuleConfigList(this.ConfigParams, strListName);
        }

        /// <summary>
        /// A list is recognised by a stored Type of exactly Dictionary&lt;int,
        /// ModuleConfigListMember&gt;. A missing name or any other type returns null, which callers
        /// treat as no list.
        /// </summary>
        private Dictionary<int, ModuleConfigListMember> GetModuleConfigList(IDictionary<string, ModuleConfigParam> dictConfigParams, string strListName)
        {
            if (dictConfigParams.ContainsKey(strListName) &&
                dictConfigParams[strListName].Type == typeof(Dictionary<int, ModuleConfigListMember>))
            {
                return dictConfigParams[strListName].Value as Dictionary<int, ModuleConfigListMember>;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets one parameter of one list member from a string. Nothing happens if the list does
        /// not exist. A missing member is created with the given ID. A missing parameter is added,
        /// and an existing one is updated through its own SetValue.
        /// </summary>
        public void SetValue(string strList, int nMemberID, string strParam, string strValue)
        {
            Dictionary<int, ModuleConfigListMember> dictConfigList = GetModuleConfigList(strList);
            if (dictConfigList != null)
            {
                ModuleConfigListMember listMember = null;
                if (dictConfigList.ContainsKey(nMemberID))
                {
                    listMember = dictConfigList[nMemberID];
                }
                else
                {
                    listMember = new ModuleConfigListMember();
                    listMember.ID = nMemberID;
                    dictConfigList[nMemberID] = listMember;
                }
                if (listMember.ConfigParams.ContainsKey(strParam))
                {
                    listMember.ConfigParams[strParam].SetValue(strValue);
                }
                else
                {
                    listMember.ConfigParams[strParam] = new ModuleConfigParam(strParam, strValue);
                }
            }
        }

        /// <summary>
        /// compares a the modify operation of an object which depends to a listmemberid to the old stored object and determines if the list member itsself is modified by finding changes of sub parameters
        /// searches, compares the operations and sets them internally. returns the correct modify operation of a list member
        /// </summary>
        internal ModifyOperation GetModifyOperationOfListMember(string strListName, int nMemberID, Object objWithConfigProps, Object objOldObjectWithConfigProps)
        {
            // The list and the member must exist, or this throws. A member that already carries an
            // operation returns it unchanged. With no old object there is nothing to compare, so
            // the stored operation is returned.
            ModuleConfigListMember listMember = this.GetModuleConfigList(strListName)[nMemberID];
            if (listMember.ModifyOperation != ModifyOperation.None)
            {
                return listMember.ModifyOperation;
            }

            if (objOldObjectWithConfigProps == null) return listMember.ModifyOperation;

            // Only properties marked ConfigurationRefList, and neither ConfigurationParam nor
            // ConfigurationObject, are compared, and only by array length. Example: an old array
            // of 2 items and a new one of 3 give Modify; equal lengths with changed contents do
            // not.
            foreach (PropertyInfo propertyInfo in objWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length == 0 &&
                    propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length == 0 &&
                    propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true).Length > 0)
                {
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        Array objectNew = (Array)propertyInfo.GetValue(objWithConfigProps, null);
                        Array objectOld = (Array)propertyInfo.GetValue(objOldObjectWithConfigProps, null);
                        // If either array is null, the property is not compared.
                        if (objectNew != null && objectOld != null)
                        {
                            //check if count of each list is different then the list items of the config object itsself is different and then set the operation to modify
                            if (objectOld.Length != objectNew.Length)
                            {
                                return ModifyOperation.Modify;
                            }
                        }

                    }
                }
            }
            // Nothing in this method changes the member's stored operation; it only returns one.
            return listMember.ModifyOperation;
        }

        /// <summary>
        /// Returns, in the dictionary's enumeration order, the IDs of the list's members whose
        /// operation matches, or an empty list when the list is missing. ModifyOperation.None
        /// selects members with no pending operation. Any other value is combined with each
        /// member's operation by bitwise AND and matches when the result is above zero, so a
        /// combined mask selects several operations at once.
        /// </summary>
        public List<int> GetListMemberIDsToModify(string strListName, ModifyOperation operations)
        {
            List<int> nIDs = new List<int>();
            Dictionary<int, ModuleConfigListMember> dictConfigList = GetModuleConfigList(strListName);
            if (dictConfigList != null)
            {
                foreach (ModuleConfigListMember listMember in dictConfigList.Values)
                {
                    if (operations == ModifyOperation.None && listMember.ModifyOperation == ModifyOperation.None)
                    {
                        //return none-operated members
                        nIDs.Add(listMember.ID);
                    }
                    else
                    {
                        //return members with specified operation
                        if ((operations & listMember.ModifyOperation) > 0)
                        {
                            nIDs.Add(listMember.ID);
                        }
                    }
                }
            }
            return nIDs;
        }

        #region crypto

        /// <summary>
        /// encrypt a clear text value with the rsa key in the key store
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        private static object EncryptValue(object inputValue)
        {
            // A failure to get the key store key reaches the caller, so a secret is never kept as
            // plain text for want of the key.
            CryptHelper cryptHelper = new CryptHelper();
            // The key store entry name is fixed, so every encrypted parameter handled here uses
            // the same key pair.
            RSACryptoServiceProvider cspRSAKeys = cryptHelper.GetRSAKeysFromKeyStore("ModuleConfiguration");
            try
            {
                return EncryptValue(inputValue, cspRSAKeys);
            }
            catch (Exception)
            {
                return inputValue;
            }
        }

        /// <summary>
        /// Encrypts text only. A SecureString is converted to a plain string first, while other
        /// non-string values and empty strings come back unchanged. Returning the very same object
        /// when nothing is encrypted lets callers detect that case by comparing references.
        /// </summary>
        private static object EncryptValue(object inputValue, RSACryptoServiceProvider cspRSAKeys)
        {
            string s = null;
            if (inputValue.GetType().Equals(typeof(SecureString)))
            {
                s = Converter.SecureStringToUnsaveString((SecureString)inputValue);
            }
            else
            {
                s = inputValue as string;
            }

            object outputValue;
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    CryptHelper cryptHelper = new CryptHelper();
                    // The result is Base64 cipher text under the supplied key. On failure the
                    // original object is returned, so a SecureString stays a SecureString.
                    outputValue = cryptHelper.EncryptTextToBase64RSA(cspRSAKeys, s);
                }
                catch (Exception)
                {
                    //leave it as is
                    outputValue = inputValue;
                }
            }
            else
            {
                return inputValue;
            }
            return outputValue;
        }

        /// <summary>
        /// decrypt an encrypted value with the rsa key in the key store
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        private static object DecryptValue(object inputValue)
        {
            // As in EncryptValue, a failure to get the key store key reaches the caller.
            CryptHelper cryptHelper = new CryptHelper();
            // Uses the same fixed key store entry as EncryptValue, so values encrypted there can
            // be decrypted here.
            RSACryptoServiceProvider cspRSAKeys = cryptHelper.GetRSAKeysFromKeyStore("ModuleConfiguration");
            return DecryptValue(inputValue, cspRSAKeys);
        }

        /// <summary>
        /// Only non-empty strings are decrypted; other values and empty strings are returned as the
        /// same object.
        /// </summary>
        private static object DecryptValue(object inputValue, RSACryptoServiceProvider cspRSAKeys)
        {
            string s = inputValue as string;
            object outputValue;
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    CryptHelper cryptHelper = new CryptHelper();
                    outputValue = cryptHelper.DecryptTextFromBase64RSA(cspRSAKeys, s);
                }
                catch (Exception)
                {
                    //leave it as is, maybe its a plain value or decryption error. we can not distinguish between these cases
                    outputValue = inputValue;
                }
            }
            else
            {
                return inputValue;
            }
            return outputValue;
        }

        #endregion

        /// <summary>
        /// Loads the message into a fresh instance and re-encrypts every Encrypt-marked parameter
        /// of the main module and of each sub-service from the key store key to cspRSAKeys. The
        /// result is then written back into xmlConfig. The objects only supply the attribute
        /// layout: nested ConfigurationObject values are read from them, but no property is ever
        /// set.
        /// </summary>
        public static void ReEncryptSecureParamsToCSP(CXMLMessage xmlConfig, Object objMainModule, string strSubServiceListName, SubServiceList listSubServices, RSACryptoServiceProvider cspRSAKeys)
        {
            ModuleConfiguration moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlConfig); //load the config(even default) fron the inputted xml

            moduleConfig.ReEncryptSecureParamsToCSP(objMainModule, moduleConfig.ConfigParams.Values, cspRSAKeys, null); //decrypt the properties of the main module and update properties in further module format with the using the RSA key provieded this will reencrypt all secured parameter values with a new key which is defined by the caller
            // Sub-services are processed only when both a list name and a list are given.
            if (!String.IsNullOrEmpty(strSubServiceListName) && listSubServices != null)
            {
                int i = 0;
                Dictionary<int, ModuleConfigListMember> memberListServices = moduleConfig.GetModuleConfigList(strSubServiceListName);
                if (memberListServices != null)
                {
                    // Sub-service objects are matched to list members by position, and deleted
                    // members are skipped without using up an index. Example: members A, B
                    // (deleted) and C map A to listSubServices[0] and C to listSubServices[1].
                    foreach (ModuleConfigListMember listMemberSubservice in memberListServices.Values)
                    {
                        if (listMemberSubservice.ModifyOperation != ModifyOperation.Delete)
                        {
                            //decrypt the properties of the sub modules and update properties in further module format with the using the RSA key provieded 
                            moduleConfig.ReEncryptSecureParamsToCSP(listSubServices[i], listMemberSubservice.ConfigParams.Values, cspRSAKeys, listMemberSubservice);
                            i++;
                        }
                    }
                }
            }

            // Writing back stores the new cipher text and sets re-encrypted="1" on each changed
            // value. ReEncryptSecureParamsFromCSP relies on that flag to find these values.
            moduleConfig.ToConfigMessage(xmlConfig); //put it back into the XmlDocument
        }

        /// <summary>
        /// Reverse of ReEncryptSecureParamsToCSP: values flagged re-encrypted are decrypted with
        /// cspRSAKeys and encrypted again with the key store key. They are then written back with
        /// the flag removed. No object is needed because the flag alone marks which values to
        /// convert.
        /// </summary>
        public static void ReEncryptSecureParamsFromCSP(CXMLMessage xmlConfig, RSACryptoServiceProvider cspRSAKeys)
        {
            ModuleConfiguration moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlConfig); //load the config(even default) fron the inputted xml

            moduleConfig.ReEncryptSecureParamsFromCSP(moduleConfig.ConfigParams.Values, cspRSAKeys); //decrypt the properties of the main module and update properties in further module format with the using the RSA key provieded

            moduleConfig.ToConfigMessage(xmlConfig); //put it back into the XmlDocument
        }

        /// <summary>
        /// Walks the object's attributes alongside the stored parameters, in the same order as
        /// WriteObjectProperties but without ConfigurationMemberID, and replaces each
        /// Encrypt-marked value.
        /// </summary>
        private void ReEncryptSecureParamsToCSP(Object objectWithConfigProps, ICollection<ModuleConfigParam> colConfigParams, RSACryptoServiceProvider cspRSAKeys, ModuleConfigListMember listMember)
        {
            if (objectWithConfigProps is ConfigObject configObject)
            {
                this.ReEncryptSecureParamsToCSP(configObject, colConfigParams, cspRSAKeys, listMember);
                return;
            }

            foreach (PropertyInfo propertyInfo in objectWithConfigProps.GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true).Length > 0)
                {
                    //if object property is configuration parameter fill parameter value 
                    ModuleConfigParam moduleConfigParam = ModuleConfigParam.GetConfigParamByName(colConfigParams, propertyInfo.Name);
                    if (moduleConfigParam == null)
                    {
                        throw new MissingConfigParamException($"Property {propertyInfo.Name} marked as config param was found but the according config param does not exist in the config file.", propertyInfo.Name);
                    }

                    //first decrypt and then update
                    if (propertyInfo.GetCustomAttributes(typeof(ConfigurationParam), true)[0] is ConfigurationParam param && param.Encrypt)
                    {
                        //Secure String can not be decrypted
                        var plainValue = DecryptValue(moduleConfigParam.Value);
                        object newCipherValueCSP = EncryptValue(plainValue, cspRSAKeys);
                        // EncryptValue returns its input object when there is nothing to encrypt
                        // or encryption fails. A different reference therefore means new cipher
                        // text was produced, and only then is the value replaced and flagged.
                        if (plainValue != newCipherValueCSP)
                        {
                            moduleConfigParam.Value = newCipherValueCSP;
                            moduleConfigParam.ReEncrypted = true;
                        }
                    }

                    // After re-encryption, a LIST bound to an array of a class type is walked
                    // member by member.
                    object inputValue = moduleConfigParam.Value;
                    if (propertyInfo.PropertyType.IsArray && inputValue is Dictionary<int, ModuleConfigListMember>)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType();
                        if (!elementType.IsPrimitive)
                        {
                            //call recursive because the object is a certain class type with properties
                            object obj = Activator.CreateInstance(elementType);
                            // One instance of the element type serves every member, since only its
                            // attribute layout is used.
                            foreach (ModuleConfigListMember listMemberOfObject in (inputValue as Dictionary<int, ModuleConfigListMember>).Values)
                            {
                                this.ReEncryptSecureParamsToCSP(obj, listMemberOfObject.ConfigParams.Values, cspRSAKeys, listMemberOfObject);
                            }
                        }
                    }
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationObject), true).Length > 0)
                {
                    //work on object property recursive
                    object outputObj = propertyInfo.GetValue(objectWithConfigProps, null);
                    // The nested object shares the parent's parameter collection and member.
                    ReEncryptSecureParamsToCSP(outputObj, colConfigParams, cspRSAKeys, listMember);
                }
                else if (propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true).Length > 0)
                {
                    ConfigurationRefList refLIst = propertyInfo.GetCustomAttributes(typeof(ConfigurationRefList), true)[0] as ConfigurationRefList;
                    string strListName = refLIst.ListName;
                    string strForeignKeyParam = refLIst.ForeignKeyParam;
                    if (propertyInfo.PropertyType.IsArray)
                    {
                        Type elementType = propertyInfo.PropertyType.GetElementType(); //type of each config item
                        // As in WriteObjectProperties, the list comes from the top level and is
                        // filtered by foreign key inside a member, with one element instance
                        // serving every item. Unlike there, deleted items are not skipped.
                        var objTargetListItem = Activator.CreateInstance(elementType);
                        Dictionary<int, ModuleConfigListMember> listMembers = GetModuleConfigList(strListName);
                        foreach (int member in listMembers.Keys)
                        {
                            ModuleConfigListMember listItem = listMembers[member];
                            if (listMember != null && !string.IsNullOrEmpty(refLIst.ForeignKeyParam))
                            {
                                //only take care of items with foreign key = listMember parameter value
                                if (listItem.ConfigParams[refLIst.ForeignKeyParam].Value.ToString() != listMember.ID.ToString()) continue;
                            }
                            this.ReEncryptSecureParamsToCSP(objTargetListItem, listItem.ConfigParams.Values, cspRSAKeys, listItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ConfigObject counterpart, driven by the object's Parameters list. Class-typed parameters
        /// recurse with their current Value and the same collection.
        /// </summary>
        private void ReEncryptSecureParamsToCSP(ConfigObject configObject, ICollection<ModuleConfigParam> colConfigParams, RSACryptoServiceProvider cspRSAKeys, ModuleConfigListMember listMember)
        {
            foreach (ConfigParam configParam in configObject.Parameters)
            {
                // As in the writer, every parameter needs a stored entry of the same name.
                ModuleConfigParam moduleConfigParam = ModuleConfigParam.GetConfigParamByName(colConfigParams, configParam.Name);
                if (moduleConfigParam == null)
                {
                    throw new MissingConfigParamException($"Property {configParam.Name} marked as config param was found but the according config param does not exist in the config file.", configParam.Name);
                }

                //first decrypt
                if (configParam.Enrypt)
                {
                    var plainValue = DecryptValue(moduleConfigParam.Value);
                    object newCipherValueCSP = EncryptValue(plainValue, cspRSAKeys);
                    if (plainValue != newCipherValueCSP)
                    {
                        moduleConfigParam.Value = newCipherValueCSP;
                        moduleConfigParam.ReEncrypted = true;
                    }
                }

                object inputValue = moduleConfigParam.Value;

                if (configParam.Type.IsArray && inputValue is Dictionary<int, ModuleConfigListMember>)
                {
                    Type elementType = configParam.Type.GetElementType();
                    if (!elementType.IsPrimitive)
                    {
                        //call recursive because the object is a certain class type with properties
                        object obj = Activator.CreateInstance(elementType);
                        foreach (ModuleConfigListMember listMemberOfObject in (inputValue as Dictionary<int, ModuleConfigListMember>).Values)
                        {
                            this.ReEncryptSecureParamsToCSP(obj, listMemberOfObject.ConfigParams.Values, cspRSAKeys, listMemberOfObject);
                        }
                    }
                }
                else if (configParam.Type.IsClass && !configParam.Type.IsArray && configParam.Type != typeof(string))
                {
                    this.ReEncryptSecureParamsToCSP(configParam.Value, colConfigParams, cspRSAKeys, listMember);
                }
            }
        }

        /// <summary>
        /// Walks the stored parameters only, recursing into every list member. No object layout is
        /// needed because the ReEncrypted flag marks the values to convert.
        /// </summary>
        private void ReEncryptSecureParamsFromCSP(ICollection<ModuleConfigParam> colConfigParams, RSACryptoServiceProvider cspRSAKeys)
        {
            foreach (ModuleConfigParam moduleConfigParam in colConfigParams)
            {
                if (moduleConfigParam.Value is Dictionary<int, ModuleConfigListMember>)
                {
                    foreach (ModuleConfigListMember listMemberOfObject in (moduleConfigParam.Value as Dictionary<int, ModuleConfigListMember>).Values)
                    {
                        this.ReEncryptSecureParamsFromCSP(listMemberOfObject.ConfigParams.Values, cspRSAKeys);
                    }
                }
                else
                {
                    if (moduleConfigParam.ReEncrypted)
                    {
                        //Secure String can not be decrypted
                        var plainValue = DecryptValue(moduleConfigParam.Value, cspRSAKeys);
                        // EncryptValue without a key throws on a key store failure, but swallows
                        // an encryption failure and returns the plain value. In that case the
                        // reference check below keeps the parameter, with its flag still set, as
                        // the cipher text from the transfer key.
                        object newCipherValue = EncryptValue(plainValue);
                        if (plainValue != newCipherValue)
                        {
                            moduleConfigParam.Value = newCipherValue;
                            moduleConfigParam.ReEncrypted = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a xml configuration of a derived service module to be sent to the service agent
        /// sent to the service agent this xml configuration serves as input for WriteObjectProperties()
        /// </summary>
        public static CXMLMessage CreateConsistentConfigurationUpdateMessage(CXMLMessage xmlConfigExisting, CXMLMessage xmlConfigNew, ConfigurationUpdateModes updateMode)
        {
            // Edits are made on this result, which starts from the existing message. Off returns
            // it with no edits.
            CXMLMessage xmlConfigMessageResult = new CXMLMessage(xmlConfigExisting);
            if (updateMode == ConfigurationUpdateModes.Off)
            {
                return xmlConfigMessageResult;
            }

            // GlobalSettings copies values from the new message for every top-level param of the
            // existing one. Params are visited by 1-based XPath position until one has no name,
            // while the value itself is addressed by name.
            if ((updateMode & ConfigurationUpdateModes.GlobalSettings) == ConfigurationUpdateModes.GlobalSettings)
            {
                //get all config parameters besides list nodes
                for (int nIndex = 1; nIndex < 100000; nIndex++)
                {
                    string strParamNode = $"mm_message/mm_config/param[{nIndex}]";
                    string strName = xmlConfigExisting.GetNodeValue($"{strParamNode}/@name");
                    if (string.IsNullOrEmpty(strName)) break;
                    string strType = xmlConfigExisting.GetNodeValue($"{strParamNode}/@type");
                    string strValueNode = $"mm_message/mm_config/param[@name=\"{strName}\"]/value";
                    // A LIST value is replaced as a whole only when the existing param has
                    // sync="1". Other lists keep their members here and are merged member by
                    // member below.
                    if ("LIST".Equals(strType, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (xmlConfigExisting.GetNodeValue($"{strParamNode}/@sync") == "1")
                        {
                            if (xmlConfigNew.HasNode(strValueNode))
                            {
                                xmlConfigMessageResult.PutRawXml(strValueNode, xmlConfigNew.GetInnerXml(strValueNode));
                            }
                        }
                    }
                    else
                    {
                        // Non-list params take the new value only when the new message has that
                        // value node; params missing there keep their existing value.
                        if (xmlConfigNew.HasNode(strValueNode))
                        {
                            string strValue = xmlConfigNew.GetNodeValue(strValueNode);
                            if (strValue != null) xmlConfigMessageResult.PutNode(strValueNode, strValue);
                        }
                    }
                }
            }

            // Lists are merged in every mode except Off, and each change is gated by its own flag:
            // ServiceDelete, ServiceModify or ServiceAdd. The n-th param with type exactly "LIST"
            // (matched case-sensitively here) is addressed by the same XPath in both messages.
            // Both messages must therefore list their LIST params in the same order.
            for (int nKeyValueLists = 1; nKeyValueLists < 100000; nKeyValueLists++)
            {
                string strListParamNode = $"mm_message/mm_config/param[@type=\"LIST\"][{nKeyValueLists}]";
                string strKeyValueListName = xmlConfigExisting.GetNodeValue($"{strListParamNode}/@name");
                string strTypeDescriptionNode = $"{strListParamNode}/value/list_descriptor";
                if (string.IsNullOrEmpty(strKeyValueListName)) break; //break if there is not a list node
                // Ends up as the id of the last existing member read, and new members are numbered
                // after it.
                int nMaxListMemberID = 0;
                // Existing members are walked in document order and matched to the new message by
                // guid. The walk stops at the first member without a guid.
                for (int i = 1; i < 100000; i++)
                {
                    //sync existing items to existing items incl. deletion
                    string strListItemNode = $"{strListParamNode}/value/list_member[{i}]";
                    string strInternalGUID = xmlConfigExisting.GetNodeValue($"{strListItemNode}/@guid");
                    if (string.IsNullOrEmpty(strInternalGUID)) break; //break if there is not a list item node
                    nMaxListMemberID = xmlConfigExisting.GetNodeIntValue($"{strListItemNode}/@id");
                    string strListItemGUIDNode = $"{strListParamNode}/value/list_member[@guid=\"{strInternalGUID}\"]";
                    string strListItemGUID = xmlConfigNew.GetNodeValue($"{strListItemGUIDNode}/@guid");
                    string strListItemOperationNode = $"{strListItemGUIDNode}/@operation";
                    // A member present in both messages is marked delete when the new message
                    // marks it so. Otherwise its parameter values are compared, using the existing
                    // message's descriptor.
                    if (!string.IsNullOrEmpty(strListItemGUID)) //service configuration object exist in new config
                    {
                        string strModifyOperation = xmlConfigNew.GetNodeValue(strListItemOperationNode);
                        if ((ModifyOperation)EnumHelper.ParseToEnum(typeof(ModifyOperation), strModifyOperation, true, ModifyOperation.None) == ModifyOperation.Delete)
                        {
                            if ((updateMode & ConfigurationUpdateModes.ServiceDelete) == ConfigurationUpdateModes.ServiceDelete)
                                xmlConfigMessageResult.PutNode(strListItemOperationNode, ModifyOperation.Delete.ToString().ToLower());
                        }
                        else
                        {
                            // With ServiceModify, the member's whole content is replaced from the
                            // new message and marked modify. Without it, only a changed value of
                            // the Name parameter is copied, and the member is then marked modify
                            // as well.
                            if (!ConfigurationsParamsValuesEquals(xmlConfigExisting, xmlConfigNew, $"{strListItemGUIDNode}/param", $"{strTypeDescriptionNode}/param"))//check if parameter values are different
                            {
                                if ((updateMode & ConfigurationUpdateModes.ServiceModify) == ConfigurationUpdateModes.ServiceModify)
                                {
                                    xmlConfigMessageResult.PutRawXml(strListItemGUIDNode, xmlConfigNew.GetInnerXml(strListItemGUIDNode));
                                    xmlConfigMessageResult.PutNode(strListItemOperationNode, ModifyOperation.Modify.ToString().ToLower());
                                }
                                else
                                {
                                    //modify mode no items -> try to modify only name field
                                    string strNameField = $"{strListItemGUIDNode}/param[@name=\"Name\"]";
                                    string strOldName = xmlConfigExisting.GetNodeValue($"{strNameField}/value");
                                    string strNewName = xmlConfigNew.GetNodeValue($"{strNameField}/value");
                                    if (strOldName != strNewName)
                                    {
                                        xmlConfigMessageResult.PutNode($"{strNameField}/value", strNewName);
                                        xmlConfigMessageResult.PutNode(strListItemOperationNode, ModifyOperation.Modify.ToString().ToLower());
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //deleted in source -> also delete in target
                        if ((updateMode & ConfigurationUpdateModes.ServiceDelete) == ConfigurationUpdateModes.ServiceDelete)
                            xmlConfigMessageResult.PutNode(strListItemOperationNode, ModifyOperation.Delete.ToString().ToLower());
                    }
                }
                //add new items to existing items
                for (int i = 1; i < 100000; i++)
                {
                    // Members of the new message are walked by position within the same list. A
                    // member is added when its guid is missing from the existing list, or when its
                    // own operation attribute parses to Add, unless it is marked delete.
                    string strListItemNode = $"{strListParamNode}/value/list_member[{i}]";
                    string sGuid = xmlConfigNew.GetNodeValue($"{strListItemNode}/@guid");
                    if (string.IsNullOrEmpty(sGuid)) break; //break if there is not a list item node
                    string strModifyOperation = xmlConfigNew.GetNodeValue($"{strListItemNode}/@operation");
                    ModifyOperation modifyOperation = (ModifyOperation)EnumHelper.ParseToEnum(typeof(ModifyOperation), strModifyOperation, true, ModifyOperation.None);
                    if (modifyOperation != ModifyOperation.Delete) //dont create deleted list member
                    {
                        if (!string.IsNullOrEmpty(sGuid))
                        {
                            string strSearch = $"{strListParamNode}/value/list_member[@guid=\"{sGuid}\"]";
                            string sExistingGuid = xmlConfigExisting.GetNodeValue($"{strSearch}/@guid");
                            if (string.IsNullOrEmpty(sExistingGuid))
                            {
                                modifyOperation = ModifyOperation.Add;
                            }
                        }
                        if (modifyOperation == ModifyOperation.Add)
                        {
                            if ((updateMode & ConfigurationUpdateModes.ServiceAdd) == ConfigurationUpdateModes.ServiceAdd)
                            {
                                // The new member's XML is appended unchanged. The last
                                // list_member, which is the one just appended, then gets the next
                                // id and operation add. Example: existing ids 1, 2, 5 leave the
                                // counter at 5, so two added members get 6 and 7.
                                xmlConfigMessageResult.AddRawXml($"{strListParamNode}/value", xmlConfigNew.GetXml(strListItemNode));
                                nMaxListMemberID++;
                                xmlConfigMessageResult.PutNode($"{strListParamNode}/value/list_member[last()]/@id", nMaxListMemberID);
                                xmlConfigMessageResult.PutNode($"{strListParamNode}/value/list_member[last()]/@operation", ModifyOperation.Add.ToString().ToLower());
                            }
                        }
                    }
                }
            }
            return xmlConfigMessageResult;
        }

        /// <summary>
        /// compares all eqqual named nodes below a given root to document 1 and compare the values with the document 2
        /// </summary>
        /// <param name="xmlConfig1">document 1. equal node structure at 2 is expected. do not traverse deeper into nodes which doesnot exist in doc 2.</param>
        /// <param name="xmlConfig2">document 2</param>
        /// <param name="strXPathParams">xpath of the parent of the params</param>
        /// <param name="strXPathParamDescriptor">xpath of the parent of the param descriptors</param>
        /// <returns>true if values (params) are equal excluding secured param values, and template items by the same ServiceData</returns>
        private static bool ConfigurationsParamsValuesEquals(CXMLMessage xmlConfig1, CXMLMessage xmlConfig2, string strXPathParams, string strXPathParamDescriptor)
        {
            // Walks the first message's descriptor params by position and compares the value of
            // the param with each name in both messages. The first difference returns false, and
            // reaching a descriptor entry without a name returns true.
            for (int i = 1; i < 100000; i++)
            {
                string strXPathParamNode = strXPathParamDescriptor + $"[{i}]";
                string strName = xmlConfig1.GetNodeValue(strXPathParamNode + "/@name");
                if (string.IsNullOrEmpty(strName)) return true;
                string strType = xmlConfig1.GetNodeValue(strXPathParamNode + "/@type");

                string strXpathParamNameNode = strXPathParams + $"[@name=\"{strName}\"]";
                // For a LIST, the j-th member id of the first message must also exist as an id in
                // the second, and that member's params are compared recursively against the list's
                // own descriptor. When both messages run out of members at the same position, the
                // whole comparison ends with true. When only the first runs out, it ends with
                // false.
                if (strType == "LIST")
                {
                    for (int j = 1; j < 100000; j++)
                    {
                        string strListMember = $"{strXpathParamNameNode}/value/list_member[{j}]";
                        string strGUID1 = xmlConfig1.GetNodeValue(strListMember + "/@id");
                        string strGUID2 = xmlConfig2.GetNodeValue(strListMember + "/@id");
                        if (string.IsNullOrEmpty(strGUID1)) //last item readed without id
                        {
                            if (string.IsNullOrEmpty(strGUID2))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        string strListMemberByID = $"{strXpathParamNameNode}/value/list_member[@id=\"{strGUID1}\"]";
                        strGUID2 = xmlConfig2.GetNodeValue(strListMemberByID + "/@id");
                        if (strGUID1 != strGUID2)
                        {
                            return false;
                        }
                        if (!ConfigurationsParamsValuesEquals(xmlConfig1, xmlConfig2,
                          $"{strListMemberByID}/param",
                          $"{strXPathParamNode}/value/list_descriptor/param"))
                        { return false; }
                    }
                }
                // This part covers non-list params, because the list loop above returns before
                // reaching it unless it runs through all of its indexes.
                int webShow = xmlConfig1.GetNodeIntValue(strXPathParamNode + "/@webshow");
                string strVal1 = xmlConfig1.GetNodeValue(strXpathParamNameNode + "/value");
                string strVal2 = xmlConfig2.GetNodeValue(strXpathParamNameNode + "/value");
                // Parameters whose webshow attribute has the bit with value 2 set are left out of
                // the comparison. For example, webshow="3" is skipped and webshow="1" is compared.
                // A missing attribute, read as -1 here, counts as 0, so the parameter is compared.
                if (webShow < 0 || (webShow & 2) == 0)
                {
                    // Differing text is decrypted on both sides with the key store key and
                    // compared again. The same secret encrypted twice into different cipher text
                    // therefore counts as equal, while values that fail to decrypt are compared as
                    // they are.
                    if (strVal1 != strVal2)
                    {
                        strVal1 = DecryptValue(strVal1) as string;
                        strVal2 = DecryptValue(strVal2) as string;
                        if (strVal1 != strVal2)
                        {
                            return false;
                        }
                    }
                }
            }
            return false; //there is no item in the descriptor so there is nothing to compare
        }

        /// <summary>
        /// compares if two blocks of configuration descriptor XML blocks are equal
        /// </summary>
        /// <param name="xmlConfig1"></param>
        /// <param name="xmlConfig2"></param>
        /// <returns></returns>
        public static bool ConfigurationsParamsDescriptorEquals(CXMLMessage xmlConfig1, CXMLMessage xmlConfig2)
        {
            // Compares the top-level param layouts of two messages, including nested list
            // descriptors, but not their values.
            return ConfigurationsParamsDescriptorEquals(xmlConfig1, xmlConfig2, "mm_message/mm_config/param");
        }

        /// <summary>
        /// compares all equal named nodes below a given root to document 1 and compare the values with the document 2
        /// </summary>
        /// <param name="xmlConfig1">document 1. equal node structure at 2 is expected. do not traverse deeper into nodes which doesnot exist in doc 2.</param>
        /// <param name="xmlConfig2">document 2</param>
        /// <param name="strXPathRoot">xpath of the root</param>
        /// <returns></returns>
        private static bool ConfigurationsParamsDescriptorEquals(CXMLMessage xmlConfig1, CXMLMessage xmlConfig2, string strXPathRoot)
        {
            // At each position both messages must have the same name and type attributes. The walk
            // ends with true when both lack a name at the same position. Example: if the first
            // message has 3 params and the second 4, position 4 compares an empty name with a real
            // one and returns false. LIST params recurse into their list_descriptor params.
            for (int i = 1; i < 100000; i++)
            {
                string strXPathParamNode = strXPathRoot + $"[{i}]";
                string strName = xmlConfig1.GetNodeValue(strXPathParamNode + "/@name");
                string strType = xmlConfig1.GetNodeValue("" + strXPathParamNode + "/@type");
                if (xmlConfig2.GetNodeValue(strXPathParamNode + "/@name") != strName) return false;
                if (xmlConfig2.GetNodeValue(strXPathParamNode + "/@type") != strType) return false;
                if (string.IsNullOrEmpty(strName))
                {
                    return true;
                }
                if (strType == "LIST")
                {
                    if (ConfigurationsParamsDescriptorEquals(xmlConfig1, xmlConfig2, $"{strXPathParamNode}/value/list_descriptor/param") == false)
                        return false;
                }
            }
            return false; //there is no item in the descriptor so there is nothing to compare
        }

    }
}
