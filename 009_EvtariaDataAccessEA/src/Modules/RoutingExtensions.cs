/*
 * Maps between the MMROUTING database row and the MessageRoute model, converting the media type to
 * and from a string and the prefix list to and from one semicolon-separated column.
 */
using System;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;

namespace Evtaria.DataAccess.EA.Modules
{
    internal static class RoutingExtensions
    {
        public static MessageRoute ToMessageRoute(this MMROUTING route)
        {
            if (route == null)
                return null;

            // Prefixes are split on semicolons with empty entries dropped, so "A;;B;" becomes two
            // prefixes, and a null column stays null.
            return new MessageRoute
            {
                ID = route.ID,
                Name = route.NAME,
                MediaType = MediaType.MediaTypesFromString(route.MSGTYPE),
                Prefixes = route.PREFIX?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries),
                Service = route.SERVICE,
                ServiceID = route.ServiceID,
            };
        }
        public static void Update(this MMROUTING route, MessageRoute messageRoute)
        {
            route.ID = messageRoute.ID;
            route.NAME = messageRoute.Name;
            route.MSGTYPE = MediaType.MediaTypesToString(messageRoute.MediaType);
            route.PREFIX = messageRoute.Prefixes == null ? null : string.Join(";", messageRoute.Prefixes);
            route.SERVICE = messageRoute.Service;
            route.ServiceID = messageRoute.ServiceID;

            // Columns that MessageRoute does not carry are reset to 0 on every update.
            route.PRIORITY = 0;
            route.OPTIONS = 0;
            route.ORDER = 0;
            route.STATUS = 0;

        }
    }
}
