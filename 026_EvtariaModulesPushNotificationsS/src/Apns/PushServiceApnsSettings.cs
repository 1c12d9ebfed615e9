namespace Evtaria.Modules.PushNotifications.Services.Apns
{
    /// <summary>
    /// Certificate paths, their password and environments for the two APNS brokers. Environment 0
    /// means sandbox and anything else means production.
    /// </summary>
    public class PushServiceApnsSettings
    {
        public string CertificatePathV1 { get; set; }

        public string CertificatePathV2 { get; set; }

        public string CertificatePassword { get; set; }

        public int ServerEnvironmentV1 { get; set; }

        public int ServerEnvironmentV2 { get; set; }
    }
}
