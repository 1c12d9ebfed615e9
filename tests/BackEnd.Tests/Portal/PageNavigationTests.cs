using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using BackEnd.Tests.Web;
using Evtaria.Web.UI;
using Xunit;

namespace BackEnd.Tests.Portal
{
    /// <summary>
    /// How the portal's pages find their way back: a list page keeps its state in the session
    /// under a key made from its own address, the page it opens names that key, and a page that
    /// needs a sign-in sends the user to the login page with the address to return to.
    /// </summary>
    public class PageNavigationTests
    {
        private static HttpSessionStateContainer NewSession()
        {
            return new HttpSessionStateContainer("s" + Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        }

        /// <summary>
        /// Makes the request of strUrl ("page?query") the current one, in the given session; a
        /// POST when bPost.
        /// </summary>
        private static void Request(string strUrl, HttpSessionStateContainer session, bool bPost = false)
        {
            string[] parts = strUrl.Split(new[] { '?' }, 2);
            string strQuery = parts.Length > 1 ? parts[1] : "";
            HttpWorkerRequest request = bPost ? new FormPostRequest(parts[0], strQuery, "x=1", new StringWriter()) : new SimpleWorkerRequest(parts[0], strQuery, new StringWriter());
            HttpContext context = new HttpContext(request);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
        }

        private static string Paging(PageState state)
        {
            return state == null ? "none" : state.PagingIndex.ToString();
        }

        /// <summary>
        /// args: the list page's address, the address the list is opened with again, "post" to
        /// post it.
        /// </summary>
        private static string ReturnToList(string[] args)
        {
            HttpSessionStateContainer session = NewSession();
            Request(args[0], session);
            PageState state = new PageState { PagingIndex = 3 };
            PageState.SetPageState(state);

            // the details page the list opens names the list's state
            Request("pages/NewUser.aspx?action=edit&id=5&" + PageState.REFER_STATE + "=" + state.StateID, session);
            string strReferring = Paging(PageState.GetReferringPageState());

            Request(args[1].Replace("{state}", state.StateID), session, args.Length > 2);
            return strReferring + "|" + Paging(PageState.GetInitPageState());
        }

        [Fact]
        public void AListFindsItsStateAgainUnderTheKeyOfItsOwnAddress()
        {
            // the details page reads the list's state through referstate; the list, opened again
            // with its state, gets its page back
            Assert.Equal("3|3", AspNetDomain.Run(ReturnToList, "pages/Users.aspx", "pages/Users.aspx?state={state}"));
            // a list with a search is found again when the search comes back with the state
            Assert.Equal("3|3", AspNetDomain.Run(ReturnToList, "pages/Users.aspx?searchText=ab", "pages/Users.aspx?state={state}&searchText=ab"));
            // reset and referstate do not count to the key
            Assert.Equal("3|3", AspNetDomain.Run(ReturnToList, "pages/Users.aspx", "pages/Users.aspx?state={state}&reset=1&referstate=9"));
        }

        [Fact]
        public void AStateIsNotRestoredForAnotherAddressOrAPost()
        {
            Assert.Equal("3|none", AspNetDomain.Run(ReturnToList, "pages/Users.aspx", "pages/Teams.aspx?state={state}"));
            Assert.Equal("3|none", AspNetDomain.Run(ReturnToList, "pages/Users.aspx?searchText=ab", "pages/Users.aspx?state={state}&searchText=cd"));
            Assert.Equal("3|none", AspNetDomain.Run(ReturnToList, "pages/Users.aspx", "pages/Users.aspx?state={state}", "post"));
        }

        /// <summary>
        /// args: the page and query asked for. Gives the login address made for it, the address
        /// read back from that login address, and the one the login page returns to.
        /// </summary>
        private static string SignInAndReturn(string[] args)
        {
            AspNetDomain.Request(args[0], args[1]);
            string strLogin = UrlManager.CreateReturnableLoginUrl(HttpContext.Current.Request);
            if (strLogin == null)
                return "no login address";
            string strBack = UrlManager.GetRequestedPage(strLogin);
            AspNetDomain.Request("pages/Login.aspx", strLogin.Substring(strLogin.IndexOf('?') + 1));
            return strLogin.Substring(0, strLogin.IndexOf('?')) + "|" + strBack + "|" + UrlManager.GetRequestedPage();
        }

        private static string ReturnTo(string[] args)
        {
            string strEncoded = args[0] == "-" ? "%%%" : Convert.ToBase64String(Encoding.UTF8.GetBytes(args[0]));
            AspNetDomain.Request("pages/Login.aspx", "page=" + strEncoded);
            return UrlManager.GetRequestedPage() ?? "refused";
        }

        [Fact]
        public void TheLoginPageReturnsToThePageAskedFor()
        {
            Assert.Equal("Login.aspx|/pages/Users.aspx?action=edit&id=5|/pages/users.aspx?action=edit&id=5",
                AspNetDomain.Run(SignInAndReturn, "pages/Users.aspx", "action=edit&id=5"));
            // the login page gets no address to return to itself
            Assert.Equal("no login address", AspNetDomain.Run(SignInAndReturn, "pages/Login.aspx", ""));
        }

        [Fact]
        public void OnlyAnAddressOfThisSiteIsReturnedTo()
        {
            Assert.Equal("/pages/start.aspx", AspNetDomain.Run(ReturnTo, "/pages/Start.aspx"));
            Assert.Equal("refused", AspNetDomain.Run(ReturnTo, "http://evil.example/pages/Start.aspx"));
            Assert.Equal("refused", AspNetDomain.Run(ReturnTo, "//evil.example/pages/Start.aspx"));
            Assert.Equal("refused", AspNetDomain.Run(ReturnTo, "/pages/Start.aspx?x=1\n"));
            Assert.Equal("refused", AspNetDomain.Run(ReturnTo, "-"));
        }
    }
}
