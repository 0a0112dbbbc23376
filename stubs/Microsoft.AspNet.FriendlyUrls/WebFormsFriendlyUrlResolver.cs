// Stand-in for Microsoft.AspNet.FriendlyUrls, which NuGet does not serve here:
// only what this site's code calls, written from its callers.
using System.Web;

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public class WebFormsFriendlyUrlResolver
    {
        public static bool IsMobileView(HttpContextBase httpContext)
        {
            return httpContext.Request.Browser.IsMobileDevice;
        }
    }
}
