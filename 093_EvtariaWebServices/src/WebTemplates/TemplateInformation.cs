/*
 * Holds one web template's settings for its client side and its server side, plus the template's
 * name and active flag. Status combines the two side statuses into one value.
 */
using System;
using Evtaria.Web.WebRequestHandler;

namespace Evtaria.Web.Services.WebTemplates
{
   /// <summary>
   /// describes a template instance (it may only be installed on the client or on the server side or both)
   /// </summary>
   public class TemplateInformation
   {
      public string Name { get; set; }
      public bool Active { get; set; }

      //common parameters: client + server(ws)
      //Use one more more templates -> use same request processing parameters as described below as well as
      //use the same endpoint on the remote MessageMaster
      

      public int ClientConfigID { get; set; }
      public string ClientStatus { get; set; }
      public int ClientQueueStatus { get; set; }
      public string ClientTargetURI { get; set; }
      public int ClientRequestTimeout { get; set; }
      public int ClientResendAttempts { get; set; }
      public string ClientRequester { get; set; }
      public string ClientRequesterDirectory { get; set; }

      public int ServerConfigID { get; set; }
      public string ServerStatus { get; set; }
      /// <summary>
      /// path and file
      /// </summary>
      public string ServerRequestHandler { get; set; }
      public string ServerRequestHandlerDirectory { get; set; }

      /// <summary>
      /// Empty sides are ignored. When both sides are set, a non-OK server status wins, then a
      /// non-OK client status, otherwise the server's. For example, server "OK" with client
      /// "Timeout" gives "Timeout", and server "Error" with client "Timeout" gives "Error". The OK
      /// comparison ignores case, so "ok" counts as OK. When both sides are empty, ClientStatus is
      /// returned.
      /// </summary>
      public string Status
      {
         get
         {
            if (string.IsNullOrEmpty(ServerStatus))
            {
               return ClientStatus;
            }
            if (string.IsNullOrEmpty(ClientStatus))
            {
               return ServerStatus;
            }
            //if both sides have a status

            //if server is not OK then send out server status
            if (!ServerStatus.Equals("OK", StringComparison.CurrentCultureIgnoreCase))
            {
               return ServerStatus;
            }

            //if client is not OK then send out client status
            if (!ClientStatus.Equals("OK", StringComparison.CurrentCultureIgnoreCase))
            {
               return ClientStatus;
            }

            //if both sides are OK then send out server status (should bei same as client)
            return ServerStatus;
         }
      }
   }
}
