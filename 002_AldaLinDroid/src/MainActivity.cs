/*
 * Starts the Android side of the app: after the base activity setup it initializes
 * Xamarin.Essentials and Xamarin.Forms, stores the screen size on App in density-independent
 * units, then loads the shared App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AldaLin.Droid
{
    [Activity(Label = "AldaLin", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Xamarin.Forms must be initialized before LoadApplication creates and shows any Forms
            // page.
            Forms.Init(this, savedInstanceState);

            // The shared pages size themselves in density-independent units.
            var metrics = Resources.DisplayMetrics;
            // Dividing by the density turns pixels into density-independent units, and the cast
            // drops any fraction: 1080 pixels at density 3.0 gives 360.
            App.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            App.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);

            LoadApplication(new App());
        }
    }
}
