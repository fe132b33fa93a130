/*
 * Drives the phone app end to end through PhoneApp to check Home's visit card, its videos, agenda,
 * directions, check-in and check-out, break notifications and My Visits. Each test logs in as one
 * of two users, then reads screen dumps, device state and visit records fetched over HTTP with the
 * session token. Opened diffs the device's opened-links list around a run of commands, Visit reads
 * a visit back from a home list route, and ChangeVisit posts to a test route to alter a visit
 * before or during a test. The remaining tests call the card mapper, the request provider and the
 * break scheduler directly, the last through the Breaks recorder installed as the static
 * notification manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.DataLayer.Mapper;
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModels;
using AldaLin.Interfaces;
using AldaLin.Models;
using SiteMandatory = AldaLin.DataLayer.ServiceModels.SiteMandatory;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLin.Tests
{
    // Home's visit card, its agenda, directions, check-in and check-out, and My Visits.
    public class VisitTests
    {
        /// <summary>
        /// Address on the first visit card. The directions test builds its expected geo URI from
        /// it, so it must match what the server sends character for character.
        /// </summary>
        const string Address = "100 Harbor Drive, Boston, MA 02110";

        [Fact]
        public void HomeBeforeTheVideosShowsTheCardAndTheInstructionsAndLocksProductsAndMyVisits()
        {
            using (var app = PhoneApp.Start())
            {
                // This login has not watched the mandatory videos, so Home opens with the card
                // locked and a prompt dialog over it.
                var home = app.Login(PhoneApp.Jonas, PhoneApp.JonasPassword);
                foreach (var text in new[] { "Boston Application Lab", "Scheduled on:", Address, "Contact Info", "anna.berg@experts.example", "Dress Code", "Lab Coat", "Before Your Visit" })
                {
                    Assert.Contains(text, home);
                }
                // The order of the two video rows on the card is checked by their positions in the
                // screen dump.
                Assert.True(home.IndexOf("Safety Information") < home.IndexOf("Introductory Information"));
                Assert.DoesNotContain("Please watch the mandatory videos", app.Run("tap OK", "screen"));
                // With the videos unwatched the card is drawn half transparent; the next test
                // checks that it returns to 1 once both videos are watched.
                Assert.Equal(0.5, App.Locator.Home.CardOpacity);
                // While the card is locked, My Visits and Products, whether reached from the card
                // or the menu, leave the user on HomePage.
                Assert.StartsWith("Page: HomePage", app.Run("tap My Visits", "screen"));
                Assert.StartsWith("Page: HomePage", app.Run("menu", "tap My Visits", "screen"));
                Assert.StartsWith("Page: HomePage", app.Run("menu", "tap Products", "screen"));
            }
        }

        [Fact]
        public void WatchingTheMandatoryVideosMarksThemAndOpensAgendaCheckInAndTheMenu()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Jonas, PhoneApp.JonasPassword);
                // The card object is kept so its flags can be watched as they change in place.
                var card = App.Locator.Home.HomeExtendedCardsview[0];
                // Opened returns only what these taps handed out, so the result is exactly the
                // safety video link.
                Assert.Equal("https://videos.example/safety-boston", Opened(app, "tap OK", "tap Safety Information"));
                // One mandatory video is not enough: the agenda stays locked until the second one
                // is watched.
                Assert.False(card.IsEnabledAgenda);
                Assert.Equal("https://videos.example/intro-filtration", Opened(app, "tap Introductory Information"));
                // After the last mandatory video, both agenda and check-in unlock on the same card
                // object, without a reload.
                Assert.True(card.IsEnabledAgenda && card.IsEnabledCheckIn);
                Assert.Equal(1, App.Locator.Home.CardOpacity);
                // Watching is posted to the server as well, and is read back here through the
                // fetch list.
                Assert.True((bool)Visit(app, "fetch", "LR1001")["mandatoryVideosCompletedStatus"]);
                Assert.StartsWith("Page: MyVisitsPage", app.Run("menu", "tap My Visits", "screen"));
                // On My Visits this video row has no link to open, so a message is shown instead.
                Assert.Contains("Video is not available", app.Run("tap Introductory Information", "screen"));
            }
        }

        [Fact]
        public void ExpandingTheCardMarksThePreVisitCheckOnceAndTicksTheReadRow()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Jonas, PhoneApp.JonasPassword);
                var card = App.Locator.Home.HomeExtendedCardsview[0];
                // The server starts with the pre-visit check not done.
                Assert.False((bool)Visit(app, "fetch", "LR1001")["isPrevistCheckCompleted"]);
                // Expanding the card with the down arrow ticks its last row, the
                // read-below-information row, and posts the check to the server.
                app.Run("tap OK", "tap down_arrow");
                Assert.Equal("checked.png", card.Videos.Last().Picture);
                Assert.True(card.IsPrevistCheckCompleted);
                Assert.True((bool)Visit(app, "fetch", "LR1001")["isPrevistCheckCompleted"]);
            }
        }

        [Fact]
        public void HomeAfterTheVideosShowsRecommendedProductsOnceAndMarksOnlyWhatTheServerAgrees()
        {
            using (var app = PhoneApp.Start())
            {
                // This login has already watched the videos, so Home shows recommended products
                // and no prompt.
                var home = app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.Contains("Recommended Products", home);
                Assert.Contains("PP-0100", home);
                var product = App.Locator.Home.RecommendedproductsList[0];
                // Tapping the heart marks the product as a favourite: IsFav is a string flag, and
                // the image swaps to the filled heart.
                app.Run("tap poifav");
                Assert.Equal("1", product.IsFav);
                Assert.Equal("HeartShape.png", ((Xamarin.Forms.FileImageSource)product.FavPicture).File);
                // The interest tap is made while the device is offline and the app then goes back
                // online; the star mark is still expected afterwards.
                app.Run("offline", "tap poipoi", "online");
                Assert.Equal("1", product.IsPoi);
                Assert.Equal("Star.png", ((Xamarin.Forms.FileImageSource)product.InterestPicture).File);
                // Skip dismisses the recommended list, and going back to Home through the menu
                // does not bring it back.
                Assert.DoesNotContain("Recommended Products", app.Run("tap Skip", "screen"));
                Assert.DoesNotContain("Recommended Products", app.Run("menu", "tap Home", "screen"));
            }
        }

        [Fact]
        public void AgendaSavesAndOpensThePdfAndAfterTheVisitChangedShowsTheSessions()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // View Agenda saves the PDF to device storage and opens it by a file path named
                // after the request id.
                Assert.EndsWith("/Agenda_LR1001.pdf", Opened(app, "tap Skip", "tap View Agenda"));
                // A stored PDF file begins with the %PDF header.
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(Android.AndroidDevice.StorageFolder, "Agenda_LR1001.pdf")));

                // Dropping the agenda PDF on the server without moving the start is what the app
                // sees as a changed visit.
                ChangeVisit(app, "LR1001", null);
                // The first tap only reports the change. After Ok, the second tap shows the list
                // of sessions instead of a PDF.
                Assert.Contains("Visit is updated. Please click again on the Agenda", app.Run("tap View Agenda", "screen"));
                var agenda = app.Run("tap Ok", "tap View Agenda", "screen");
                Assert.Contains("Welcome and safety briefing", agenda);
                // Session times are shown as 12-hour ranges in brackets, for example [9:30 AM -
                // 11:00 AM].
                Assert.Matches(@"\[\d{1,2}:\d\d (AM|PM) - \d{1,2}:\d\d (AM|PM)\]", agenda);
                // crossMark closes the session list, so its rows leave the screen.
                Assert.DoesNotContain("Welcome and safety briefing", app.Run("tap crossMark", "screen"));
            }
        }

        [Fact]
        public void DirectionsOpenTheMapsAddressAndStopTheBreakNotifications()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Directions hands the address to maps as a geo URI with 0,0 coordinates and the
                // escaped address as the query.
                Assert.Equal("geo:0,0?q=" + Uri.EscapeDataString(Address), Opened(app, "tap Skip", "tap Directions"));
                // Checking in schedules break notifications. Directions used from My Visits
                // afterwards is expected to cancel them.
                app.Run("tap Check In", "tap Continue", "tap My Visits");
                // Moving the clock well past the break times after Directions must raise no
                // notification.
                Assert.Equal("geo:0,0?q=" + Uri.EscapeDataString(Address), Opened(app, "tap Directions", "clock +30000"));
                Assert.Empty(Android.AndroidDevice.Notifications);
            }
        }

        [Fact]
        public void CheckInPostsCheckedInWelcomesAndSchedulesTheBreaks()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                app.Run("tap Skip", "clock +100000");
                // Notifications raised before check-in are counted so that only later ones are
                // taken as breaks.
                var before = Android.AndroidDevice.Notifications.Count;
                var welcome = app.Run("tap Check In", "screen");
                // The welcome names the site's country, and the card's button turns into Check
                // Out.
                Assert.Contains("You have checked in at United States.", welcome);
                Assert.Contains("[Check Out]", welcome);
                // Check-in is posted as the status of the first participant on the visit.
                Assert.Equal("Checked-IN", (string)Visit(app, "fetch", "LR1001")["aldalinReqPartList"][0]["status"]);
                app.Run("tap Continue", "clock +8200");
                // After the first clock move, no break notification has fired yet.
                Assert.Equal(before, Android.AndroidDevice.Notifications.Count);
                app.Run("clock +300", "clock +14500");
                var breaks = Android.AndroidDevice.Notifications.Skip(before).ToList();
                // Further moves let exactly three break notifications fire, each with the same
                // opening text.
                Assert.Equal(3, breaks.Count);
                Assert.All(breaks, b => Assert.StartsWith("Refreshment Break: Your refreshment break has begun", b));
            }
        }

        [Fact]
        public void CheckOutAsksStopsTheBreaksAndItsFeedbackOpensAndMarksTheSurvey()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                app.Run("tap Skip", "tap Check In", "tap Continue");
                // Check Out asks for confirmation before anything is posted.
                Assert.Contains("Are you sure you want to checkout?", app.Run("tap Check Out", "screen"));
                var success = app.Run("tap Yes", "screen");
                Assert.StartsWith("Page: SucessPage", success);
                Assert.Contains("You have completed your visit successfully!", success);
                var visit = Visit(app, "fetch", "LR1001");
                // Checkout is posted as the participant status Checked-Out.
                Assert.Equal("Checked-Out", (string)visit["aldalinReqPartList"][0]["status"]);
                app.Run("clock +30000");
                // The breaks scheduled at check-in are cancelled by checkout, so moving the clock
                // raises none.
                Assert.Empty(Android.AndroidDevice.Notifications);
                Assert.StartsWith("https://forms.office.com/", Opened(app, "tap Give Feedback"));
                // Opening the feedback link also marks the survey as done for the participant on
                // the server.
                Assert.True((bool)Visit(app, "fetch", "LR1001")["aldalinReqPartList"][0]["isSurveyCompleted"]);
            }
        }

        [Fact]
        public void MyVisitsShowsUpcomingAndPastWithAgendaSurveyAndRevisit()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // My Visits opens on the upcoming list, which holds this user's second visit.
                Assert.Contains("Boston Analytics Lab", app.Run("tap Skip", "tap My Visits", "screen"));
                // The agenda of this upcoming visit is shown as a session list with its times.
                var agenda = app.Run("tap Safety Information", "tap View Agenda", "screen");
                Assert.Contains("Method review", agenda);
                Assert.Contains("[9:30 AM - 11:00 AM]", agenda);
                // Past Visits swaps the list: the past visit appears and the upcoming one is gone.
                var past = app.Run("tap crossMark", "tap Past Visits", "screen");
                Assert.Contains("Boston Water Lab", past);
                Assert.DoesNotContain("Boston Analytics Lab", past);
                // Pre-visit links are refused for past visits, with a message instead of a link.
                Assert.Contains("You cannot watch PreVisit links from Past visit.", app.Run("tap Safety Information", "screen"));
                Assert.StartsWith("https://forms.office.com/", Opened(app, "tap Ok", "tap Survey"));
                // The survey mark of a past visit is read back from the past list route.
                Assert.True((bool)Visit(app, "past", "LR0990")["aldalinReqPartList"][0]["isSurveyCompleted"]);
                // A revisit is asked for first, then confirmed as sent to the visit's owner.
                Assert.Contains("Are you sure you want to request for re-visit?", app.Run("tap Request Revisit", "screen"));
                Assert.Contains("Your request for a revisit has been sent to Anna Berg", app.Run("tap Yes", "screen"));
            }
        }

        [Fact]
        public void MyVisitsSaysNoVisitsWhenTheServerHasNone()
        {
            using (var app = PhoneApp.Start())
            {
                // The other upcoming visit is moved to have started 600 minutes ago before login,
                // which is expected to leave My Visits with nothing to list.
                ChangeVisit(app, "LR1002", -600);
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.Contains("No Visits", app.Run("tap Skip", "tap My Visits", "screen"));
            }
        }

        // Check-in opens once the mandatory videos are watched and the visit starts within 30 minutes, on loading
        // home and on watching the last video (the open cases are the check-in and video jobs above).
        [Theory]
        [InlineData(PhoneApp.Maria, PhoneApp.MariaPassword, 45, false, false)]
        [InlineData(PhoneApp.Jonas, PhoneApp.JonasPassword, 20, false, false)]
        [InlineData(PhoneApp.Jonas, PhoneApp.JonasPassword, 45, true, false)]
        public void CheckInOpensWithinThirtyMinutesOfTheStartOnceTheVideosAreWatched(string email, string password, int startInMinutes, bool watch, bool open)
        {
            using (var app = PhoneApp.Start())
            {
                // The start is moved before login so that Home's load sees it. The three cases
                // stay closed: watched but 45 minutes away, 20 minutes away but unwatched, and
                // watched on the card but 45 minutes away.
                ChangeVisit(app, "LR1001", startInMinutes);
                app.Login(email, password);
                if (watch)
                {
                    app.Run("tap OK", "tap Safety Information", "tap Introductory Information");
                }
                Assert.Equal(open, App.Locator.Home.HomeExtendedCardsview[0].IsEnabledCheckIn);
                // The tap is tried as well, and a closed check-in must not produce the welcome.
                Assert.Equal(open, app.Run("tap Skip", "tap Check In", "screen").Contains("You have checked in at"));
            }
        }

        /// <summary>
        /// Markers for an empty participant list and a single null participant, since InlineData
        /// can only carry constants.
        /// </summary>
        const string NoParticipant = "(no participant)";
        const string NullParticipant = "(null participant)";

        [Theory]
        [InlineData("Checked-IN", true)]
        [InlineData("checked-in", true)]
        [InlineData("Checked-Out", false)]
        [InlineData(null, false)]
        [InlineData(NoParticipant, false)]
        [InlineData(NullParticipant, false)]
        public void MapperMakesTheCardFromTheVisit(string status, bool checkedIn)
        {
            // A fixed UTC start; the card is expected to show it in local time.
            var start = new DateTimeOffset(2026, 3, 5, 14, 30, 0, TimeSpan.Zero);
            // The site's second mandatory has an empty name and is expected to be dropped from
            // VisitInfos. The mandatory safety video maps to Safety Information, listed first, and
            // the optional pre-requisite one maps to Introductory Information.
            var visit = new ExpandableCardViewServiceModel
            {
                LabRequestId = "LR1", ProjectScopeDescription = "Lab", OwnerName = "Anna", OwnerEmail = "", OwnerPhone = "+1 5",
                RequestStartDate = start.UtcDateTime.Date, RequestStartTime = start, RequestEndDate = start.UtcDateTime.Date, RequestEndTime = start.AddHours(2),
                Msite = new Msite { Address = "Street 1", SiteName = "Site", SiteMandatories = new List<SiteMandatory> { new SiteMandatory { MandatoryName = "Shoes", MandatoryDesc = "Closed" }, new SiteMandatory { MandatoryName = "" } } },
                LabMandatories = new List<Mandatory> { new Mandatory { MandatoryName = "Coat", MandatoryDesc = "Given" } },
                AldalinVideoRepList = new List<AldalinVideoRepList>
                {
                    new AldalinVideoRepList { VideoId = "v1", Type = "Pre-Requisite", Mandatory = "No", VedioUrl = "u1" },
                    new AldalinVideoRepList { VideoId = "v2", Type = "Safety", Mandatory = "Yes", VedioUrl = "u2", VideoStatus = "Complete" }
                },
                AldalinReqPartList = status == NoParticipant ? new List<AldalinReqPartList>()
                    : new List<AldalinReqPartList> { status == NullParticipant ? null : new AldalinReqPartList { PartcipantRecId = "P1", Status = status } },
                AgendaList = new List<AgendaList> { new AgendaList { StartTime = "14:30", EndTime = "09:05" } }
            };

            // The mapper turns each service model into one card, so Single takes the only result.
            var card = new ExpandableaCardViewMapper().ExapandableViewMappingModel(new List<ExpandableCardViewServiceModel> { visit }).Single();

            // In these cases, a visit counts as checked in when the first participant's status
            // reads checked-in in any letter case. A missing or null participant counts as not
            // checked in.
            Assert.Equal(checkedIn, card.IsCheckedIn);
            Assert.Equal(new[] { "Safety Information", "Introductory Information", "Please Read Below Information Before Your Visit" }, card.Videos.Select(v => v.Name));
            Assert.Equal(new[] { true, false, false }, card.Videos.Select(v => v.IsMandatory));
            // The Complete status on the safety video gives checked.png. The other video has no
            // status and stays unchecked.
            Assert.Equal(new[] { "checked.png", "unchecked.png" }, card.Videos.Take(2).Select(v => v.Picture));
            Assert.Equal(new[] { "Contact Info", "Shoes", "Coat" }, card.VisitInfos.Select(i => i.Header));
            // The contact row joins the owner name and phone with a newline, and the empty email
            // adds nothing.
            Assert.Equal("Anna\n+1 5", card.VisitInfos[0].Description);
            Assert.Equal(start.LocalDateTime, card.AddressInfo.FullDateTime);
            // The agenda date comes from the request start date, shown as day, short month and
            // year.
            Assert.Equal("05 Mar, 2026", card.AgendaList[0].DateToDisplay);
            // The 24-hour agenda strings become 12-hour times, so 14:30 gives 2:30 PM and 09:05
            // gives 9:05 AM. An end earlier than the start is kept as given.
            Assert.Equal("2:30 PM - 9:05 AM", card.AgendaList[0].TimeToDisplay);
        }

        // An answer's dates come in the configured day-month-year form.
        [Fact]
        public void AnswersReadTheirDatesInTheConfiguredForm()
        {
            using (var app = PhoneApp.Start())
            {
                var server = WebApplication.Create();
                // Port 0 takes a free port; the real address is read back from server.Urls once
                // the server has started.
                server.Urls.Add("http://127.0.0.1:0");
                // The date comes day first, so only a day-month-year reading gives December 25.
                server.MapGet("/visit", () => Results.Text("{\"status\":true,\"data\":{\"requestStartDate\":\"25-12-2026 10:30:00\"},\"message\":\"Success\",\"statusCode\":200}", "application/json"));
                server.StartAsync().GetAwaiter().GetResult();
                try
                {
                    // Get runs on a pool thread and is waited on with a limit, so a hang fails the
                    // test instead of blocking it.
                    var answer = Task.Run(() => new RequestProvider().Get<AddressInfoModel>(server.Urls.First() + "/visit"));
                    Assert.True(answer.Wait(TimeSpan.FromSeconds(20)));
                    Assert.Equal(new DateTime(2026, 12, 25, 10, 30, 0), answer.Result.RequestStartDate);
                }
                finally
                {
                    // Stopped in finally, so a failed assertion does not leave the port held.
                    server.StopAsync().GetAwaiter().GetResult();
                }
            }
        }

        // Breaks fall every two hours after the start: three for a visit ending on another day or lasting more than
        // six hours, two for more than four, one for more than two, none otherwise; breaks already passed are left out.
        [Theory]
        [InlineData(0, 0, 1, 7200, 14400, 21600)]
        [InlineData(0, 7, 0, 7200, 14400, 21600)]
        [InlineData(0, 5, 0, 7200, 14400)]
        [InlineData(0, 3, 0, 7200)]
        [InlineData(0, 2, 0)]
        [InlineData(150, 7, 0, 5400, 12600)]
        public void OnScheduleClickSchedulesTheBreaksStillToCome(int startedMinutesAgo, int hours, int endsInDays, params int[] delays)
        {
            if (startedMinutesAgo > DateTime.Now.TimeOfDay.TotalMinutes)
            {
                return; // the start's time of day is read onto today: a start before midnight is not "already passed"
            }
            // Breaks records each scheduling call instead of posting notifications, and it is
            // installed as the static manager that the context uses.
            var scheduled = new Breaks();
            AldaLinApplicationContext.notificationManager = scheduled;
            // Delays are seconds from now to each two-hour mark after the start. Started 150
            // minutes ago with 7 hours: the mark at 120 minutes has passed, and those at 240 and
            // 360 give 5400 and 12600 seconds.
            var start = DateTime.Now.AddMinutes(-startedMinutesAgo);
            AldaLinApplicationContext.Instance.OnScheduleClick(new AddressInfoModel
            {
                RequestStartTime = start,
                RequestEndTime = start.AddHours(hours),
                RequestEndDate = DateTime.Now.AddDays(endsInDays)
            });
            Assert.Equal(delays.Length, scheduled.Delays.Count);
            for (var i = 0; i < delays.Length; i++)
            {
                // Up to five seconds lower is allowed for the time that passes between setting the
                // start and scheduling.
                Assert.InRange(scheduled.Delays[i], delays[i] - 5, delays[i]);
                // Each message names the break's end, 20 minutes after its two-hour mark, as
                // 12-hour time.
                Assert.Contains("ends by " + start.AddSeconds(delays[i] + startedMinutesAgo * 60).AddMinutes(20).ToString("hh:mm tt"), scheduled.Messages[i]);
            }
        }

        /// <summary>
        /// Records each break's delay and message in call order so the theory can compare them with
        /// the expected schedule.
        /// </summary>
        sealed class Breaks : INotificationManager
        {
            public List<double> Delays { get; } = new List<double>();

            public List<string> Messages { get; } = new List<string>();

            /// <summary>
            /// Subscriptions are ignored, because only scheduling calls are recorded.
            /// </summary>
            public event EventHandler NotificationReceived
            {
                add { }
                remove { }
            }

            public void Initialize()
            {
            }

            public int ScheduleNotification(string title, string message, double time)
            {
                Delays.Add(time);
                Messages.Add(message);
                // The running count serves as the returned notification id.
                return Delays.Count;
            }

            public void ReceiveNotification(string title, string message)
            {
            }

            public void StopNotification()
            {
            }
        }

        // What the commands handed to other apps (the device keeps what earlier runs opened too).
        static string Opened(PhoneApp app, params string[] commands)
        {
            // Lines listed before the commands are removed one copy each from the list taken after
            // them. What remains is what these commands opened, even when a link was opened again.
            var opened = app.Run("opened").Split('\n').Select(l => l.Trim()).ToList();
            app.Run(commands);
            var now = app.Run("opened").Split('\n').Select(l => l.Trim()).ToList();
            opened.ForEach(o => now.Remove(o));
            return string.Join("\n", now);
        }

        // The visit as the stand-in server holds it for the signed-in user (list: fetch, upcoming or past).
        static JToken Visit(PhoneApp app, string list, string labRequestId)
        {
            using (var client = new HttpClient())
            {
                // The bearer token is the app's signed-in session, so the list is the logged-in
                // user's.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", UserContext.Instance.GetToken());
                var answer = JObject.Parse(client.GetStringAsync(app.ApiUrl + "home/" + list).GetAwaiter().GetResult());
                // First throws when the id is not in the list, which fails the test.
                return answer["data"].First(v => (string)v["labRequestId"] == labRequestId);
            }
        }

        // The server's loopback route for tests: the visit loses its agenda PDF and, given minutes, starts then.
        static void ChangeVisit(PhoneApp app, string labRequestId, int? startInMinutes)
        {
            using (var client = new HttpClient())
            {
                // When minutes is null, startInMinutes is left out of the query, so only the
                // agenda PDF is dropped.
                var url = app.ApiUrl + "test/changeVisit?labRequestId=" + labRequestId + (startInMinutes.HasValue ? "&startInMinutes=" + startInMinutes : "");
                // A failing status throws, so a setup error stops the test at once.
                client.PostAsync(url, null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }
    }
}
