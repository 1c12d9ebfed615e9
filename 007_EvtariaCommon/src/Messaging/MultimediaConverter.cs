using System;
using Evtaria.Common.Conversion;

namespace Evtaria.Common.Messaging {
  /// <summary>
  /// Builds hex-encoded WAP push payloads with UDH headers; two hex characters make one byte.
  /// </summary>
  internal class MultimediaConverter {
    internal int MaxMessageLength { get; set; }

    public MultimediaConverter() 	{
      MaxMessageLength = 280;
		}

    /// <summary>
    /// nOptions 2 gives a Service Load, 3 a browser bookmark, and any other value a Service
    /// Indication.
    /// </summary>
    internal string GetWapPushMessage(string strName, string strURL, int nOptions) {
      string strBinHex;


      switch (nOptions) {
        case 2:
            strBinHex = WAPPushServiceLoad(strURL);
            break;
        case 3:
          string strURLHex = "";
          Converter.ConvertTextToHex(ref strURL, ref strURLHex);
          string strNameHex = "";
          Converter.ConvertTextToHex(ref strName, ref strNameHex);
          strBinHex = "01" + //PDU type
                      "06" + //Header length
                      "2D1F2B6170706C69636174696F6E2F782D7761702D70726F762E62726F777365722D626F6F6B6D61726B73" + //Content Type: application/x-wap-prov.browser-bookmarks
                      "00" + // Version
                      "81EA01" + //X-Wap-Application-Id: x-wap-application:wml.ua
                      "01" + 
                      "6A00" + 
                      "45" + //'E'
                      "C6" + 
                      "7F01" + 
                      "871511" +  //"@"
                      "03" + 
                      strURLHex + 
                      "00" + //Null-terminated string
                      "01" + 
                      "87" + //"@"
                      "1711" + 
                      "03" + 
                      strNameHex + 
                      "00" + //Null-terminated string
                      "010101";
          break;
        default:
            strBinHex = WAPPushServiceIndication(strName, strURL);
            break;
      }

      //Split into < 140byte message-parts
      int nFullLength = 281; //only 140 bytes for http-header + url + textmessage
      int nMessageCount = 0;
      string strEmsHeader;
      int nHeader = 14; //Length EMS-Header: 0B0504 + 0B84 + xx + 23F000xx xx = 14 + test (noctch caused in length)

      // Lengths here are counted in hex characters, not bytes.
      int nLength = nHeader + strBinHex.Length;
      // Computed before the header growth below, so that growth does not change the part count.
      int nParts = nLength / nFullLength + 1;

      //Check for length between 141 and 704+...
      if (nLength / nFullLength > 0) {
        nHeader += 10;
        nLength += 10;
        for (nMessageCount = 0; nMessageCount < nLength / nFullLength; nMessageCount++) {
          nLength += nHeader;
        }
      }

      for (nMessageCount = 1; nMessageCount <= nParts; nMessageCount++) {
        // Concatenated parts use a header with the part count and part number; a single part uses
        // the short header.
        if (nParts > 1)
            strEmsHeader = "0B05040B" + "8423" + 
                           "F0000301" + 
                           string.Format("{0:X2}", nParts) + //Count
                           string.Format("{0:X2}", nMessageCount);  //Part
        else {
            strEmsHeader = "060504" + 
                           "0B84" + 
                           "23F0";
        }
        // Each header is inserted at 280 times (part − 1) in the string as already grown, so later
        // offsets include the headers before them.
        strBinHex = strBinHex.Insert((nFullLength - 1) * (nMessageCount - 1), strEmsHeader);
      }

      MaxMessageLength = 280;
      return strBinHex;

		}

    private string WAPPushServiceLoad(string strURL) {
      string strWapPush;
      string strProtocol;
      string strURLHex = "";

      strWapPush = "9F0601B002066A0085C6";
        if (strURL.IndexOf("http://www.") == 0) {
            strURL = strURL.Substring(11);
            strProtocol = "0A";
        } else if (strURL.IndexOf("https://www.") == 0) {
            strURL = strURL.Substring(12);
            strProtocol = "0C";
        } else if (strURL.IndexOf("https://") == 0) {
            strURL = strURL.Substring(8);
            strProtocol = "0B";
        } else if (strURL.IndexOf("http://") == 0) {
            strURL = strURL.Substring(7);
            strProtocol = "09";
        } else if (strURL.IndexOf("://") >= 0) {
            strProtocol = "08";
        } else {
            strProtocol = "09";
        }
        Converter.ConvertTextToHex(ref strURL, ref strURLHex);

        strWapPush += strProtocol;
        strWapPush += "03" + strURLHex + "0001";
      return strWapPush;
    }
    
    private string WAPPushServiceIndication(string strName, string strURL) {
      string strWapPush;
      string strProtocol;
      string strURLHex = "";
      string strNameHex = "";
      
        // Uses the same prefix order as WAPPushServiceLoad but different protocol codes.
        strWapPush = "9F0601AE02056A0045C6";
        if (strURL.IndexOf("http://www.") == 0) {
            strURL = strURL.Substring(11);
            strProtocol = "0D";
        } else if (strURL.IndexOf("https://www.") == 0) {
            strURL = strURL.Substring(12);
            strProtocol = "0F";
        } else if (strURL.IndexOf("https://") == 0) {
            strURL = strURL.Substring(8);
            strProtocol = "0E";
        } else if (strURL.IndexOf("http://") == 0) {
            strURL = strURL.Substring(7);
            strProtocol = "0C";
        } else if (strURL.IndexOf("://") != -1) {
            strProtocol = "0B";
        } else {
            strProtocol = "0C";
        }
        Converter.ConvertTextToHex(ref strURL, ref strURLHex);
        Converter.ConvertTextToHex(ref strName, ref strNameHex);

        strWapPush += strProtocol;
        strWapPush += "03" + strURLHex + "000103" + strNameHex + "000101";
      return strWapPush;
    }

    // Picture, ringing tone and EMS formats are not converted here; the caller reports each as
    // "not implemented" for its method.
    internal string PicToGrpGraphic(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string PicToOldSiemens(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string PicToOpLogo(string strURL, int nMCC, int nMNC, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string PicToPicMsg(string strURL, string strText, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string SoundToMotorola(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string SoundToSagem(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string SoundToNokia(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string SoundToOldSiemens(string strURL, uint nOptions) {
      throw new NotImplementedException();
    }

    internal string GenerateEMS(string strURL, string strText, uint nOptions) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Cuts the text into chunks of MaxMessageLength characters; an empty string gives an empty
    /// array.
    /// </summary>
    internal string[] SplitMessage(string strMessage) {
      System.Collections.Generic.List<string> apstrMessages = new System.Collections.Generic.List<string>();
      
      while (strMessage.Length > 0) {
        string strMessageSplit = strMessage;

        if (strMessage.Length > MaxMessageLength) {
          strMessageSplit = strMessage.Substring(0, MaxMessageLength);
          strMessage      = strMessage.Remove(0, MaxMessageLength);
        }
        else
          strMessage      = string.Empty;

        apstrMessages.Add(strMessageSplit);

        // A seventh part throws.
        if (apstrMessages.Count > 6) //Only up to 6 messages supported atm
        {
            throw new InvalidOperationException("MultimediaConverter cannot create messages with more than 6 parts");
        }
        }

      return apstrMessages.ToArray();
    }
	}
}
