/*
 * Shows an expert's profile in a web view by loading a portal page keyed by the expert's uniqueId,
 * hides the loader once navigation finishes, and clears the shared AppResumed flag whenever the
 * page appears.
 */
using AldaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.AppServices;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpertProfiePage : ContentPage
    {
        public ExpertProfiePage(ExpertModel expert)
        {
            InitializeComponent();
            // The handler is attached before Source is set so the first page load's Navigated
            // event is not missed.
            browser.Navigated += Browser_Navigated;
			browser.Source = "https://portal.example/mlabce/expert.html?id=" + expert.uniqueId;
        }

        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            this.loader.IsVisible = false;
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
				AldaLinApplicationContext.Instance.AppResumed = false;
		}
	}
}
