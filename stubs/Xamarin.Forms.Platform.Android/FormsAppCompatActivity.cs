// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: the activity that shows a Xamarin.Forms
// application. LoadApplication makes it the current application and hands it to the renderer stand-in
// (PlatformRenderer), which shows its pages; starting the activity starts the application; the back key goes
// to the pages first.
using System;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;

        internal PlatformRenderer Renderer { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            this.application = application;
            Application.SetCurrentApplication(application);
            Renderer?.Stop();
            Renderer = new PlatformRenderer(this, application);
            Forms.PlatformServices.Quit = Finish;
            MainLooper.Main.AfterEach = Renderer.Update;
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        public override void OnBackPressed()
        {
            if (Renderer == null || !Renderer.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }
}
