/*
 * Drives the Android head through a scripted PhoneApp session. It checks three things: the
 * check-in break notification posted once the simulated clock passes its due time, that the entry
 * renderers accept being told their element is gone, and that Enter hides the soft keyboard while
 * a rejected scan raises a toast. Each test starts its own app inside a using block so the session
 * is disposed at the end. Commands go to Run as strings, and screen or notification text comes
 * back for the asserts.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using AldaLin.Droid.Renderers;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace AldaLin.Tests
{
    // The Android head on the phone: the break alarm AndroidNotificationManager sets, the keyboard
    // DroidKeyboardHelper hides and the toast Toast_Android shows.
    public class AndroidTests
    {
        [Fact]
        public void CheckInAlarmPostsTheFirstBreakWithItsEndWhenTheClockPassesIt()
        {
            using (var app = PhoneApp.Start())
            {
                var home = app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Takes the first "hh:mm AM/PM" time found in the home screen text, parsed with
                // the current culture, as the start that the break times are measured from.
                var start = DateTime.Parse(Regex.Match(home, @"\d\d:\d\d [AP]M").Value, CultureInfo.CurrentCulture);
                app.Run("tap Check In", "tap Continue");
                // Seconds from now to two hours after that start; with a 9:00 AM start and the
                // time now 9:10 AM this gives 6600.
                var due = (long)(start.AddHours(2) - DateTime.Now).TotalSeconds;

                // Moving the clock to one minute short of the due point must leave nothing posted.
                Assert.Equal("(none)", app.Run("clock +" + (due - 60), "notifications"));
                // Two more minutes pass the due point; the expected end is start plus 140 minutes
                // (the two hours plus twenty), written as 12-hour time.
                Assert.Equal("Refreshment Break: Your refreshment break has begun and ends by " + start.AddMinutes(140).ToString("hh:mm tt") +
                    ". Refreshments are available at the Cafeteria.", app.Run("clock +120", "notifications"));
            }
        }

        // A renderer told that its entry is gone, as when its page is torn down, takes it.
        [Fact]
        public void EntryRenderersTakeTheirEntryGoing()
        {
            using (var app = PhoneApp.Start())
            {
                new ExtendedEntryProbe(app.Handset.Activity).EntryGone();
                new SearchExtendedEntryProbe(app.Handset.Activity).EntryGone();
            }
        }

        /// <summary>
        /// Subclass that exposes the protected OnElementChanged so the test can call it directly;
        /// the probe below does the same for the search renderer.
        /// </summary>
        class ExtendedEntryProbe : ExtendedEntryRenderer
        {
            public ExtendedEntryProbe(Context context) : base(context)
            {
            }

            /// <summary>
            /// Old and new elements both null is what a renderer sees when its entry goes away; the
            /// test passes as long as this call throws nothing.
            /// </summary>
            public void EntryGone() => OnElementChanged(new ElementChangedEventArgs<Entry>(null, null));
        }

        class SearchExtendedEntryProbe : SearchExtendedEntryRenderer
        {
            public SearchExtendedEntryProbe(Context context) : base(context)
            {
            }

            public void EntryGone() => OnElementChanged(new ElementChangedEventArgs<Entry>(null, null));
        }

        [Fact]
        public void EnterHidesTheKeyboardAndAWrongCodeToasts()
        {
            using (var app = PhoneApp.Start())
            {
                // Typing into the email field leaves the keyboard up, reported as the last screen
                // line.
                Assert.EndsWith("Keyboard: up", app.Run("tap Login", "type EmailControl " + PhoneApp.Maria, "screen"));
                Assert.DoesNotContain("Keyboard", app.Run("enter", "screen"));

                // Back on the landing page, scanning a QR code the app does not accept ends the
                // screen with a toast line.
                Assert.EndsWith("Toast: Invalid Code", app.Run("back", "tap Scan Product", "scan QR_CODE https://example.com", "screen"));
            }
        }
    }
}
