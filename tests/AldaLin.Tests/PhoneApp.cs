// Runs the app as the phone host does: the stand-in backend on a free loopback port, the app pointed at it
// (ALDALIN_API_URL), MainActivity launched on the phone stand-in. Each test gets a fresh process: the app's
// singletons, stored user and the backend's data start anew.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.Droid;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AldaLin.Tests
{
    public sealed class PhoneApp : IDisposable
    {
        public const string Maria = "maria.keller@visitor.example";
        public const string MariaPassword = "Welcome@2024";
        public const string Jonas = "jonas.weber@visitor.example";
        public const string JonasPassword = "Visitor#2024";

        WebApplication server;

        public Handset Handset { get; private set; }

        public string ApiUrl { get; private set; }

        public static PhoneApp Start()
        {
            var app = new PhoneApp();
            app.server = StandInServer().GetAwaiter().GetResult();
            app.ApiUrl = app.server.Urls.First() + "/api/";
            Environment.SetEnvironmentVariable("ALDALIN_API_URL", app.ApiUrl);
            NewProcess();
            app.Handset = new Handset();
            app.Handset.Launch<MainActivity>();
            return app;
        }

        static Task<WebApplication> StandInServer()
        {
            return AldaLin.Server.StandInServer.StartAsync("http://127.0.0.1:0");
        }

        // What a new process of the app would find: nothing stored, no singletons, the network up, nothing
        // handed to other apps yet.
        static void NewProcess()
        {
            SecureStorage.RemoveAll();
            Platform.Opened.Clear();
            Android.AndroidDevice.Opened.Clear();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            SimpleIoc.Default.Reset();
            Reset(typeof(App), "_locator");
            Reset(typeof(UserContext), "_Instance");
            Reset(typeof(AldaLinApplicationContext), "instance");
            AldaLinApplicationContext.GenerateNewCancellationToken();
        }

        static void Reset(Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public string Run(params string[] commands)
        {
            string output = "";
            foreach (var command in commands)
            {
                output = Handset.Run(command);
            }
            return output;
        }

        public string Screen()
        {
            return Handset.Run("screen");
        }

        public string Login(string email, string password)
        {
            return Run("tap Login", "type EmailControl " + email, "type PwdControl " + password, "tap Login", "screen");
        }

        public void Dispose()
        {
            Handset?.Dispose();
            server?.StopAsync().GetAwaiter().GetResult();
            server?.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
