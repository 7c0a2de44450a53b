/*
 * Checks collection listings, collection details and deal listings against the counts in the
 * fixture's store data, through both the rendered pages and the JSON endpoints that load more.
 * Store counts come from counting store links in the HTML. Paging follows the stub API, which
 * skips (page - 1) × size items and rounds the page count up.
 */
namespace FenvoLin.Tests {
    [Collection("site")]
    public class CollectionDealTests {
        private readonly SiteFixture _site;

        public CollectionDealTests(SiteFixture site) {
            _site = site;
        }

        /// <summary>
        /// Counts the store entries on a page by their links to store details.
        /// </summary>
        private static int Stores(string page) {
            return page.Count("<li><a href=\"/Store/DetailsStore");
        }

        [Fact]
        public async Task CollectionsOfACategoryAreListedAndPagedByJson() {
            var page = await _site.Guest().Page("/Collection/Index?idCategoryConsumpType=hn-drink");
            Assert.Contains("Quán ngon: Đồ uống", page);
            Assert.Contains("Trang 1/1", page);
            Assert.DoesNotContain("hcm-drink-c1", page);
            // With page size 1 the API skips one collection and returns the second. Since hn-drink
            // holds two collections, noOfPages is 2, while the rendered page at its default size
            // showed 1/1.
            var more = await _site.Guest().Json("/Collection/MoreCollection", new { pageIndex = 2, pageSize = 1, idCategoryConsumpType = "hn-drink" });
            var data = more.GetProperty("data");
            Assert.Equal(2, data.GetProperty("noOfPages").GetInt32());
            Assert.Equal("hn-drink-c2", data.GetProperty("collectionResponses")[0].GetProperty("id").GetString());
        }

        [Fact]
        public async Task CollectionDetailsPagesItsStoresByEight() {
            // Ten stores at eight per page make two pages, and page 2 holds the remaining 10 - 8 =
            // 2.
            var page = await _site.Guest().Page("/Collection/DetailsCollection?idCollection=hcm-food-c1&page=2");
            Assert.Contains("10 cửa hàng", page);
            Assert.Contains("Trang 2/2", page);
            Assert.Equal(2, Stores(page));
        }

        [Fact]
        public async Task DealsAreNarrowedByTheDistrictsOfTheirOwnCity() {
            var client = _site.Guest();
            // Visiting the home page with a city and a category makes them the current choice,
            // which the deal page then uses.
            await client.Page("/Home/Index?idCity=hcm&idCategoryConsumpType=hcm-food");
            Assert.Equal(5, Stores(await client.Page("/Deal/Index")));
            // The chosen districts are kept and shown checked on the next deal page.
            var filter = await client.Json("/Deal/FilterStoreByDistricts", new { idDistricts = new[] { "hcm-d2" } });
            Assert.Equal("/Deal", filter.GetProperty("url").GetString());
            var page = await client.Page("/Deal/Index");
            Assert.Equal(2, Stores(page));
            Assert.Contains("value=\"hcm-d2\" checked=\"checked\"", page);
            // After the city changes, the earlier district is no longer checked, and the page
            // lists that city's own deals.
            await client.Page("/Home/Index?idCity=hn&idCategoryConsumpType=hn-food");
            page = await client.Page("/Deal/Index");
            Assert.Equal(2, Stores(page));
            Assert.DoesNotContain("checked=\"checked\"", page);
        }

        [Fact]
        public async Task MoreDealKeepsToDeals() {
            // isDeal is sent as false, yet every store that comes back has a deal, so the action
            // keeps the search to deals whatever the client asks. This fresh guest sends no
            // category, so six stores come back against the five of the food page.
            var more = await _site.Guest().Json("/Deal/MoreDeal", new { pageIndex = 1, pageSize = 50, idCity = "hcm", isDeal = false });
            var stores = more.GetProperty("data").GetProperty("stores").EnumerateArray().ToList();
            Assert.Equal(6, stores.Count);
            Assert.All(stores, store => Assert.NotNull(store.GetProperty("deal").GetString()));
        }
    }
}
