/*
 * Wraps a non-null ClientProfile as an IIdentity that always reports itself authenticated with the
 * "Basic" type, and takes its Name from the profile.
 */
using Evtaria.WebService.EAClientAPI.Models;
using System;
using System.Web;
using System.Security.Principal;

namespace Evtaria.WebService.EAClientAPI.Authentication
{
    public class ClientAPIIdentity : IIdentity
    {

        public ClientProfile Profile
        {
            get;
            private set;
        }

        public string Name
        {
            get { return Profile.Name; }
        }

        public string AuthenticationType
        {
            get { return "Basic"; }
        }

        public bool IsAuthenticated
        {
            get { return true; }
        }

        public ClientAPIIdentity(ClientProfile profile)
        {
            // Rejecting null here lets Name read Profile.Name later without a null check.
            if(profile == null)
                throw new ArgumentNullException("profile");

            Profile = profile;
        }
    }
}
