using System; 
using System.Text;
 
namespace Evtaria.Modules.FaxModule
{	
	internal class SupportedAttachments
	{
		public SupportedAttachments()
		{
		}

        //Gets the list of attachments that can be merged by the fax service module
        public const string GIF = ".gif";   
		public const string JPEG = ".jpeg";  
		public const string JPG = ".jpg";  
		public const string TXT = ".txt";  

        //Gets the list of attachments that can be merged by the fax service module
        public static string[] AttachmentsSupported
        {
            get
            {
                // A new array is returned on every get, so callers may change it freely. Its order
                // sets the order of the formatted string.
                return new string[]
                {
                    GIF,  
                    JPEG, 
                    JPG,  
                    TXT
                };
            }
        }
	

	
		//   Gets the string which represents the list of attachments supported, separated by commas; not including the "."
		public static string GetFormattedAttachmentsString()
		{
			System.Text.StringBuilder concatenatedString = new StringBuilder();
            for (int i = 0; i < AttachmentsSupported.Length; i++)
            {
                // Example output is gif,jpeg,jpg,txt, with no comma after the last entry.
                string extension = AttachmentsSupported[i].Replace(".", "");
                concatenatedString.Append(extension); 
                if (i < AttachmentsSupported.Length - 1) concatenatedString.Append(','); 
            }
			return concatenatedString.ToString();
		}

        // determines whether an extension represents an image, to be used for the fax body
        public static bool IsImage(string strExtension)
        {
            // The match ignores case and surrounding whitespace but needs the leading dot: " .JPG
            // " matches and "jpg" does not. Null throws.
            strExtension = strExtension.ToLower().Trim();
            if (strExtension == GIF || strExtension == JPEG || strExtension == JPG)
            {
                return true;
            }
            return false; 
        }

        // determines whether a file extension is supported
        public static bool IsSupported(string strExtension)
        {
            strExtension = strExtension.ToLower().Trim();
            // .txt is accepted here but not by IsImage.
            if (strExtension == GIF ||
                strExtension == JPEG ||
                strExtension == JPG ||
                strExtension == TXT)
            {
                return true;
            }
            return false; 
        }
	}
}
