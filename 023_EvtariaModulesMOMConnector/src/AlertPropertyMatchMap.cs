/*
 * Loads, once per process, groups of property names from an XML file beside the module and answers
 * whether two names belong to the same group. GetInstance resolves the file path from
 * ModuleDirectory on its first call, parses it and hands the document to the private constructor.
 * The constructor turns each match element into a lowercased string array. IsPropertyMatch then
 * compares two lowercased names against those arrays. ModuleDirectory must be set before the first
 * GetInstance call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Evtaria.Modules.MOMConnector
{
    public class AlertPropertyMatchMap
    {
        // ==================================================
        // MEMBERS
        //
        private const string XML_PROPERTY_MATCH_MAP_FILE = "AlertPropertyMatchMap.xml";
        /// <summary>
        /// The single shared instance; stays null until a load succeeds.
        /// </summary>
        private static AlertPropertyMatchMap m_Instance;

        /// <summary>
        /// Each array is one group of names that count as equal, all lowercased.
        /// </summary>
        private List<string[]> m_listAlertPropertyMatches;

        // ==================================================
        // PUBLIC METHODS
        //

        /// <summary>
        /// Get's the instance for the initial dNotify Alert mappings.
        /// </summary>
        /// <returns></returns>
        public static AlertPropertyMatchMap GetInstance()
        {
            // Only the first successful call reads the file, so later changes to ModuleDirectory
            // or to the file have no effect.
            if (m_Instance == null)
            {
                var moduleDir = string.Empty;

                // A null or empty directory leaves moduleDir empty, so Path.Combine returns the
                // bare file name, resolved against the current working directory.
                if (!string.IsNullOrEmpty(ModuleDirectory))
                {
                    moduleDir = ModuleDirectory;
                }

                var strXmlPropertyMatchMapFile = Path.Combine(moduleDir, XML_PROPERTY_MATCH_MAP_FILE);
                var xmlPropertyMatchMap = new XmlDocument();
                // Load throws if the file is missing or malformed; m_Instance then stays null and
                // the next call tries again.
                xmlPropertyMatchMap.Load(strXmlPropertyMatchMapFile);

                m_Instance = new AlertPropertyMatchMap(xmlPropertyMatchMap);
            }

            return m_Instance;
        }

        public static string ModuleDirectory { get; set; }

        // ==================================================
        // PROPERTIES
        //
        private List<string[]> AlertPropertyMatches
        {
            get
            {
                if (m_listAlertPropertyMatches == null)
                {
                    m_listAlertPropertyMatches = new List<string[]>();
                }
                return m_listAlertPropertyMatches;
            }
        }

        // ==================================================
        // CTOR
        //
        private AlertPropertyMatchMap(XmlDocument xmlPropertyMatchMap)
        {
            // Only direct children of the root are read; other nodes, such as comments named
            // "#comment", fail the name test and are skipped.
            foreach (XmlNode xmlMatches in xmlPropertyMatchMap.DocumentElement.ChildNodes)
            {
                if (xmlMatches.Name != "match")
                {
                    continue;
                }

                List<string> listMatchProperties = new List<string>();
                foreach (XmlNode xmlProperty in xmlMatches.ChildNodes)
                {
                    if (xmlProperty.Name != "property")
                    {
                        continue;
                    }

                    // Only lowercasing is applied, so surrounding whitespace in the element text
                    // is kept and would stop a match.
                    listMatchProperties.Add(xmlProperty.InnerText.ToLower());
                }

                // A match element with no property children adds an empty array, which can never
                // match.
                this.AlertPropertyMatches.Add(listMatchProperties.ToArray());
            }
        }

        // ==================================================
        // PUBLIC METHODS
        //

        /// <summary>
        /// Checks if the given properties match each other.
        /// The properties are is case in sensitive.
        /// </summary>
        /// <param name="strProperty1"></param>
        /// <param name="strProperty2"></param>
        /// <returns></returns>
        public bool IsPropertyMatch(string strProperty1, string strProperty2)
        {
            // Looking trough the mappings for one if the properties.
            foreach (string[] arrayMatchingProperties in this.AlertPropertyMatches)
            {
                // Example: for the group ["severity","priority"],
                // IsPropertyMatch("Severity","PRIORITY") finds both names and returns true. A null
                // argument throws on ToLower.
                bool bPropertyMatch1 = Array.IndexOf(arrayMatchingProperties, strProperty1.ToLower()) != -1;
                // The && skips the second lookup in groups that lack the first name.
                bool bPropertyMatch2 = bPropertyMatch1 && Array.IndexOf(arrayMatchingProperties, strProperty2.ToLower()) != -1;

                // If one occurence with both properties was found, they match.
                if (bPropertyMatch1 && bPropertyMatch2)
                {
                    return true;
                }
            }

            // No match found.
            return false;
        }
    }
}
