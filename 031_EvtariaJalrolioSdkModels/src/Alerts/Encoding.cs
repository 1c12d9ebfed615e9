/*
 * Shares its name with System.Text.Encoding, so a file importing both namespaces must qualify it.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum Encoding
    {
        None                    = 0,
        Base64                  = 1
    }
}
