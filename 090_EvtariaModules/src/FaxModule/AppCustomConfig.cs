/*
 * Seeds Windows registry values from a configuration section, but only where they are not already
 * present. Create walks each key element and reads its path, valueKey, type and value attributes.
 * It converts the text to the requested registry kind and writes it only if the value is missing,
 * so existing settings are not overwritten. The result is true when every element was processed,
 * and false on a null section or at the first failure.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Text;
using Microsoft.Win32;

namespace Evtaria.Modules.FaxModule
{
    public class AppCustomConfig : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            if (section == null)
            {
                return false;
            }

            try
            {
                // Elements are handled in document order. An exception on one element stops the
                // loop, and values already written for earlier elements stay in place.
                foreach (XmlNode node in section.SelectNodes("key"))
                {
                    // A missing attribute makes the indexer return null, so .Value throws and
                    // Create returns false.
                    string path = node.Attributes["path"].Value;
                    string valuekey = node.Attributes["valueKey"].Value;
                    string regtype = node.Attributes["type"].Value;
                    string value = node.Attributes["value"].Value;

                    // Does the value exist? -> then don't change it
                    if (Registry.GetValue(path, valuekey, null) == null)
                    {
                        RegistryValueKind kind;
                        object toSet;
                        // Type names are matched case-sensitively, so "string" or "dword" fall
                        // through to the unsupported branch.
                        if (regtype.Equals("String"))
                        {
                            kind = RegistryValueKind.String;
                            toSet = value;
                        }
                        else if (regtype.Equals("DWord"))
                        {
                            kind = RegistryValueKind.DWord;
                            toSet = uint.Parse(value);
                        }
                        else if (regtype.Equals("Binary"))
                        {
                            kind = RegistryValueKind.Binary;
                            byte[] bytes;

                            // UTF-16LE gives two bytes per character: "ab" becomes 4 bytes, and
                            // the copy below is 6 bytes with the last two zero.
                            toSet = Encoding.Unicode.GetBytes(value);
                            // Yes, Unicode needs a 0-Terminated string!
                            // So we provide an additional zero-termination.
                            bytes = new byte[(toSet as byte[]).Length + 2];
                            Array.Copy(toSet as byte[], bytes, (toSet as byte[]).Length);
                            bytes[bytes.Length - 2] = 0;
                            bytes[bytes.Length - 1] = 0;

                            toSet = bytes;
                        }
                        else
                        {
                            throw new Exception("Type not supported.");
                        }
                        Registry.SetValue(path, valuekey,toSet,kind);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
