/*
 * Checks the barcode scanner through the handset's scan command, both after signing in, where a
 * recognised GTIN opens its product detail, and from the landing page, where every accepted code
 * opens the scan address. A code the app cannot read shows a toast, and the scanner keeps reading.
 * It also covers a refused camera permission and a server failure during a scan. Results are read
 * from the screen text, from what the app handed to other apps through ProductTests.Opened and
 * OpenedSince, and from the scan view model's IsScanning flag.
 */
using Xunit;

namespace AldaLin.Tests
{
    // The barcode scanner: signed in from the toolbar, or from the landing page.
    public class ScanTests
    {
        /// <summary>
        /// The whole barcode text is appended to this address, as the asserts below show.
        /// </summary>
        const string ScanAddress = "https://www.scan-portal.example/INTL/en/ScanNow?barcode=";

        static PhoneApp StartOnScanner()
        {
            var app = PhoneApp.Start();
            app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
            // Signs in, skips the page after login and taps scan in the toolbar.
            app.Run("tap Skip", "tap scan");
            return app;
        }

        [Fact]
        public void KnownDataMatrixOpensTheProductDetailWhenSignedIn()
        {
            using (var app = StartOnScanner())
            {
                var scanner = app.Screen();
                Assert.StartsWith("Page: ScanPage", scanner);
                Assert.DoesNotContain("Allow access to your Camera", scanner);

                // This GTIN belongs to a seeded product, so a signed-in scan opens its detail with
                // the same related rows as the product tests.
                var detail = app.Run("scan DATA_MATRIX 0104012345000030", "screen");
                Assert.StartsWith("Page: ProductDetailPage", detail);
                Assert.Contains("Electronic single channel pipette", detail);
                Assert.Equal(new[] { "PP-0808", "TR-0200" }, ProductTests.Rows(detail));
                // Scanning is off while the detail page is open and comes back on after navigating
                // up.
                Assert.False(App.Locator.ScanView.IsScanning);
                app.Run("tap Navigate up");
                Assert.True(App.Locator.ScanView.IsScanning);
            }
        }

        [Fact]
        public void UnknownGtinOpensTheScanAddressAndAnotherFormatOrABadGtinSaysInvalidCodeAndScanningGoesOn()
        {
            using (var app = StartOnScanner())
            {
                var before = ProductTests.Opened(app);
                // A well-formed code whose GTIN has no product is handed out as the scan address
                // instead of opening a detail page.
                app.Run("scan DATA_MATRIX 0104012345000139");
                Assert.Equal(new[] { ScanAddress + "0104012345000139" }, ProductTests.OpenedSince(app, before));

                // The same text as a QR code is refused because only DATA_MATRIX is accepted, and
                // the next line is refused as a bad GTIN, as the test name says.
                Assert.Contains("Toast: Invalid Code", app.Run("scan QR_CODE 0104012345000030", "screen"));
                Assert.Contains("Toast: Invalid Code", app.Run("scan DATA_MATRIX 0104012345000031", "screen"));
                // A later valid scan still opens a detail page, which shows that refused codes do
                // not stop the scanner.
                Assert.StartsWith("Page: ProductDetailPage", app.Run("scan DATA_MATRIX 0104012345000016", "screen"));
            }
        }

        [Fact]
        public void AfterTheServerFailsAScanTheScannerReadsAgain()
        {
            using (var app = StartOnScanner())
            {
                // The server's test/fail endpoint is asked to answer 503, so the scan request that
                // follows fails and shows an alert.
                AccountTests.Call(app, "test/fail?status=503", null);
                Assert.Contains("-- Alert --", app.Run("scan DATA_MATRIX 0104012345000030", "screen"));
                // After Ok the same code is read again and succeeds, so a failed request must not
                // leave the scanner stopped.
                Assert.StartsWith("Page: ProductDetailPage", app.Run("tap Ok", "scan DATA_MATRIX 0104012345000030", "screen"));
            }
        }

        [Fact]
        public void FromTheLandingPageADataMatrixOpensTheScanAddress()
        {
            using (var app = PhoneApp.Start())
            {
                var before = ProductTests.Opened(app);
                // Not signed in, even a code whose GTIN has a product opens the scan address, and
                // the scanner page stays on screen.
                app.Run("tap Scan Product", "scan DATA_MATRIX 0104012345000030");
                Assert.Equal(new[] { ScanAddress + "0104012345000030" }, ProductTests.OpenedSince(app, before));
                Assert.StartsWith("Page: ScanPage", app.Screen());
            }
        }

        [Fact]
        public void WithoutCameraPermissionThePermissionViewOpensTheAppSettings()
        {
            using (var app = PhoneApp.Start())
            {
                try
                {
                    // With the camera denied, the page shows the permission text instead of a
                    // camera view, so the handset has nothing to send a scan to.
                    var screen = app.Run("permission camera denied", "tap Scan Product", "screen");
                    Assert.Contains("Allow access to your Camera to scan Bar / QR Codes.", screen);
                    Assert.Equal("No camera view on screen.", app.Run("scan DATA_MATRIX 0104012345000030"));
                    var before = ProductTests.Opened(app);
                    app.Run("tap Enable Camera Access");
                    // Enable Camera Access hands out the app's own package address, which opens
                    // the app's settings.
                    Assert.Equal(new[] { "package:com.aldalin.droid" }, ProductTests.OpenedSince(app, before));
                }
                finally
                {
                    // The permission is set back even when an assert above fails.
                    app.Run("permission camera granted");
                }
            }
        }

        // The GTIN is the fourteen digits after the application identifier 01, in whichever group-separated
        // field it stands; the whole text goes to the server.
        [Theory]
        [InlineData("0104012345000016", "Ultrapure water system")]
        [InlineData("01040123450000161", "Ultrapure water system")]
        [InlineData("0104012345000016\u001d10LOT42", "Ultrapure water system")]
        [InlineData("10LOT42\u001d0104012345000030", "Electronic single channel pipette")]
        [InlineData("010401234500001", null)]
        [InlineData("10LOT42", null)]
        public void TheGtinIsTakenFromTheDataMatrix(string barcode, string product)
        {
            using (var app = StartOnScanner())
            {
                var screen = app.Run("scan DATA_MATRIX " + barcode, "screen");
                // A null product marks a code that must be refused: "010401234500001" has only
                // thirteen digits after 01, and "10LOT42" has no field starting with 01. In
                // "01040123450000161" the first fourteen digits after 01 are taken.
                if (product == null)
                {
                    Assert.Contains("Toast: Invalid Code", screen);
                }
                else
                {
                    Assert.StartsWith("Page: ProductDetailPage", screen);
                    Assert.Contains(product, screen);
                }
            }
        }
    }
}
