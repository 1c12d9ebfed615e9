/*
 * Describes one MSMQ queue by machine, scope, queue name and address specification, and converts
 * between that description and two string forms. Path and DirectFormatName rebuild a backslash
 * path or a DIRECT= format name from the current property values on every read, so nothing is
 * cached. FromPath and FromDirectFormatName go the other way: they parse such a string back into
 * the same properties and throw ArgumentException when no recognised shape matches. The parsers
 * assign MachineName through its setter, so local names are folded to "." the same way whether
 * they are set directly or parsed.
 */
using System;
using System.Messaging;
using Evtaria.Common.Conversion;

namespace Evtaria.MessageQueuing.MSMQ2
{
    public class MSMQInfo
    {
        public string QueueName { get; set; }
        /// <summary>
        /// Starts as "." so an instance is local until a machine name is set; "." is the
        /// local-machine form written into both Path and DirectFormatName.
        /// </summary>
        private string m_strMachineName = ".";
        public string MachineName
        {
            get
            {
                return m_strMachineName;
            }
            set
            {
                m_strMachineName = value;
                // Null, empty, "localhost" or this computer's own name (compared
                // case-insensitively in the current culture) are all stored as "."; for example
                // "LOCALHOST" becomes ".", so IsLocalQueue and the built strings treat every
                // spelling of the local machine alike.
                if (string.IsNullOrEmpty(m_strMachineName) || m_strMachineName.Equals("localhost", StringComparison.CurrentCultureIgnoreCase) || m_strMachineName.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase))
                {
                    m_strMachineName = ".";
                }
            }
        }
        public MessageQueueTypes Type { get; set; }
        public MessageQueueScopes Scope { get; set; }
        public MessageQueueAddressSpecifications AddressSpecification { get; set; }
        public bool IsLocalQueue
        {
            get { return MachineName == "."; }
            set { MachineName = "."; }
        }
        /// <summary>
        /// Read only by the HTTP and HTTPS forms of DirectFormatName; the main constructor sets it
        /// to "msmq".
        /// </summary>
        public string MSMQVirtualDirectory { get; set; }
        /// <summary>
        /// For machine "srv", Private scope and queue "orders", this yields "srv\Private$\orders".
        /// </summary>
        public string Path
        {
            get
            {
                string strPath = string.Format(@"{0}\", MachineName);
                // Journal scopes append Journal$ after the queue name, and the machine-wide scopes
                // ignore QueueName; a Scope value not listed here leaves only the machine prefix,
                // e.g. "srv\".
                switch (Scope)
                {
                    case (MessageQueueScopes.Public):
                        strPath += QueueName;
                        break;
                    case (MessageQueueScopes.Private):
                        strPath += string.Format(@"Private$\{0}", QueueName);
                        break;
                    case (MessageQueueScopes.Journal):
                        strPath += string.Format(@"{0}\Journal$", QueueName);
                        break;
                    case (MessageQueueScopes.PrivateJournal):
                        strPath += string.Format(@"Private$\{0}\Journal$", QueueName);
                        break;
                    case (MessageQueueScopes.MachineJournal):
                        strPath += "Journal$";
                        break;
                    case (MessageQueueScopes.MachineDeadLetter):
                        strPath += "Deadletter$";
                        break;
                    case (MessageQueueScopes.MachineTransactionalDeadLetter):
                        strPath += "XactDeadletter$";
                        break;
                } //end switch
                return strPath;
            }
        }
        /// <summary>
        /// The "FormatName:" prefix added here is one of the two prefixes FromDirectFormatName
        /// accepts.
        /// </summary>
        public string DirectFormatNameFull
        {
            get
            {
                return "FormatName:" + DirectFormatName;
            }
        }
        public string DirectFormatName
        {
            get
            {
                // AddressSpecification.ToString() gives the enum member name, so OS with machine
                // "srv" starts the name as "DIRECT=OS:srv\".
                string strDirectFormatName = string.Format(@"DIRECT={0}:{1}\", AddressSpecification.ToString(), MachineName);
                bool bHttp = AddressSpecification == MessageQueueAddressSpecifications.HTTP || AddressSpecification == MessageQueueAddressSpecifications.HTTPS;
                if (bHttp)
                {
                    strDirectFormatName = String.Format("DIRECT={0}://{1}/{2}/", AddressSpecification.ToString(), MachineName, MSMQVirtualDirectory);
                }

                // Queue journals take a ";JOURNAL" suffix and machine-wide queues go through
                // SYSTEM$, unlike the Journal$ segments Path uses; Private scope on "srv" with
                // queue "orders" gives "DIRECT=OS:srv\PRIVATE$\orders".
                switch (Scope)
                {
                    case (MessageQueueScopes.Public):
                        strDirectFormatName += QueueName;
                        break;
                    case (MessageQueueScopes.Private):
                        strDirectFormatName += string.Format(@"PRIVATE$\{0}", QueueName);
                        break;
                    case (MessageQueueScopes.Journal):
                        strDirectFormatName += string.Format(@"{0};JOURNAL", QueueName);
                        break;
                    case (MessageQueueScopes.PrivateJournal):
                        strDirectFormatName += string.Format(@"PRIVATE$\{0};JOURNAL", QueueName);
                        break;
                    case (MessageQueueScopes.MachineJournal):
                        strDirectFormatName += "SYSTEM$;JOURNAL";
                        break;
                    case (MessageQueueScopes.MachineDeadLetter):
                        strDirectFormatName += "SYSTEM$;DEADLETTER";
                        break;
                    case (MessageQueueScopes.MachineTransactionalDeadLetter):
                        strDirectFormatName += "SYSTEM$;DEADXACT";
                        break;
                } //end switch
                // The HTTP form is a URL, so a private queue's part is joined with '/'.
                return bHttp ? strDirectFormatName.Replace('\\', '/') : strDirectFormatName;
            }
        }
        /// <summary>
        /// Chains to the three-argument constructor; the empty machine name becomes "." in the
        /// setter, giving a local, private, InOut queue with OS addressing.
        /// </summary>
        public MSMQInfo() : this("") { }
        public MSMQInfo(string strQueueName) : this(strQueueName, "") { }
        public MSMQInfo(string strQueueName, string strMachineName)
        {
            QueueName = strQueueName;
            MachineName = strMachineName;
            Type = MessageQueueTypes.InOut;
            Scope = MessageQueueScopes.Private;
            AddressSpecification = MessageQueueAddressSpecifications.OS;
            MSMQVirtualDirectory = "msmq";
        }
        /// <summary>
        /// Copies every setting from an existing description except the queue name, which is
        /// replaced; a null msmqInfo throws NullReferenceException on the first member access.
        /// </summary>
        public MSMQInfo(MSMQInfo msmqInfo, string strQueueName)
        {
            QueueName = strQueueName;
            MachineName = msmqInfo.MachineName;
            Type = msmqInfo.Type;
            Scope = msmqInfo.Scope;
            AddressSpecification = msmqInfo.AddressSpecification;
            MSMQVirtualDirectory = msmqInfo.MSMQVirtualDirectory;
        }

        /// <summary>
        /// Parses a backslash path like the ones Path produces. Empty segments are dropped, so
        /// leading or doubled backslashes do not change the segment count.
        /// </summary>
        public void FromPath(string strPath)
        {
            string[] arr = strPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            // Two segments mean a machine plus one name: the three system names, matched
            // case-insensitively, select machine-wide scopes, and anything else is a public queue,
            // e.g. "srv\orders".
            if (arr.Length == 2)
            {
                MachineName = arr[0];
                Scope = MessageQueueScopes.Public;
                QueueName = "";
                switch (arr[1].ToUpper())
                {
                    case "JOURNAL$":
                        Scope = MessageQueueScopes.MachineJournal;
                        break;
                    case "DEADLETTER$":
                        Scope = MessageQueueScopes.MachineDeadLetter;
                        break;
                    case "XACTDEADLETTER$":
                        Scope = MessageQueueScopes.MachineTransactionalDeadLetter;
                        break;
                    default:
                        Scope = MessageQueueScopes.Public;
                        QueueName = arr[1];
                        break;

                }
                return;
            }
            else if (arr.Length == 3)
            {
                // Three segments are either machine\Private$\queue or machine\queue\Journal$; the
                // Private$ test runs first, so "srv\Private$\Journal$" is read as a private queue
                // named "Journal$".
                if (arr[1].ToUpper() == "PRIVATE$")
                {
                    MachineName = arr[0];
                    Scope = MessageQueueScopes.Private;
                    QueueName = arr[2];
                    return;
                }
                else if (arr[2].ToUpper() == "JOURNAL$")
                {
                    MachineName = arr[0];
                    Scope = MessageQueueScopes.Journal;
                    QueueName = arr[1];
                    return;
                }
            }
            // Assignments happen only in branches that return, so no property has changed when
            // this throws.
            throw new ArgumentException("Invalid path specified");
        }
        public void FromDirectFormatName(string strFormatName)
        {
            string[] arr = strFormatName.Split(new char[] { '=', ':' }, StringSplitOptions.RemoveEmptyEntries);

            // can it be formatname:direct=...
            MessageQueueAddressSpecifications tmpAddressSpecificationParse = MessageQueueAddressSpecifications.OS;
            String specifiedDirectFormatNameContent = null;
            // With the FormatName prefix the address token is arr[2], without it arr[1]; if
            // EnumHelper.TryParseToEnum rejects that token, the content stays null and the call
            // ends in the ArgumentException below.
            if (arr.Length > 3 && arr[0].ToUpper() == "FORMATNAME" && arr[1].ToUpper() == "DIRECT")
            {
                if (EnumHelper.TryParseToEnum(arr[2], out tmpAddressSpecificationParse, true))
                {
                    specifiedDirectFormatNameContent = arr[3];
                }
            }
            else if (arr.Length > 2 && arr[0].ToUpper() == "DIRECT" )
            {
                if (EnumHelper.TryParseToEnum(arr[1], out tmpAddressSpecificationParse, true))
                {
                    specifiedDirectFormatNameContent = arr[2];
                }
            }

            if(!string.IsNullOrEmpty(specifiedDirectFormatNameContent))
            {
                if (tmpAddressSpecificationParse == MessageQueueAddressSpecifications.HTTP ||
                    tmpAddressSpecificationParse == MessageQueueAddressSpecifications.HTTPS)
                {
                    // An HTTP or HTTPS part starting with "//" is split on '/', and its first
                    // three segments become machine, virtual directory and queue, with Public
                    // scope; other HTTP shapes fall through to the backslash parsing.
                    if(specifiedDirectFormatNameContent.StartsWith("//"))
                    {
                        arr = specifiedDirectFormatNameContent.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (arr.Length > 2)
                        {
                            Scope = MessageQueueScopes.Public;
                            AddressSpecification = tmpAddressSpecificationParse;
                            MachineName = arr[0];
                            MSMQVirtualDirectory = arr[1];
                            QueueName = arr[2];
                            return;
                        }
                    }
                }

                // Uses the same segment counts as FromPath but with the DIRECT suffixes:
                // SYSTEM$;JOURNAL and its siblings for machine-wide queues, and ";JOURNAL" at the
                // end of a queue name for that queue's journal.
                arr = specifiedDirectFormatNameContent.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length == 2)
                {
                    MachineName = arr[0];
                    Scope = MessageQueueScopes.Public;
                    AddressSpecification = tmpAddressSpecificationParse;
                    QueueName = "";
                    switch (arr[1].ToUpper())
                    {
                        case "SYSTEM$;JOURNAL":
                            Scope = MessageQueueScopes.MachineJournal;
                            break;
                        case "SYSTEM$;DEADLETTER":
                            Scope = MessageQueueScopes.MachineDeadLetter;
                            break;
                        case "SYSTEM$;DEADXACT":
                            Scope = MessageQueueScopes.MachineTransactionalDeadLetter;
                            break;
                        default:
                            // "orders;journal" matches case-insensitively, and QueueName keeps the
                            // original text minus the eight-character suffix, "orders".
                            if (arr[1].ToUpper().EndsWith(";JOURNAL"))
                            {
                                Scope = MessageQueueScopes.Journal;
                                QueueName = arr[1].Substring(0, arr[1].Length - (";JOURNAL").Length); 
                                break;
                            }
                            else
                            {
                                Scope = MessageQueueScopes.Public;
                                QueueName = arr[1];
                                break;
                            }
                    }
                    return;
                }
                else if (arr.Length == 3 && arr[1].ToUpper() == "PRIVATE$")
                {
                    MachineName = arr[0];
                    Scope = MessageQueueScopes.Private;
                    AddressSpecification = tmpAddressSpecificationParse;
                    if (arr[2].ToUpper().EndsWith(";JOURNAL"))
                    {
                        Scope = MessageQueueScopes.PrivateJournal;
                        QueueName = arr[2].Substring(0, arr[2].Length - (";JOURNAL").Length);
                        return;
                    }
                    else
                    {
                        Scope = MessageQueueScopes.Private;
                        QueueName = arr[2];
                        return;
                    }
                }
            }
            // As in FromPath, properties are assigned only in branches that return, so a failed
            // parse leaves the object unchanged.
            throw new ArgumentException("Invalid format name specified");
        }
    }
}
