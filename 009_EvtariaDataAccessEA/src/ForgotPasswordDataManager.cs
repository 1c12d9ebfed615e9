/*
 * Implements the forgotten-password flow over ForgotPasswordActivationLinks. NewLink resolves a
 * user name or e-mail to a profile or subscription user, purges links older than thirty minutes
 * and stores a link with a new GUID-based id. GetLink finds a link by that id, and UpdatePassword
 * uses the link's numeric ID to hash and store a new password for the linked record and delete the
 * link. Most operations have one overload that opens its own context and one that runs on a
 * caller's context.
 */
using System;
using System.Linq;
using System.Transactions;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA
{
    public class ForgotPasswordDataManager : BaseDataManager
    {
        /// <summary>
        /// Outcome of UpdatePassword; every value other than OK returns before anything is
        /// submitted.
        /// </summary>
        public enum ResultUpdatePWD 
        { 
            OK, 
            LinkNotFound, 
            EntityNotFound, 
            EntityDeleted
        }

        public static ResultUpdatePWD UpdatePassword(int nLinkID, string strNewPassword)
        {
            using (var context = GetDataContext())
            {
                return UpdatePassword(context, nLinkID, strNewPassword);
            }
        }

        /// <summary>
        /// Follows the link's EntityID to the Entities row (a unique ID), then that row's EntityID
        /// to the MMPROFILEs or SubscriptionUsers record. The hash is computed from the record's
        /// own ID and the new password. The link is deleted in the same SubmitChanges as the
        /// password change, so one link sets a password once.
        /// </summary>
        public static ResultUpdatePWD UpdatePassword(MMEADataContext context, int nLinkID, string strNewPassword)
        {
            var forgotPasswordLink = context.ForgotPasswordActivationLinks.Where(f => f.ID == nLinkID).FirstOrDefault();
            if (forgotPasswordLink == null)
            { 
                return ResultUpdatePWD.LinkNotFound;
            }
            var entity = context.Entities.Where(e => e.ID == forgotPasswordLink.EntityID).FirstOrDefault();
            if (entity == null)
            {
                return ResultUpdatePWD.EntityNotFound;
            }
            if (entity.Deleted)
            {
                return ResultUpdatePWD.EntityDeleted;
            }
            switch (entity.EntityType)
            {
                case (int)EntityTypes.User:
                {
                    var profile = context.MMPROFILEs.Where(p => p.ID == entity.EntityID).FirstOrDefault();
                    if (profile == null)
                    {
                        return ResultUpdatePWD.EntityNotFound;
                    }
                    profile.PROFPWD = CryptHelper.ComputeHash(profile.ID, strNewPassword);
                    context.ForgotPasswordActivationLinks.DeleteOnSubmit(forgotPasswordLink);
                    context.SubmitChanges();
                    return ResultUpdatePWD.OK;
                }
                case (int)EntityTypes.SubscriptionUser:
                {
                    var subscriptionUser = context.SubscriptionUsers.Where(p => p.ID == entity.EntityID).FirstOrDefault();
                    if (subscriptionUser == null)
                    {
                        return ResultUpdatePWD.EntityNotFound;
                    }
                    subscriptionUser.Password = CryptHelper.ComputeHash(subscriptionUser.ID, strNewPassword);
                    context.ForgotPasswordActivationLinks.DeleteOnSubmit(forgotPasswordLink);
                    context.SubmitChanges();
                    return ResultUpdatePWD.OK;
                }
            }
            // Entity types other than User and SubscriptionUser are reported as EntityNotFound.
            return ResultUpdatePWD.EntityNotFound;
        }

        /// <summary>
        /// Looks up by the string LinkID, whereas UpdatePassword and DeleteLink take the numeric
        /// row ID.
        /// </summary>
        public static ForgotPasswordActivationLink GetLink(string strLinkID)
        {
            using (var context = GetDataContext())
            {
                return GetLink(context, strLinkID);
            }
        }

        public void DeleteLink(int nID)
        {
            using (var context = GetDataContext())
            {
                DeleteLink(context, nID);
            }
        }

        /// <summary>
        /// Does nothing when no link has that ID.
        /// </summary>
        public void DeleteLink(MMEADataContext context, int nID)
        {
            var forgotPasswordLink = context.ForgotPasswordActivationLinks.Where(f => f.ID == nID).FirstOrDefault();
            if (forgotPasswordLink != null)
            {
                context.ForgotPasswordActivationLinks.DeleteOnSubmit(forgotPasswordLink);
                context.SubmitChanges();
            }
        }

        public static ForgotPasswordActivationLink GetLink(MMEADataContext context, string strLinkID)
        {
            return context.ForgotPasswordActivationLinks.Where(f => f.LinkID == strLinkID).FirstOrDefault();
        }

        /// <summary>
        /// Result of NewLink: LinkID stays null unless a link was actually stored, and EntityID is
        /// null rather than 0 when no Entities row was found.
        /// </summary>
        public class ResultNewLink
        {
            public int? EntityID { get; set; }
            public string EmailAddress { get; set; }
            public string LinkID { get; set; }
            public string Username { get; set; } 
            public string Fullname { get; set; }
        }

        public static ResultNewLink NewLink(string strUserNameOrEmail)
        {
            using (var context = GetDataContext())
            {
                return NewLink(context, strUserNameOrEmail);
            }
        }

        /// <summary>
        /// Resolution order: an input containing "@" is tried first as a profile ADREMAIL, then as
        /// an e-mail contact address. If still unresolved, it is tried as a profile PROFNAME, and
        /// only if no profile matched is it tried as a subscription user name or e-mail. Old links
        /// are purged on every call with non-empty input, matched or not. A new link is stored only
        /// when both an e-mail address and an Entities row were found.
        /// </summary>
        public static ResultNewLink NewLink(MMEADataContext context, string strUserNameOrEmail)
        {
            var result = new ResultNewLink();

            if (string.IsNullOrEmpty(strUserNameOrEmail))
            {
                return result;
            }

            int nID = 0;
            var strMediaTypeEmail = MediaType.MediaTypesToString(MediaType.MediaTypes.Email);

            if (strUserNameOrEmail.IndexOf("@") != -1)
            {
                nID = context.MMPROFILEs.Where(p => p.ADREMAIL == strUserNameOrEmail).Select(p => p.ID).FirstOrDefault();
                // FirstOrDefault yields 0 when nothing matches, so an id of 0 or below means not
                // found.
                if (nID <= 0)
                {
                    nID = context.ProfileContactAddresses.Where(p => p.Address == strUserNameOrEmail && p.MediaType == strMediaTypeEmail).Select(p => p.ProfileID).FirstOrDefault();
                    if (nID > 0)
                    {
                        result.EmailAddress = strUserNameOrEmail;
                    }
                }
                else
                {
                    result.EmailAddress = strUserNameOrEmail;
                }
            }
            if (nID <= 0)
            {
                nID = context.MMPROFILEs.Where(p => p.PROFNAME == strUserNameOrEmail).Select(p => p.ID).FirstOrDefault();
                if (nID > 0)
                {
                    // A profile found by name takes its ADREMAIL, or failing that the first
                    // non-empty e-mail contact address.
                    result.EmailAddress = context.MMPROFILEs.Where(p => p.ID == nID).Select(p => p.ADREMAIL).FirstOrDefault();
                    if (string.IsNullOrEmpty(result.EmailAddress))
                    {
                        // Contact addresses are pulled into memory with ToList before the
                        // empty-address check.
                        result.EmailAddress = context.ProfileContactAddresses.Where(p => p.ProfileID == nID && p.MediaType == strMediaTypeEmail).Select(c => c.Address).ToList().Where(a => !string.IsNullOrEmpty(a)).FirstOrDefault();
                    }
                }
            }

            if (nID > 0)
            {
                var profileUserInfo = context.MMPROFILEs.Where(p => p.ID == nID).Select(p => new { PROFNAME = p.PROFNAME, ADRNAME = p.ADRNAME }).FirstOrDefault();
                if (profileUserInfo != null)
                {
                    result.Username = profileUserInfo.PROFNAME;
                    result.Fullname = profileUserInfo.ADRNAME;
                }
                // The link references the Entities row ID, not the profile ID.
                result.EntityID = context.Entities.Where(e => e.EntityID == nID && e.EntityType == (int)EntityTypes.User).Select(e => e.ID).FirstOrDefault();
                if (result.EntityID == 0)
                {
                    result.EntityID = null;
                }
            }

            if (nID <= 0)
            {
                nID = context.SubscriptionUsers.Where(p => p.UserName == strUserNameOrEmail || p.EmailAddress == strUserNameOrEmail).Select(p => p.ID).FirstOrDefault();
                if (nID > 0)
                {
                    var subscriptionUserInfo = context.SubscriptionUsers.Where(p => p.ID == nID).Select(p => new { UserName = p.UserName, EmailAddress = p.EmailAddress, Name = p.Name }).FirstOrDefault();
                    if (subscriptionUserInfo != null)
                    {
                        result.Username = subscriptionUserInfo.UserName;
                        result.EmailAddress = subscriptionUserInfo.EmailAddress;
                        result.Fullname = subscriptionUserInfo.Name;
                    }
                    result.EntityID = context.Entities.Where(e => e.EntityID == nID && e.EntityType == (int)EntityTypes.SubscriptionUser).Select(e => e.ID).FirstOrDefault();
                    if (result.EntityID == 0)
                    {
                        result.EntityID = null;
                    }
                }
            }

            ClearOldLinks(context);

            if (!string.IsNullOrEmpty(result.EmailAddress) && result.EntityID.HasValue)
            {
                var link = new ForgotPasswordActivationLink()
                {
                    CreatedOn = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                    LinkID = Guid.NewGuid().ToString().Replace("-", "").ToLower(),
                    EntityID = result.EntityID.Value,
                    Email = result.EmailAddress,
                    UserName = result.Username,
                    FullName = result.Fullname,
                    Options = 0
                };
                result.LinkID = link.LinkID;
                context.ForgotPasswordActivationLinks.InsertOnSubmit(link);
                context.SubmitChanges();
            }
            return result;
        }

        public static void ClearOldLinks(MMEADataContext context)
        {
            // Links created more than thirty minutes ago are deleted and the deletion is submitted
            // at once, separately from any link that NewLink inserts afterwards.
            DateTime dtOlderThan = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow.AddMinutes(-30));
            context.ForgotPasswordActivationLinks.DeleteAllOnSubmit(context.ForgotPasswordActivationLinks.Where(f => f.CreatedOn < dtOlderThan));
            context.SubmitChanges();
        }
    }
}
