/*
 * Counts how many SMS parts a message body will need. Init loads the service-wide defaults from an
 * XML configuration file. The CXMLMessage overload routes multimedia messages to a converter and
 * counts its output; for other messages it reads an optional per-message method and length and
 * passes the body to the string overload. The string overload does the following in order:
 * switches non-Latin-1 text to UCS2 hex, resolves the splitting method, resolves the length limit,
 * doubles escape characters, and then counts parts. The calculator does not read the Active flag;
 * callers decide whether to use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Unicode;
using Evtaria.Xml;

namespace Evtaria.Common.Messaging
{
	public class SplittingCalculator
	{
		/// <summary>
		/// Applied when the EscapeCharacters setting is "1". Each of these characters is then
		/// counted twice toward the length limit.
		/// </summary>
		private const string GSM_ESCAPE_CHARACTERS = "^{}\\[~]|€";


		#region constants
		//defaults
		private const SplittingMethods DEFAULT_SPLITTING_METHOD_TEXT = SplittingMethods.Concatenated;
		private const SplittingMethods DEFAULT_SPLITTING_METHOD_BINARY = SplittingMethods.Concatenated;
		/// <summary>
		/// Default limit for plain text in characters.
		/// </summary>
		private const int DEFAULT_MAX_TEXT_LENGTH = 160;
		/// <summary>
		/// Default binary limit in bytes; it is doubled when used because binary and UCS2 bodies
		/// are counted as hex, two characters per byte.
		/// </summary>
		private const int DEFAULT_MAX_BINARY_LENGTH = 140;

		//constants
		private const int MAX_MESSAGE_LENGTH_UNDEFINED = 0;
		/// <summary>
		/// When UseDefaultsIfSplittingIsDisabled is set, a per-message -1 is turned into 0 so the
		/// configured limit applies.
		/// </summary>
		private const int MAX_MESSAGE_LENGTH_INFINITE = -1;
		#endregion

		#region properties

		/// <summary>
		/// Gets/sets the value indicatig whether the Message Splitting is active.
		/// </summary>
		public bool Active { get; set; }

		/// <summary>
		/// Gets/sets the splitting method, which should be applied for text messages.
		/// </summary>
		public SplittingMethods SplittingMethodText { get; set; }

		/// <summary>
		/// Gets/sets the splitting method, which should be applied for binary messages.
		/// </summary>
		public SplittingMethods SplittingMethodBinary { get; set; }

		/// <summary>
		/// Gets/sets the maximum lentgh (by character count), which a text message should have.
		/// </summary>
		public int MaxTextLength { get; set; }

		/// <summary>
		/// Gets/sets the maximum length (by byte count), which a binary message should have.
		/// </summary>
		public int MaxBinaryLength { get; set; }

		/// <summary>
		/// Gets/sets the maximum time, how long the Server should store the parts of the split message.
		/// </summary>
		public int MaxStorageTime { get; set; }

		/// <summary>
		/// Get/sets the indicator, if parts of message should be deleted, the moment we get a final state message.
		/// </summary>
		public bool DeleteMsgPartsIfStatusIsFinal { get; set; }

		/// <summary>
		/// Gets/sets the source-port, which should be applied for Outgoing Message-Splitting. 
		/// </summary>
		public int SourcePort { get; set; }

		/// <summary>
		/// Gets/sets the destination-port, which should be applied for Outgoing Message-Splitting. 
		/// </summary>
		public int DestinationPort { get; set; }

		/// <summary>
		/// Gets/sets the which Services should split messages
		/// </summary>
		public string SplitMessagesForServices { get; set; }

		/// <summary>
		/// Gets/sets the which Services should ignore reassembling messages
		/// </summary>
		public string ReassemblingIgnoreServices { get; set; }

		/// <summary>
		/// Gets/sets the maximum time to wait for the status response of a message part.
		/// </summary>
		public int StatusResponseMaxWaitTime { get; set; }

		/// <summary>
		/// Every character in this string counts twice in plain text. Init replaces a configured
		/// "0" with no characters and "1" with the GSM set.
		/// </summary>
		public string EscapeCharacters { get; set; }

		/// <summary>
		/// True from the constructor. It turns Off methods and -1 or 0 lengths into working
		/// defaults instead of disabling splitting.
		/// </summary>
		public bool UseDefaultsIfSplittingIsDisabled { get; set; }

		public bool Initialized { get; private set; }

		#endregion

		/// <summary>
		/// Liefert ein Objekt.
		/// </summary>
		public SplittingCalculator()
		{
			// Init is not called here, so Initialized stays false and EscapeCharacters null until
			// Init runs.
			UseDefaultsIfSplittingIsDisabled = true;
		}

		/// <summary>
		/// Initialisiert das Object aus dem Splitter Config File
		/// </summary>
		public void Init(string strSplitterConfigurationFile)
		{
			// Init throws ApplicationException when the file cannot be loaded or has no "Active"
			// item.
			CXMLMessage xmlConfiguration = new CXMLMessage();

			if (!xmlConfiguration.LoadFromFile(strSplitterConfigurationFile))
			{
				throw new ApplicationException("Could not load splitter configuration from file: " + strSplitterConfigurationFile);
			}

			int iActive = xmlConfiguration.GetConfigParamInt("Active");
			// A negative result from GetConfigParamInt is treated as the item being missing.
			if (iActive < 0)
			{
				throw new ApplicationException("Invalid configuration: Config item \"Active\" not found");
			}

			this.Active = (iActive == 1);
			// The configured number goes through a string into SplittingMethods, falling back to
			// Undefined when it doesn't match.
			this.SplittingMethodText = (SplittingMethods)EnumHelper.ParseToEnum(typeof(SplittingMethods), xmlConfiguration.GetConfigParamInt("MethodText").ToString(), SplittingMethods.Undefined);
			this.SplittingMethodBinary = (SplittingMethods)EnumHelper.ParseToEnum(typeof(SplittingMethods), xmlConfiguration.GetConfigParamInt("MethodBinary").ToString(), SplittingMethods.Undefined);
			this.MaxStorageTime	= xmlConfiguration.GetConfigParamInt("MaxStorageTime");

			this.MaxTextLength = xmlConfiguration.GetConfigParamInt("MaxTextLength");
			this.MaxBinaryLength = xmlConfiguration.GetConfigParamInt("MaxBinaryLength");
			this.DeleteMsgPartsIfStatusIsFinal	= (xmlConfiguration.GetConfigParamInt("CleanMessageParts") == 1);

			this.SourcePort = xmlConfiguration.GetConfigParamInt("SourcePort");
			this.DestinationPort = xmlConfiguration.GetConfigParamInt("DestinationPort");

			this.SplitMessagesForServices = xmlConfiguration.GetConfigParamString("SplitMessagesForServices");
			this.ReassemblingIgnoreServices = xmlConfiguration.GetConfigParamString("ReassemblingIgnoreServices");

			this.StatusResponseMaxWaitTime = xmlConfiguration.GetConfigParamInt("StatusResponseMaxWaitTime");

			this.EscapeCharacters = xmlConfiguration.GetConfigParamString("EscapeCharacters");
			// Any value other than "0" or "1" is used literally as the set of escape characters.
			if (this.EscapeCharacters == "0")
			{
				this.EscapeCharacters = "";
			}
			else if (this.EscapeCharacters == "1")
			{
				this.EscapeCharacters = GSM_ESCAPE_CHARACTERS;
			}

			// Only set after every item was read; an exception above leaves it false.
			Initialized = true;
		}

		public int GetNumberOfParts(CXMLMessage xmlMessage)
		{
			// Multimedia messages are counted by building them, because their size depends on the
			// generated content, not the body text.
			string strService = CXMLMessage.GetModuleName(xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"));
			if (strService == "Multimedia Converter")
			{
				return CreateMultimediaMessages(xmlMessage).Length;
			}

			XMLMessageOptions msgOptions = (XMLMessageOptions)EnumHelper.ParseToEnum(typeof(XMLMessageOptions), xmlMessage.GetNodeValue("mm_message/mm_header/@msg_options"), XMLMessageOptions.NONE);
			
			SplitterSettings.SplitterSettings splitterSettings = null;
			// The data items SplittingMethod and MaxTextLength override the configuration for this
			// message. A non-numeric MaxTextLength leaves 0, and settings are created only if at
			// least one of the two is present.
			NameValueCollection nvcDataItems = xmlMessage.GetDataItems();
			string strMethode = nvcDataItems["SplittingMethod"];
			int nMaxLen = 0;
			int.TryParse(nvcDataItems["MaxTextLength"], out nMaxLen);
			if (!string.IsNullOrEmpty(strMethode) || nMaxLen != 0)
			{
				splitterSettings = 		
					new SplitterSettings.SplitterSettings()
						{
							SplittingMethod = strMethode,
							MessagesMaxCharacters = nMaxLen
						};
			}
			return GetNumberOfParts (xmlMessage.GetNodeValue("mm_message/mm_body"), msgOptions, splitterSettings);
		}

		public int GetNumberOfParts(string strText, XMLMessageOptions msgOptions)
		{
			return GetNumberOfParts(strText, msgOptions, null);
		}

		public int GetNumberOfParts(string strText, XMLMessageOptions msgOptions, SplitterSettings.SplitterSettings splitterSettings)
		{
			//UnicodeMessageFormat is not set and string contains non-codepage chars?
			if ((msgOptions & (XMLMessageOptions.EIGHT_BIT | XMLMessageOptions.UDH | XMLMessageOptions.UCS2)) == 0)
			{
				UnicodeHelper unicodeHelper = new UnicodeHelper();
				if (unicodeHelper.ContainsStringNonCodepageChars(strText))
				{
					strText = unicodeHelper.TextToUnicodeHex(strText);
					msgOptions |= XMLMessageOptions.UCS2;
				}
			}

			SplittingMethods methode = SplittingMethods.Undefined;
			int nMaxLen = 0;
			if (splitterSettings != null)
			{
				methode = (SplittingMethods) EnumHelper.ParseToEnum(typeof(SplittingMethods), splitterSettings.SplittingMethod, SplittingMethods.Undefined);
				nMaxLen = splitterSettings.MessagesMaxCharacters;
			}

			// Per-message Off and -1 mean "use the configured value" here rather than disabling
			// splitting.
			if (UseDefaultsIfSplittingIsDisabled)
			{
				if (methode == SplittingMethods.Off)
				{
					methode = SplittingMethods.Undefined;
				}

				if (nMaxLen == MAX_MESSAGE_LENGTH_INFINITE)
				{
					nMaxLen = 0;
				}
			}

			//no service defined splitting methode?
			if (methode == SplittingMethods.Undefined)
			{
				// EIGHT_BIT or UDH messages use the binary method. A UCS2-only message uses the
				// text method but later gets the binary length limit.
				if ((msgOptions & (XMLMessageOptions.EIGHT_BIT | XMLMessageOptions.UDH)) > 0)
				{
					methode = this.SplittingMethodBinary;
					if (UseDefaultsIfSplittingIsDisabled)
					{
						if (methode == SplittingMethods.Off || methode == SplittingMethods.Undefined)
						{
							methode = SplittingMethods.Concatenated;
						}
					}
				}
				else
				{
					methode = this.SplittingMethodText;
					if (UseDefaultsIfSplittingIsDisabled)
					{
						if (methode == SplittingMethods.Off || methode == SplittingMethods.Undefined)
						{
							methode = SplittingMethods.Concatenated;
						}
					}

					//unicode message & default 7-Bit concatenation splitting methode
					if ((msgOptions & XMLMessageOptions.UCS2) == XMLMessageOptions.UCS2 && 
						methode == SplittingMethods.NBS7)
					{
						methode = SplittingMethods.NBS8;
					}
				}
			}

			//no service defined max length for messages?
			if (nMaxLen == 0)
			{
				if ((msgOptions & (XMLMessageOptions.EIGHT_BIT | XMLMessageOptions.UDH | XMLMessageOptions.UCS2)) > 0)
				{
					nMaxLen = this.MaxBinaryLength;
					// The binary limit is doubled to count hex digits, e.g. the default 140 bytes
					// becomes 280, which is 70 UCS2 characters. With defaults off, a configured -1
					// becomes -2, and the positive-limit check below then yields one part.
					if (UseDefaultsIfSplittingIsDisabled && (nMaxLen == -1 || nMaxLen == 0))
					{
						nMaxLen = DEFAULT_MAX_BINARY_LENGTH * 2;
					}
					else
					{
						nMaxLen = 2 * nMaxLen;
					}
				}
				else
				{
					nMaxLen = this.MaxTextLength;
					if (UseDefaultsIfSplittingIsDisabled)
					{
						// With defaults off, a text limit of 0 or -1 stays non-positive, so any
						// text counts as one part.
						if (nMaxLen == -1 || nMaxLen == 0)
						{
							nMaxLen = DEFAULT_MAX_TEXT_LENGTH;
						}
					}
				}
			}

			// Escape doubling applies only to plain text, after any UCS2 conversion, so hex bodies
			// are never touched.
			if ((msgOptions & (XMLMessageOptions.EIGHT_BIT | XMLMessageOptions.UDH | XMLMessageOptions.UCS2)) == 0)
			{
				strText = DuplicateExcapeCharacters(strText);
			}

			int nParts = 0;
			// Text within the limit, including empty text, is always one part. The method is
			// consulted only when the limit is exceeded.
			if (nMaxLen > 0 && strText.Length > nMaxLen)
			{
				switch (methode)
				{
					case SplittingMethods.Undefined:
						// Undefined is only reachable when defaults are off and the configuration
						// yields no method.
						throw new ApplicationException("Message will not be send. Undefined Splitting methode.");
					case SplittingMethods.Cut:
						return 1;
					case SplittingMethods.No:
						throw new ApplicationException("Message will not be send. Message is too large and splitting is disabled.");
					case SplittingMethods.Off:
						return 1;
				}

				// Each part loses the method's overhead, e.g. Concatenated at 160 leaves 148
				// characters per part.
				int nMaxLenWithoutOverhead = nMaxLen - GetSplittingOverheadPerPart(methode);

				//WordWrap
				if (methode == SplittingMethods.WordWrap || methode == SplittingMethods.Optimized)
				{
					strText = strText.Trim(new Char[]{' ', '\r', '\n'});

					nParts = 0;
					while (strText.Length > nMaxLenWithoutOverhead)
					{
						string strPartText = strText.Substring(0, nMaxLenWithoutOverhead);
						int nLastWordIndex = strPartText.LastIndexOfAny(new Char[]{' ', '\r', '\n'});
						//Trennung erst wenn letztes Wort länger 10 Zeichen ist und Rest mit anderen Zeichen nachher gefüllt werden kann.
						if (nLastWordIndex > (nMaxLenWithoutOverhead - 11))
						{
							strPartText = strPartText.Substring(0, nLastWordIndex).Trim(new Char[]{' ', '\r', '\n'});
						}
						// The remainder is trimmed so whitespace at a break point is never counted
						// toward the next part.
						strText = strText.Substring(strPartText.Length).Trim(new Char[]{' ', '\r', '\n'});
						nParts++;
					}
					if (strText.Length > 0)
					{
						nParts++;
					}
				}
				else
				{
					//everything
					nParts = (strText.Length / nMaxLenWithoutOverhead);
					if ((strText.Length % nMaxLenWithoutOverhead) > 0)
					{
						nParts++;
					}
				}
			}
			else
			{
				nParts = 1;
			}

			return nParts;
		}

		/// <summary>
		/// Builds the converter output for the method and device in the data items and splits it
		/// into parts. GetNumberOfParts uses only the resulting array length.
		/// </summary>
		private CXMLMessage[] CreateMultimediaMessages(CXMLMessage xmlMessage)
		{
			NameValueCollection nvcDataItems = xmlMessage.GetDataItems();

			string strMethod = nvcDataItems["Method"];
			string strURL = nvcDataItems["URL"];
			string strDevice = nvcDataItems["Device"];

			int nFormat = 0;
			string strFormat = nvcDataItems["Format"];
			if (!string.IsNullOrEmpty(strFormat))
			{
				int.TryParse(strFormat, out nFormat);
			}

			int nWapPushSISize = 0;
			// For WAP push, the Options item is read as a number and passed on as the size
			// argument.
			string strOptions = nvcDataItems["Options"];
			if (!string.IsNullOrEmpty(strOptions))
			{
				int.TryParse(strOptions, out nWapPushSISize);
			}

			string strServiceType = nvcDataItems["Service"];
			string strName = nvcDataItems["Name"];
			string strOpLogoPar = nvcDataItems["Operator"];
			string strText = nvcDataItems["Text"];

			string strMultimediaMessageXML = "";
			MultimediaConverter multiMediaConverter = new MultimediaConverter();

			uint nOptions = 0;
			int nMCC = 0;
			int nMNC = 0;
			if (!string.IsNullOrEmpty(strOpLogoPar)) 
			{
				// Operator is read as "mcc,mnc"; a value without a comma, or with parts that don't
				// parse, leaves both at 0.
				int nDelimiterPos = strOpLogoPar.IndexOf(',');
				if (nDelimiterPos >= 0)
				{
					nMCC = 0;
					int.TryParse(strOpLogoPar.Substring(0, nDelimiterPos), out nMCC);
					nMNC = 0;
					int.TryParse(strOpLogoPar.Substring(nDelimiterPos + 1), out nMNC);
				}
			}

			if (nFormat == 2) //Send a binary picture instead of a concatenated picture
			{
				nOptions |= 0x100;
			}
		
			try
			{
				if (strMethod == "SendLogo")
				{
					// A device that matches no branch leaves the XML empty, which leads to the
					// ApplicationException below.
					if (strDevice == "Nokia")
					{
						strMultimediaMessageXML = multiMediaConverter.PicToGrpGraphic (strURL, nOptions);
					}
					if (strDevice == "Siemens")
					{
						strMultimediaMessageXML = multiMediaConverter.PicToOldSiemens (strURL, nOptions);
					}
				}
				else if (strMethod == "SendOperatorLogo")
				{
					if (strDevice == "Nokia")
					{
						strMultimediaMessageXML = multiMediaConverter.PicToOpLogo (strURL, nMCC, nMNC, nOptions);
					}
				}
				else if (strMethod == "SendPictureMessage")
				{
					if (strDevice == "Nokia")
					{
						strMultimediaMessageXML = multiMediaConverter.PicToPicMsg (strURL, strText, nOptions);
					}
				}
				else if (strMethod == "SendRingingTone")
				{
					if (strDevice == "Motorola")
					{
						strMultimediaMessageXML = multiMediaConverter.SoundToMotorola (strURL, nOptions);
					}
					else if (strDevice == "Sagem")
					{
						strMultimediaMessageXML = multiMediaConverter.SoundToSagem (strURL, nOptions);
					}
					else if (strDevice == "Nokia")
					{
						strMultimediaMessageXML = multiMediaConverter.SoundToNokia (strURL, nOptions);
					}
					else if (strDevice == "Siemens")
					{
						strMultimediaMessageXML = multiMediaConverter.SoundToOldSiemens (strURL, nOptions);
					}
				}
				else if (strMethod == "SendEMS")
				{
					strMultimediaMessageXML = multiMediaConverter.GenerateEMS (strURL, strText, nOptions);
				}
				else if (strMethod == "SendWAPPush")
				{
					strMultimediaMessageXML =multiMediaConverter.GetWapPushMessage ( strName, strURL, nWapPushSISize);
				}
				else
				{
					throw new NotImplementedException(string.Format("Message Part Calculation for Multimedia message format {0} not implemented", strMethod));
				}
			}
			catch (NotImplementedException)
			{
				throw new NotImplementedException(string.Format("Message Part Calculation for Multimedia message format {0} not implemented", strMethod));
			}

			if (string.IsNullOrEmpty(strMultimediaMessageXML))
			{
				throw new ApplicationException ("Error on generating Multimedia Message");
			}

			// The converter splits its output; a null or empty result is reported as an error
			// rather than counted as zero parts.
			string[] aMessagesXML = multiMediaConverter.SplitMessage(strMultimediaMessageXML);
			if (aMessagesXML == null || aMessagesXML.Length == 0)
			{
				throw new ApplicationException ("Error on splitting generated Multimedia Message");
			}

			//Create message array
			List<CXMLMessage> messages = new List<CXMLMessage>();

			// One entry per part, each carrying a copy of the input message's XML.
			foreach (string strMessageXML in aMessagesXML)
			{
				CXMLMessage xmlMessageNew = new CXMLMessage();
				xmlMessageNew.SetXml(xmlMessage.GetXml());

				messages.Add(xmlMessageNew);
			}

			return messages.ToArray();
		}

		/// <summary>
		/// With EscapeCharacters "{}", the text "{a}" becomes "{{a}}", length 5. A null
		/// EscapeCharacters, as before Init runs, leaves the text unchanged.
		/// </summary>
		private string DuplicateExcapeCharacters(string strText)
		{
			if (this.EscapeCharacters != null)
			{
				foreach (char chEscape in this.EscapeCharacters)
				{
					strText = strText.Replace(chEscape.ToString(), string.Concat(chEscape, chEscape));
				}
			}
			return strText;
		}

		#region static methods
		/// <summary>
		/// Characters reserved in each part for the given method; they are subtracted from the
		/// length limit before counting. Methods without their own case give 0.
		/// </summary>
		public static int GetSplittingOverheadPerPart(SplittingMethods splittingMethod)
		{
			switch (splittingMethod)
			{
				case SplittingMethods.Undefined:
					return 0;
				case SplittingMethods.No:
					return 0;
				case SplittingMethods.Plain:
					return 0;
				case SplittingMethods.WordWrap:
					return 0;
				case SplittingMethods.Enumeration:
					return 4;
				case SplittingMethods.Optimized:
					return 4;
				case SplittingMethods.NBS7:
					return 21;
				case SplittingMethods.WDP7:
					return 21;
				case SplittingMethods.NBS8:
					return 24;
				case SplittingMethods.WDP8:
					return 24;
				case SplittingMethods.Concatenated:
					return 12;
				case SplittingMethods.Concatenated16Bit:
					return 14;
				case SplittingMethods.Cut:
					return 0;
				case SplittingMethods.Off:
					return 0;
				default:
					return 0;
			}
		}
		#endregion
	}
}
