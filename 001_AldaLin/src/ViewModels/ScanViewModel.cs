/*
 * Handles a barcode scan. A flag-guarded command pauses analysis, hides the scanner and runs
 * GetScanData on the main thread. A Data Matrix code with a usable "01" segment is looked up
 * through ScanService. The lookup leads to product-detail navigation through the attached
 * IScanView, an external browser page, or an "Invalid Code" toast; other formats go straight to
 * the toast. Attach must be called before a lookup succeeds. Every outcome except navigation turns
 * analysis and visibility back on.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using GalaSoft.MvvmLight.Command;
using AldaLin.DataLayer.Services;
using Newtonsoft.Json;
using ZXing;
using System.Linq;
using AldaLin.AppServices;
using AldaLin.Views;
using AldaLin.ViewModels.Base;
using AldaLin.Models;
using AldaLin.Interfaces;

namespace AldaLin.ViewModels
{

    public class ScanViewModel : BaseViewModel
    {

        private IScanView View;
        private Result result;
        public bool isPermissionVisible = false;
        public bool isVisible = true;
        public bool _isScanning = true;
        public bool _isAnalyzing = true;

        /// <summary>
        /// Stops overlapping lookups: it is cleared when a scan is taken and set again once
        /// GetScanData completes.
        /// </summary>
        bool flag = true;

        public ScanViewModel()
        {

        }


        public void Attach(IScanView view)
        {
            this.View = view;
        }

        public Result Result
        {
            get { return this.result; }
            set
            {
                // Assigning an equal value raises no change notification.
                if (!Object.Equals(this.result, value))
                {
                    this.result = value;
                    RaisePropertyChanged("Result");
                }
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsPermissionVisible
        {
            get { return isPermissionVisible; }
            set
            {
                isPermissionVisible = value;
                RaisePropertyChanged("IsPermissionVisible");
            }
        }

        public bool IsScanning
        {
            get { return _isScanning; }
            set { _isScanning = value; RaisePropertyChanged("IsScanning"); }
        }

        public bool IsAnalyzing
        {
            get { return _isAnalyzing; }
            set { _isAnalyzing = value; RaisePropertyChanged("IsAnalyzing"); }
        }

        /// <summary>
        /// A new Command is built each time this property is read. Scans that arrive while the flag
        /// is false are ignored.
        /// </summary>
        public Command QRScanResultCommand
            => new Command(() =>
            {
                if (flag)
                {
                    flag = false;
                    IsAnalyzing = false;
                    IsVisible = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        DependencyService.Get<IToast>().dismissMessage();
                        if (await GetScanData(Result.Text))
                        {
                            flag = true;
                        }
                    });
                   
                }
            });
        /// <summary>
        /// The barcode parameter is only forwarded to the service and the browser call. The format
        /// and segment checks read Result directly, so Result must be set.
        /// </summary>
        public async Task<bool> GetScanData(string barcode)
        {
            var scanService = new ScanService();
            if (Result.BarcodeFormat == BarcodeFormat.DATA_MATRIX)
            {
                // The text is split on character code 29, and the first segment starting with "01"
                // is used. It needs at least 16 characters, and the 14 after the prefix form
                // GTINCode. Example: "01" followed by 14 digits yields those digits, while a
                // shorter segment gives "" and Invalid.
                var gtin = Result.Text.Split((char)29)
                                                .Where(r => r.StartsWith("01")).FirstOrDefault();
                string GTINCode = gtin?.Length >= 16 ? gtin.Substring(2, 14) : "";
                if (!String.IsNullOrEmpty(GTINCode))
                {
                    // When navigation came from the landing page, the service lookup is skipped
                    // and the browser opens directly.
                    if (!AldaLinApplicationContext.Instance.hasNavigatedFromLandingPage)
                    {
                        ShowIndicater();
                        var response = await scanService.GetScanData(barcode);
                        if (response != null)
                        {
                            // NoContent opens the browser, BadRequest shows the toast, and any
                            // other status is treated as a product response.
                            if (response.StatusCode == HttpStatusCode.NoContent)
                            {
                                ToBrowser(barcode);

                            }
                            else if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                               Invalid();
                               
                            }
                            else
                            {
                                // Data is serialized back to JSON and then deserialized into
                                // ProductsModel to convert its type.
                                var jsonString = JsonConvert.SerializeObject(response.Data);
                                var productModel = ExtractJSON<ProductsModel>(jsonString);
                                AldaLinApplicationContext.Instance.UpdateProductDetails(productModel);
                                NavigateProductDetail();
                            }
                        }
                        else
                        {
                            // A null response resets the scanner without showing a message.
                            IsAnalyzing = true;
                            IsVisible = true;
                        }
                    }
                    else
                    {
                        ToBrowser(barcode);
                    }
                }
                else
                {
                  Invalid();
                }
            }
            else
            {
                Invalid();
            }
            // Runs on every path, although ShowIndicater ran only on the lookup path.
            HideIndicater();
            return true;
        }

        /// <summary>
        /// Shows the toast and turns scanning back on so that another code can be read.
        /// </summary>
        private void Invalid()
        {
          DependencyService.Get<IToast>().Show("Invalid Code");
            IsAnalyzing = true;
            IsVisible = true;
        }


        /// <summary>
        /// The raw Result text is trimmed of character code 29 at both ends, URL-escaped and passed
        /// as a query parameter. Scanning resumes only after the launch call completes, and async
        /// void leaves the caller unaware of that.
        /// </summary>
        private async void ToBrowser(string barcode)
        {
            string Barcode = Result.Text.Trim((char)29);
            await Launcher.OpenAsync(new Uri("https://www.scan-portal.example/INTL/en/ScanNow?barcode=" + Uri.EscapeDataString(Barcode)));
            IsAnalyzing = true;
            IsVisible = true;
        }

        protected B ExtractJSON<B>(string responseData)
        {
            return JsonConvert.DeserializeObject<B>(responseData);
        }

        /// <summary>
        /// Throws if Attach has not been called first, because View is null until then.
        /// </summary>
        public void NavigateProductDetail()
        {
            this.View.NavigateToProductDetailView();
        }

        public interface IScanView
        {
            void NavigateToProductDetailView();
        }


    }
}
