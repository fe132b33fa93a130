/*
 * Shows short toasts centered on screen and keeps only the latest one, so dismissMessage can
 * cancel it early; earlier toasts are no longer tracked once a new one is shown.
 */
using Android.Widget;
using AldaLin.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(AldaLin.Droid.DependencyServices.Toast_Android))]

namespace AldaLin.Droid.DependencyServices
{
    public class Toast_Android : IToast
    {
        Toast toast;
        
        public void dismissMessage()
        {
            if(toast!=null)
            {
                toast.Cancel();
            }
        }

        public void Show(string message)
        {
            toast = Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short);
            toast.SetGravity(Android.Views.GravityFlags.Center,0,0);
            toast.Show();
        }
    }
}
