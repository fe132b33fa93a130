/*
 * Shows a camera barcode scanner that is built only after camera permission is granted and is
 * driven through bindings to the view model from App.Locator. On appearing, the page checks
 * permission. On iOS it asks for permission, while elsewhere it raises the view model's permission
 * flag instead. The button handler opens the app settings. Leaving the page stops scanning but
 * keeps the scanner view for the next visit.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.Helper;
using AldaLin.Interfaces;
using AldaLin.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanPage : ContentPage, ScanViewModel.IScanView
    {
        ScanViewModel scanViewModel;
        ZXingScannerView scanView;
        public ScanPage()
        {
            try
            {
                InitializeComponent();
                scanViewModel = App.Locator.ScanView;
                this.BindingContext = scanViewModel;
                // The page registers itself as the view model's IScanView, so the view model can
                // call NavigateToProductDetailView.
                scanViewModel.Attach(this);
            }
            catch (UnauthorizedAccessException e)
            {
                // Only UnauthorizedAccessException is caught and reported, so any other setup
                // exception leaves the constructor.
                AnalyticsHelper.TrackError(e);
            }

        }

        /// <summary>
        /// Asks for the permission only when the current status is not Granted, and returns
        /// whichever status came last.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
                         where T : Xamarin.Essentials.Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }

            return status;
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();
            AldaLinApplicationContext.Instance.AppResumed = false;
            PermissionStatus status = PermissionStatus.Unknown;
            try
            {
                status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                if (status != PermissionStatus.Granted)
                {
                    // Only iOS asks for permission here; other platforms show the permission state
                    // and stop.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {
                            scanViewModel.IsPermissionVisible = true;
                            return;
                        }

                        CreateScanner();
                        return;
                    }
                    else
                    {
                        scanViewModel.IsPermissionVisible = true;
                        return;
                    }
                }

                // Reached only when permission was already granted.
                CreateScanner();
            }
            catch (UnauthorizedAccessException ex)
            {
                AnalyticsHelper.TrackError(ex);
            }
        }

        void CreateScanner()
        {
            scanViewModel.IsPermissionVisible = false;
            // The scanner view is built once, and later visits only re-enable it through the flags
            // below.
            if (scanView == null)
            {
                scanView = new ZXingScannerView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                scanView.SetBinding(ZXingScannerView.IsVisibleProperty, "IsVisible");
                scanView.SetBinding(ZXingScannerView.IsAnalyzingProperty, "IsAnalyzing");
                scanView.SetBinding(ZXingScannerView.IsScanningProperty, "IsScanning");
                // TwoWay lets the scanner write each decoded result back into the view model's
                // Result.
                scanView.SetBinding(ZXingScannerView.ResultProperty, "Result", mode: BindingMode.TwoWay);
                scanView.SetBinding(ZXingScannerView.ScanResultCommandProperty, "QRScanResultCommand");

                // Each delay is 3000 ms, which throttles both frame analysis and repeated scans.
                scanView.Options = new MobileBarcodeScanningOptions
                {
                    TryHarder = true,
                    AssumeGS1 = true,
                    DelayBetweenAnalyzingFrames = 3000,
                    DelayBetweenContinuousScans = 3000
                };

                // Decoding is limited to these four formats, so other barcode types are ignored.
                var possibleFormats = new List<BarcodeFormat>
                {
                    BarcodeFormat.DATA_MATRIX,
                    BarcodeFormat.QR_CODE,
                    BarcodeFormat.EAN_13,
                    BarcodeFormat.CODE_128
                };

                scanView.Options.PossibleFormats = possibleFormats;
                // The scanner is added to the scannerview container from the XAML.
                scannerview.Children.Add(scanView);
            }

            // The scanner only reads these flags through its bindings, so setting them on the view
            // model starts the camera and decoding.
            scanViewModel.IsVisible = true;
            scanViewModel.IsScanning = true;
            scanViewModel.IsAnalyzing = true;
        }

        protected override void OnDisappearing()
        {
            // Analysis and scanning stop when the page leaves, but the scanner view stays in its
            // container for reuse.
            scanViewModel.IsAnalyzing = false;
            scanViewModel.IsScanning = false;
            base.OnDisappearing();
        }

        public void NavigateToProductDetailView()
        {
            base.Navigation.PushAsync(new ProductDetailPage());
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();
        }
    }
}
