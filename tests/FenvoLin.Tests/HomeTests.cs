/*
 * Checks the home page's choice of city, the location partials, the error page, a few plain pages,
 * and that the site process fails when its port is taken. The page tests go through fixture
 * clients. The port test starts the site's own assembly as a separate dotnet process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace FenvoLin.Tests {
    [Collection("site")]
    public class HomeTests {
        private readonly SiteFixture _site;

        public HomeTests(SiteFixture site) {
            _site = site;
        }

        [Fact]
        public async Task HomePageShowsTheChosenCityAndKeepsItAsCurrent() {
            var client = _site.Guest();
            // Choosing a city shows its districts, collections and stores, and the choice is kept
            // for the later visit without idCity.
            var page = await client.Page("/Home/Index?idCity=hn");
            Assert.Contains("<h1>Hà Nội</h1>", page);
            Assert.Contains("Ba Đình", page);
            Assert.Contains("/Collection/DetailsCollection?idCollection=hn-food-c1", page);
            Assert.Contains("/Store/DetailsStore?id=hn-s0", page);
            Assert.Contains("<h1>Hà Nội</h1>", await client.Page("/Home/Index"));
        }

        [Fact]
        public async Task UnknownCityShowsTheErrorPageAndFallsBackToTheDefault() {
            var client = _site.Guest();
            // A city id the API cannot find sends the guest to the error page, with a message in
            // the query.
            Assert.StartsWith("/Home/Error?message=", await client.Location("/Home/Index?idCity=nowhere"));
            // With no valid city chosen, the home page falls back to the API's default city, which
            // is the first in its list.
            Assert.Contains("<h1>Hồ Chí Minh</h1>", await client.Page("/Home/Index"));
        }

        [Theory]
        [InlineData("/Home/PartialCities", "Đà Nẵng")]
        [InlineData("/Home/PartialDistricts?idCity=dn", "Sơn Trà")]
        [InlineData("/Home/PartialWards?idDistrict=dn-d2", "value=\"dn-d2-w2\"")]
        public async Task LocationPartialsListTheirPlaces(string url, string expected) {
            Assert.Contains(expected, await _site.Guest().Page(url));
        }

        [Fact]
        public async Task ErrorPageShowsItsMessageAndUnknownUrlsLandThere() {
            var client = _site.Guest();
            Assert.Contains("<p>abc</p>", await client.Page("/Home/Error?message=abc"));
            // An unknown path redirects to a page showing a 404 error, and the test follows the
            // Location header by hand.
            var location = await client.Location("/No/Such/Page");
            Assert.Contains("ERROR 404", await client.Page(location!));
        }

        [Fact]
        public void StartOnABusyPortFailsTheProcess() {
            // Port 0 lets the system pick a free port, and the listener then holds it so the site
            // cannot bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            // Runs the built site assembly with --urls pointing at the taken port.
            var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location + " --urls " + url) { RedirectStandardOutput = true, RedirectStandardError = true };
            using var site = Process.Start(start)!;
            // ReadToEnd waits until the process closes its output, so the check sees everything
            // the process wrote before it exited.
            Assert.Contains("address already in use", site.StandardOutput.ReadToEnd());
            site.WaitForExit();
            Assert.NotEqual(0, site.ExitCode);
            listener.Stop();
        }

        [Theory]
        [InlineData("/Auth/Index")]
        [InlineData("/Account/Index")]
        [InlineData("/Auth/Register")]
        [InlineData("/Auth/ForgetPassword")]
        public async Task PlainPagesOpen(string url) {
            var response = await _site.Guest().GetAsync(url);
            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
        }
    }
}
