/*
 * Works out whether the request is shown in the mobile or desktop view through ASP.NET
 * FriendlyUrls, and prepares a link that switches to the other view. The link uses the library's
 * switch-view route and carries the current raw URL as ReturnUrl. When that route is not
 * registered, the control hides itself and leaves SwitchUrl unset.
 */
using Microsoft.AspNet.FriendlyUrls.Resolvers;
using System;
using System.Web;
using System.Web.Routing;
using System.Web.UI;
using System.Web.UI.WebControls;
using HttpContext = System.Web.HttpContext;

namespace LoseAndFind
{
    public partial class ViewSwitcher : System.Web.UI.UserControl
    {
        protected string CurrentView { get; private set; }
        protected string AlternateView { get; private set; }
        protected string SwitchUrl { get; private set; }


        protected void Page_Load(object sender, EventArgs e)
        {
            bool isMobile = WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(Context));
            CurrentView = isMobile ? "Mobile" : "Desktop";
            AlternateView = isMobile ? "Desktop" : "Mobile";

            string switchRouteName = "AspNet.FriendlyUrls.SwitchView";
            RouteBase switchRoute = System.Web.Routing.RouteTable.Routes[switchRouteName];

            // Cannot switch views if the route has not been registered
            if (switchRoute == null)
            {
                Visible = false;
                return;
            }

            // AlternateView is the name of the view we are switching to.
            string switchUrl = GetRouteUrl(switchRouteName, new { view = AlternateView, __FriendlyUrls_SwitchViews = true });

            // Attach an optional ReturnUrl
            switchUrl += "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl);

            // For example, on a desktop request the link targets the Mobile view, with ReturnUrl
            // set to the encoded address of the current page.
            SwitchUrl = switchUrl;
        }
    }
}
