/*
 * Registers URL routes once at startup: Pages/Ads is served by ~/Pages/Ads.aspx, and then the
 * route for the mobile view switch is added.
 */
using System;
using System.Web;
using System.Web.Routing;
using Microsoft.AspNet.FriendlyUrls;

namespace LoseAndFind
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            // Адреса без расширения: ~/Pages/Ads -> ~/Pages/Ads.aspx
            RouteTable.Routes.MapPageRoute("Pages", "Pages/{page}", "~/Pages/{page}.aspx");
            RouteTable.Routes.EnableFriendlyUrls(); // переключатель мобильного вида (ViewSwitcher)
        }
    }
}
