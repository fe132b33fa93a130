/*
 * Opens the system app-details settings screen for this package, where the user can change its
 * permissions and other per-app settings.
 */
using Android.Content;
using Android.Net;
using AldaLin.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(AldaLin.Droid.DependencyServices.AppSettingsInterface))]

namespace AldaLin.Droid.DependencyServices
{
    public class AppSettingsInterface : IAppSettingsHelper
    {
        public void OpenAppSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            // NewTask is required because the activity is started from the application context,
            // not from an activity.
            intent.AddFlags(ActivityFlags.NewTask);

            var package = Android.App.Application.Context.PackageName;
            Uri uri = Uri.FromParts("package", package, null);
            intent.SetData(uri);
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}
