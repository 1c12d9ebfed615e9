namespace Evtaria.Xml.Commands.SecurityManager
{
    /// <summary>
    /// The command to install a license file.
    /// </summary>
    public class InstallLicense
    {
        /// <summary>
        /// The command.
        /// </summary>
        public const string COMMAND = "InstallLicense"; 
      
        /// <summary>
        /// The parameter names for the command
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// The license file name.
            /// </summary>
            public const string LICENSE_FILE_NAME = "LicenseFileName";
            
            /// <summary>
            /// Pure license file cotent.
            /// </summary>
            public const string LICENSE_CONTENT = "LicenseContent";
        }

        /// <summary>
        /// Respond codes for the license file install
        /// </summary>
        public enum StatusResponseCodes
        {
            /// <summary>
            /// Everything went well.
            /// </summary>
            OK = 0,
            /// <summary>
            /// Something odd occurred.
            /// </summary>
            UnknownError = 1, 
            /// <summary>
            /// Bad license file
            /// </summary>
            LicenseInvalid = 2, 
            /// <summary>
            /// License expired.
            /// </summary>
            LicenseExpired = 3, 
            /// <summary>
            /// A license for another product was send.
            /// </summary>
            WrongProduct = 4, 
            /// <summary>
            /// License is for other hardware.
            /// </summary>
            WrongHardware = 5, 
            /// <summary>
            /// There is no existing main key on the server.
            /// </summary>
            NoExistingMainKey = 6, 
            /// <summary>
            /// Unable to write license file.
            /// </summary>
            ErrorWritingLicFile = 7,
            /// <summary>
            /// Key is for use in a Microsoft Azure VM only
            /// </summary>
            ForAzureOnly = 8,
            /// <summary>
            /// Key is not for use in Azure
            /// </summary>
            NotForAzure = 9,
            /// <summary>
            /// Key is for use in an AWS EC2 instance only
            /// </summary>
            ForAwsOnly = 10,
            /// <summary>
            /// Key is not for use in AWS EC2 instances
            /// </summary>
            NotForAws = 11
        }

    }
    /// <summary>
    /// The command to get license file info.
    /// </summary>
    public class DecodeLicense
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "DecodeLicense"; 

        /// <summary>
        /// The command's reponse
        /// </summary>
        public const string COMMAND_RESPONSE = "DecodeLicenseResponse";
      
        /// <summary>
        /// The parameter names for the command
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// The license file name.
            /// </summary>
            public const string LICENSE_FILE_NAME = "LicenseFileName";
            
            /// <summary>
            /// Pure license file cotent.
            /// </summary>
            public const string LICENSE_CONTENT = "LicenseContent";
        }


        /// <summary>
        /// The parameter names for the command
        /// </summary>
        public class ParamNamesResponse
        {
            /// <summary>
            /// Bool indicates, new key is a main key
            /// </summary>
            public const string IS_MAIN_KEY = "IsMainKey";
            
            /// <summary>
            /// Bool indicates, new key is a full key.
            /// </summary>
            public const string IS_FULL_KEY = "IsFullKey";

            /// <summary>
            ///  Product edition
            /// </summary>
            public const string EDITION = "Edition";
            
            /// <summary>
            /// description text
            /// </summary>
            public const string DESCRIPTION = "Description";
            
            /// <summary>
            /// valid until date
            /// </summary>
            public const string VALID_UNTIL = "ValidUntil";
            
            /// <summary>
            /// how many user are allowed
            /// </summary>
            public const string MAX_USERS = "MaxUsers";
            
            /// <summary>
            /// Response parameter for the number of subscription users the decoded license allows,
            /// alongside MaxUsers.
            /// </summary>
            public const string MAX_SUBSCRIPTION_USERS = "MaxSubscriptionUsers";

            /// <summary>
            /// Response parameter listing the modules the decoded license allows.
            /// </summary>
            public const string ALLOWED_MODULES = "AllowedModules";

        }
    }

    /// <summary>
    /// Get Hardware ID of the license server
    /// </summary>
    public class GetHardwareID
    {
        /// <summary>
        /// The command
        /// </summary>
        public const string COMMAND = "GetHardwareID";
        /// <summary>
        /// The command's reponse
        /// </summary>
        public const string COMMAND_RESPONSE = "GetHardwareIDResponse";

        /// <summary>
        /// Param names of the reponse.
        /// </summary>
        public class ParamNamesResponse
        {
            /// <summary>
            /// hardware id content
            /// </summary>
            public const string HARDWARE_ID_CONTENT = "HardwareID";
        }

            /// <summary>
        /// Respond codes for the license file install
        /// </summary>
        public enum StatusResponseCodes
        {
            /// <summary>
            /// Everything went well.
            /// </summary>
            OK = 0, 
            /// <summary>
            /// Something odd occurred.
            /// </summary>
            UnknownError = 1,
            /// <summary>
            /// Error detecting hardware
            /// </summary>
            HWDetectionError = 2,
            /// <summary>
            /// Error Encrypting Hardware ID
            /// </summary>
            EncryptionError = 3,
            /// <summary>
            /// Error Encoding Hardware ID
            /// </summary>
            EncodingError = 4
        }
    
    }
}
