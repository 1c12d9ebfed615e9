/*
 * Holds an Exchange Web Services EmailMessage alongside its plain-text and HTML body strings, all
 * settable after construction.
 */
using Microsoft.Exchange.WebServices.Data;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
    public class EmailReadArgs 
    {
        public EmailMessage Message { get; set; }
        public string Text { get; set; }
        public string Html { get; set; }
        public EmailReadArgs()
        {
        }

    }
}
