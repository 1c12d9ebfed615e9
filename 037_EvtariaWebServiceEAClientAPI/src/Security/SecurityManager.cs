/*
 * Checks a username and password. The user is found by an exact or a like match on the name. The
 * password is hashed with the user's id, and that hash is compared with the stored one. A blank
 * name or an unknown user throws AuthenticationException, while a wrong password returns false.
 */
using Evtaria.Common;
using Evtaria.Common.Security;
using Evtaria.WebService.EAClientAPI.Data;
using System.Security.Authentication;


namespace Evtaria.WebService.EAClientAPI.Security
{
    public static class SecurityManager
    {
        public static bool AuthenticateUser(string strUsername, string strPassword, bool bPasswordMd5Hashed)
        {
            // Calls the full overload with like matching turned off.
            return AuthenticateUser(strUsername, strPassword, bPasswordMd5Hashed, false, 0);
        }

        public static bool AuthenticateUser(string strUsername, string strPassword, bool bPasswordMd5Hashed, bool bUserNameLikeMatchingEnabled, int nUserNameLikeMatchingAfterNoChars)
        {
            // No blank usernames allowed
            if (string.IsNullOrWhiteSpace(strUsername))
            {
                throw new AuthenticationException("No blank usernames allowed.");
            }

            // A null password is treated as empty, so the hash is still computed and compared.
            if (strPassword == null)
            {
                strPassword = string.Empty;
            }

            // Obtain user id first
            var user = !bUserNameLikeMatchingEnabled || strUsername.Length < nUserNameLikeMatchingAfterNoChars ? DataManager.GetUserBasicInfo(strUsername, true) : DataManager.GetUserBasicInfoLike(strUsername, true);
            // The exact lookup is used when like matching is off or the name is shorter than the
            // threshold. For example, with a threshold of 3, "ab" is matched exactly and "abc" by
            // like.
            if (null == user)
            {
                throw new AuthenticationException("Username or password incorrect or user disabled.");
            }

            // The hash depends on the user id as well as the password.
            var hash = CryptHelper.ComputeHash(user.Id, strPassword, bPasswordMd5Hashed);
            return DataManager.IsPasswordHashCorrect(user.Id, hash);
        }
    }
}
