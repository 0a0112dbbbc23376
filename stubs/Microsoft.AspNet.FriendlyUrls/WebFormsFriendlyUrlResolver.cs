// Stand-in for Microsoft.AspNet.FriendlyUrls, which NuGet does not serve here: the mobile view only,
// as this site's ViewSwitcher and Site.Mobile.Master use it, written from those callers.
using System;
using System.Web;
using System.Web.Hosting;
using System.Web.Routing;
using System.Web.UI;

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public class WebFormsFriendlyUrlResolver
    {
        internal const string ViewCookie = "__FriendlyUrls_View";

        // The view the visitor chose with the switch link, else what the browser is.
        public static bool IsMobileView(HttpContextBase httpContext)
        {
            HttpCookie chosen = httpContext.Request.Cookies[ViewCookie];
            if (chosen != null)
            {
                return chosen.Value == "Mobile";
            }
            return httpContext.Request.Browser.IsMobileDevice;
        }
    }
}

namespace Microsoft.AspNet.FriendlyUrls
{
    using Microsoft.AspNet.FriendlyUrls.Resolvers;

    public static class RouteCollectionExtensions
    {
        // Registers the route "AspNet.FriendlyUrls.SwitchView": /__FriendlyUrls_SwitchView/{view}?ReturnUrl=...
        public static void EnableFriendlyUrls(this RouteCollection routes)
        {
            routes.Add("AspNet.FriendlyUrls.SwitchView", new Route("__FriendlyUrls_SwitchView/{view}",
                new RouteValueDictionary { { "__FriendlyUrls_SwitchViews", true } }, new SwitchViewHandler()));
        }
    }

    // Records the chosen view and goes back to ReturnUrl.
    class SwitchViewHandler : IRouteHandler, IHttpHandler
    {
        public IHttpHandler GetHttpHandler(RequestContext requestContext) => this;

        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            string view = (string)context.Request.RequestContext.RouteData.Values["view"];
            context.Response.Cookies.Add(new HttpCookie(WebFormsFriendlyUrlResolver.ViewCookie, view) { Path = "/" });
            string returnUrl = context.Request.QueryString["ReturnUrl"];
            context.Response.Redirect(returnUrl != null && returnUrl.StartsWith("/") ? returnUrl : "/", false);
        }
    }

    // In the mobile view a page renders in X.Mobile.Master instead of its X.Master, where that file exists.
    public class MobileMasterModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.PreRequestHandlerExecute += (sender, e) =>
            {
                Page page = application.Context.Handler as Page;
                if (page != null)
                {
                    page.PreInit += (s, a) =>
                    {
                        if (page.MasterPageFile == null || !WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(application.Context)))
                        {
                            return;
                        }
                        string mobileMaster = page.MasterPageFile.Replace(".Master", ".Mobile.Master");
                        if (HostingEnvironment.VirtualPathProvider.FileExists(mobileMaster))
                        {
                            page.MasterPageFile = mobileMaster;
                        }
                    };
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
