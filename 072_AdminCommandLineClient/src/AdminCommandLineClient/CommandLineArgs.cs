/*
 * Parses command-line arguments into a keyword-to-value dictionary by case-insensitive prefix
 * match, and writes a type's assembly-qualified name into an XML config file. Parse runs once from
 * the constructor, and the query methods only read the result. The config task reports a
 * TaskResults value plus a message, and on failure takes its message from BaseTask.LogException.
 */
using System;
using System.Collections.Generic;

namespace AdminCommandLineClient
{
    class CommandLineArgs
    {
        /// <summary>
        /// Keyed by the keyword as it appears in the keywords list, not as typed; the value is the
        /// cleaned text after the keyword.
        /// </summary>
        Dictionary<string, string> m_dictKeys = new Dictionary<string, string>();

        public CommandLineArgs(string[] args, string[] keywords)
        {
            Parse(args, keywords);
        }

        public bool HasKey(string strKey)
        {
            return m_dictKeys.ContainsKey(strKey);
        }

        /// <summary>
        /// For a keyword "-force" passed alone, the stored value is "", so HasKey is true but this
        /// is false.
        /// </summary>
        public bool HasKeyAndValue(string strKey)
        {
            return !string.IsNullOrEmpty(GetValue(strKey));
        }

        public string GetValue(string strKey)
        {
            string strRetVal;
            if (m_dictKeys.TryGetValue(strKey, out strRetVal))
            {
                return strRetVal;
            }

            return null;
        }

        /// <summary>
        /// Null or empty args leave the dictionary empty, while keywords must be non-null. Each
        /// argument is tested against every keyword, so it is stored under each keyword that
        /// prefixes it. For a repeated keyword, the first argument wins.
        /// </summary>
        void Parse(string[] args, string[] keywords)
        {
            if (args == null || args.Length == 0)
            {
                return;
            }

            foreach (string strArgument in args)
            {
                if (!string.IsNullOrEmpty(strArgument))
                {
                    foreach (string strKeyword in keywords)
                    {
                        if (strArgument.StartsWith(strKeyword, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!m_dictKeys.ContainsKey(strKeyword))
                            {
                                // Add argument to the dictionary
                                m_dictKeys.Add(strKeyword, CleanArgument(strArgument, strKeyword));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cuts by the keyword's length because Parse matched it ignoring case: keyword "-db=" and
        /// argument "-DB= \"x y\"" give " \"x y\"", then "\"x y\"", then "x y". Only one leading
        /// and one trailing quote are removed, each independently.
        /// </summary>
        string CleanArgument(string strArgument, string strKeyword)
        {
            // Remove keyword and "="
            strArgument = strArgument.Remove(0, strKeyword.Length);
            strArgument = strArgument.Trim();

            if (strArgument.StartsWith("\""))
            {
                strArgument = strArgument.Remove(0, 1);
            }

            if (strArgument.EndsWith("\""))
            {
                strArgument = strArgument.Remove(strArgument.Length - 1, 1);
            }

            strArgument = strArgument.Trim();
            return strArgument;
        }
    }

    class AssemblyTypeInAppConfigUpgrader : BaseTask
    {
        /// <summary>
        /// strError stays "" when the node already holds the name, and carries a note when the file
        /// was rewritten. If the type is not found, GetType returns null, the next line throws, and
        /// the method returns InternalError.
        /// </summary>
        public static TaskResults WriteAssemblyTypeFullQualifiedNameInAppConfig(string strPathToAssembly, string strClassType, string strPathToAppConfig, string strXPath, out string strError)
        {
            try
            {
                strError = "";
                System.Reflection.Assembly extAssembly = System.Reflection.Assembly.LoadFile(strPathToAssembly);                
                System.Type assemblyLoginClass = extAssembly.GetType(strClassType);

                string strTypeQualifiedName = assemblyLoginClass.AssemblyQualifiedName;

                System.Xml.XmlDocument appConfig = new System.Xml.XmlDocument();
                appConfig.Load(strPathToAppConfig);
                System.Xml.XmlNode typeNode = appConfig.SelectSingleNode(strXPath);
                if (typeNode.Value != strTypeQualifiedName)
                {
                    typeNode.Value = strTypeQualifiedName;
                    appConfig.Save(strPathToAppConfig);
                    strError = string.Format("Full Qualified Name '{0}' written into '{1}'.", strTypeQualifiedName, strPathToAppConfig);
                }
                return TaskResults.OK;
            }
            catch (Exception ex)
            {
                strError = LogException(ex);
                return TaskResults.InternalError;
            }
        }
    }
}
