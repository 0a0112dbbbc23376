/*
 * Checks that a phone user agent gets the mobile master and footers, that the Desktop switch link
 * returns to the same page and keeps the desktop view for later pages, and that a signed-in phone
 * user sees the account picture in the footer.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class MobileTests
    {
        /// <summary>
        /// A user-agent string that the site's browser detection reports as a mobile device, as the
        /// assertions below show.
        /// </summary>
        const string Phone = "Nokia6600/1.0 (4.09.1) SymbianOS/7.0s Series60/2.0 Profile/MIDP-2.0 Configuration/CLDC-1.0";

        [Fact]
        public async Task APhoneGetsTheMobileMasterWithFootersAndDesktopLastsForTheNextPages()
        {
            var phone = new Visitor();
            phone.Http.DefaultRequestHeaders.UserAgent.ParseAdd(Phone);
            string html = await phone.Get("/Pages/Ads");
            // The test takes ctl00_form1 in the markup as the sign that the mobile master was
            // used.
            Assert.Contains("ctl00_form1", html);
            Assert.Contains("ulAuthorizationFooter", html);
            string switchUrl = Regex.Match(html, "Mobile \\| <a href=\"([^\"]*)\"[^>]*>Desktop</a>").Groups[1].Value;

            // The href is HTML-encoded, so &amp; is decoded before the link is requested.
            var back = await phone.Http.GetAsync(switchUrl.Replace("&amp;", "&"));
            Assert.Equal("/Pages/Ads", back.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("ctl00_form1", await back.Content.ReadAsStringAsync());
            Assert.DoesNotContain("viewSwitcher", await phone.Get("/Pages/Registration"));

            string login = Guid.NewGuid().ToString("N") + "@example.com";
            int id = Db.AddUser(login, "secret");
            var signedIn = new Visitor();
            await signedIn.SignIn(login, "secret");
            // The phone user agent is added only after signing in, so the Settings page is the
            // first page this visitor requests as a phone.
            signedIn.Http.DefaultRequestHeaders.UserAgent.ParseAdd(Phone);
            string own = await signedIn.Get("/Pages/Settings.aspx");
            Assert.Contains("ctl00_form1", own);
            Assert.Contains("imgClientFooter\" class=\"client\" src=\"/Resources/pictureClient-active-white.svg\"", own);
            Assert.DoesNotContain("ulAuthorizationFooter", own);
        }
    }
}
