/*
 * Checks that the ad list shows published ads with links to their pages and leaves archived ones
 * out.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class AdsTests
    {
        [Fact]
        public async Task AdsPageListsActiveAdsWithLinksAndLeavesOutArchived()
        {
            // A unique tag keeps these assertions from matching ads that other tests left in the
            // shared database.
            string tag = Guid.NewGuid().ToString("N");
            int client = Db.AddUser(tag + "@example.com", "secret");
            int active = Db.AddAd(client, "Активное " + tag, 1);
            Db.AddAd(client, "Архивное " + tag, 2);

            string html = await new Visitor().Get("/Pages/Ads");

            Assert.Contains("Активное " + tag, html);
            Assert.Contains("href='/Pages/Adv?advertisementId=" + active + "'", html);
            Assert.DoesNotContain("Архивное " + tag, html);
        }
    }
}
