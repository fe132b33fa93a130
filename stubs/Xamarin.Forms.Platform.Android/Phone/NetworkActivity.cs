// Part of the phone stand-in (no Xamarin.Forms.Platform.Android type): watches the app's HTTP requests (the
// events HttpClient reports to its diagnostic listener) so the device knows when one is still on its way.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    internal static class NetworkActivity
    {
        static int inFlight;
        static long changes;
        static IDisposable subscription;

        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        // Grows each time a request starts or ends.
        public static long Changes
        {
            get { return Interlocked.Read(ref changes); }
        }

        public static void Watch()
        {
            if (subscription == null)
            {
                subscription = DiagnosticListener.AllListeners.Subscribe(new ListenerObserver());
            }
        }

        sealed class ListenerObserver : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener listener)
            {
                // Only requests sent through HttpClient reach this listener, so a web view's page
                // loads or native Java networking, which a real device also carries, never change
                // InFlight or Changes.
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new RequestObserver());
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        sealed class RequestObserver : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref inFlight);
                    Interlocked.Increment(ref changes);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref inFlight);
                    Interlocked.Increment(ref changes);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
