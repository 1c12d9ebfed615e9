namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    /// <summary>
    /// Has no JSON attributes, so it serializes with its C# property names.
    /// </summary>
    public class UserAddressStatus
    {
        /// <summary>
        /// User id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// true if at least one RegisteredDeviceInfo available
        /// </summary>
        public bool IsAppRegistered { get; set; }

        /// <summary>
        /// true if method ISubscriberInfo.GetPhoneContactAddresses returns not empty list
        /// </summary>
        public bool IsPhoneNumberRegistered { get; set; }

        /// <summary>
        /// true if at least one contact address is PhoneContactAddressInfo and it is validated
        /// </summary>
        public bool IsPhoneNumberValidated { get; set; }
    }
}
