// Stand-in for the app's REST backend: the addresses that UriHelper (001_AldaLin/src/Helper/Helpers.cs) names,
// answered in the shapes that RequestProvider reads, over in-memory data seeded from seed.json.
// Start: dotnet run --project stubs/server -- --urls http://127.0.0.1:5080 (then ALDALIN_API_URL=http://127.0.0.1:5080/api/);
// tests: var app = await StandInServer.StartAsync("http://127.0.0.1:0"); app.Urls holds the bound address.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;

namespace AldaLin.Server
{
    public static class StandInServer
    {
        public static async Task Main(string[] args)
        {
            var app = Build(args);
            // A default address is added only when neither a --urls argument nor ASPNETCORE_URLS
            // chose one, so an explicit choice is never joined by 5080.
            if (!args.Any(a => a.StartsWith("--urls")) && Environment.GetEnvironmentVariable("ASPNETCORE_URLS") == null)
            {
                app.Urls.Add("http://127.0.0.1:5080");
            }
            await app.RunAsync();
        }

        /// <summary>Starts the server in-process on url (port 0 picks a free port); app.Urls then holds the bound address.</summary>
        public static async Task<WebApplication> StartAsync(string url, string seedPath = null)
        {
            // Reuses Build with the url passed as a --urls argument and returns once the server
            // listens, leaving the caller to stop and dispose it.
            var app = Build(new[] { "--urls", url }, seedPath);
            await app.StartAsync();
            return app;
        }

        public static WebApplication Build(string[] args, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Keeps only warnings and above, so per-request information logs stay out of the
            // console.
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            // Each built app gets its own Store: users, tokens and marks live in memory, are lost
            // when the app stops and are not shared between two apps built in one process.
            var store = Store.Load(seedPath);
            // Moves a leading /api into PathBase so the routes and the Anonymous list match paths
            // such as /loginRequest/mclogin; a request without the prefix passes on unchanged and
            // still reaches the same routes.
            app.UsePathBase("/api");
            app.UseRouting();
            // Not an address of the app: a switch for tests, the smallest way to have the backend fail. POST
            // /test/fail?status=503&count=2 makes the next 2 calls answer 503 (or the status given) with a plain body.
            var failures = new Queue<int>();
            // Runs before the token check, so queued failures hit every request, signed in or not,
            // and a /test/fail call needs no token and uses up no queued failure itself.
            app.Use(async (ctx, next) =>
            {
                if (ctx.Request.Path.Equals("/test/fail", StringComparison.OrdinalIgnoreCase))
                {
                    lock (failures)
                    {
                        // count defaults to 1 when missing or not a number, and a zero or negative
                        // count queues nothing; count=2&status=503 queues 503 twice.
                        for (var i = int.TryParse(ctx.Request.Query["count"], out var count) ? count : 1; i > 0; i--)
                        {
                            failures.Enqueue(int.Parse(ctx.Request.Query["status"]));
                        }
                    }
                    // Returns without setting a status or body, so the caller sees an empty 200.
                    return;
                }
                int status;
                // The lock guards the queue shared by concurrent requests; each request takes at
                // most one queued status, so failures are spent one per call in arrival order.
                lock (failures)
                {
                    status = failures.Count > 0 ? failures.Dequeue() : 0;
                }
                if (status != 0)
                {
                    ctx.Response.StatusCode = status;
                    // The body is plain text rather than the JSON envelope the routes write.
                    await ctx.Response.WriteAsync("Down for maintenance");
                    return;
                }
                await next();
            });
            app.Use(async (ctx, next) =>
            {
                var path = ctx.Request.Path.Value ?? "";
                // Paths in Anonymous are compared whole and ignoring case, after /api is stripped,
                // and skip the check; every other path, unknown ones included, needs a known token
                // first, so an unrouted path without one gets 401 rather than 404.
                if (!Anonymous.Any(p => path.Equals(p, StringComparison.OrdinalIgnoreCase)))
                {
                    var auth = ctx.Request.Headers.Authorization.ToString();
                    // Only a "Bearer " header yields a token; anything else becomes the empty
                    // string, which no issued token equals, so it ends in the 401.
                    var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
                    if (!store.Tokens.TryGetValue(token, out var who))
                    {
                        ctx.Response.StatusCode = 401;
                        await ctx.Response.WriteAsJsonAsync(Fail("Unauthorized: unknown or expired token", 401));
                        return;
                    }
                    // Who reads this entry back; it is set only here, so Who is used only in
                    // routes outside Anonymous.
                    ctx.Items["who"] = who;
                }
                await next();
            });
            Map(app, store);
            return app;
        }

        /// <summary>
        /// The exact paths that need no token: sign-in by password or by code, the reset-link
        /// request and the visit-changing test route.
        /// </summary>
        static readonly string[] Anonymous = { "/loginRequest/mclogin", "/loginRequest/token", "/user/sendResetPwdLink", "/test/changeVisit" };

        static Person Who(HttpContext ctx) => (Person)ctx.Items["who"];

        /// <summary>
        /// The success envelope: status true, data (null when omitted), a message, and statusCode
        /// 200 inside the body.
        /// </summary>
        static object Ok(object data = null, string message = "Success") => new { status = true, data, message, statusCode = 200 };

        /// <summary>
        /// The failure envelope: data is cast to object so the anonymous type has an object-typed
        /// data member, and statusCode is carried only in the body.
        /// </summary>
        static object Fail(string message, int statusCode = 400) => new { status = false, data = (object)null, message, statusCode };

        /// <summary>
        /// An empty list reports status false, "No records found", statusCode 204 and totalPages 0
        /// while the HTTP answer stays 200; count defaults to the list length. Example: 31 experts
        /// at size 15, page 2 holding 1 item, reports status true, totalPages 3, count 31.
        /// </summary>
        static object ListOf<T>(IReadOnlyCollection<T> items, int totalPages = 1, int? count = null) => new
        {
            status = items.Count > 0,
            data = items,
            message = items.Count > 0 ? "Success" : "No records found",
            statusCode = items.Count > 0 ? 200 : 204,
            totalPages = items.Count > 0 ? totalPages : 0,
            count = count ?? items.Count
        };

        /// <summary>
        /// Handlers take the signed-in person from Who, so lists, marks and visits are per caller;
        /// several routes answer to both GET and POST.
        /// </summary>
        static void Map(WebApplication app, Store s)
        {
            // Sign-in and account
            app.MapPost("/loginRequest/mclogin", ([FromBody] LoginBody body) =>
            {
                // The email matches ignoring case and the password exactly; a missing body gives
                // an empty email and so the same failure. Only Users are searched, so experts
                // cannot sign in here.
                var user = s.Users.FirstOrDefault(u => u.EmailId.Equals(body?.EmailId ?? "", StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != body.Password)
                {
                    return Results.Json(Fail("Invalid email id or password", 401));
                }
                // Each sign-in issues a new token and leaves earlier ones valid, so one user may
                // hold several tokens at once.
                return Results.Json(Ok(s.UserJson(user, s.Issue(user)), "Login successful"));
            });

            // Exchanges a code from the seed for an expert: an unknown code gets a plain-text 500,
            // an email with no expert an inactive placeholder, and an inactive expert the full
            // record with a null token. Codes are never removed, so one code can be exchanged
            // again.
            app.MapMethods("/loginRequest/token", new[] { "GET", "POST" }, (string code) =>
            {
                if (code == null || !s.SsoCodes.TryGetValue(code, out var email))
                {
                    return Results.Text("Could not able to generate a token for the given code", statusCode: 500);
                }
                var expert = s.Experts.FirstOrDefault(e => e.EmailId.Equals(email, StringComparison.OrdinalIgnoreCase));
                if (expert == null)
                {
                    return Results.Json(new { userId = "unknown", active = false, email, name = "" });
                }
                return Results.Json(s.ExpertJson(expert, expert.Active ? s.Issue(expert) : null));
            });

            app.MapGet("/user/sendResetPwdLink", (string emailId) =>
            {
                var user = s.Users.FirstOrDefault(u => u.EmailId.Equals(emailId ?? "", StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    return Results.Json(Fail("Email Id is not registered with us", 404));
                }
                // Only a fresh reset token is stored on the user; nothing is sent, and the message
                // just names the registered address.
                user.ResetToken = Guid.NewGuid().ToString("N");
                return Results.Json(Ok(null, "Reset password link has been sent to " + user.EmailId));
            });

            app.MapPost("/loginRequest/changePwd", (HttpContext ctx, [FromBody] ChangePwdBody body) =>
            {
                var user = Who(ctx);
                // A caller with no password, or a body naming another UniqueId, is refused, while
                // an absent UniqueId means the caller. The checks run in order, so a wrong current
                // password is reported before a mismatched confirmation.
                if (user.Password == null || (body.UniqueId != null && body.UniqueId != user.UniqueId))
                {
                    return Results.Json(Fail("Password can be changed only for the signed-in user", 403));
                }
                if (body.CurrentPassword != user.Password)
                {
                    return Results.Json(Fail("Current password is incorrect", 400));
                }
                if (string.IsNullOrEmpty(body.Password) || body.Password != body.ConfirmPassword)
                {
                    return Results.Json(Fail("New password and confirm password do not match", 400));
                }
                if (body.Password == user.Password)
                {
                    return Results.Json(Fail("New password must differ from the current password", 400));
                }
                user.Password = body.Password;
                return Results.Json(Ok(null, "Password changed successfully"));
            });

            app.MapMethods("/logoutRequest/logout", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var auth = ctx.Request.Headers.Authorization.ToString();
                // The token middleware already required a "Bearer " header here, so Substring(7)
                // is in range; only the token this request presented is removed, and the person's
                // other tokens stay valid.
                s.Tokens.TryRemove(auth.Substring(7).Trim(), out _);
                return Results.Json(Ok(null, "Logged out successfully"));
            });

            app.MapGet("/user/findByMail", (HttpContext ctx, string emailId) =>
            {
                // Without emailId the caller's own address is used; only Users are searched, so an
                // expert's address gives "User not found", and the token is passed as null so none
                // is returned.
                var user = s.Users.FirstOrDefault(u => u.EmailId.Equals(emailId ?? Who(ctx).EmailId, StringComparison.OrdinalIgnoreCase));
                return Results.Json(user == null ? Fail("User not found", 404) : Ok(s.UserJson(user, null)));
            });

            app.MapPost("/user/setProfilePic", async (HttpContext ctx) =>
            {
                if (!ctx.Request.HasFormContentType)
                {
                    return Results.Json(Fail("A multipart form with a file is expected"));
                }
                // Takes the first uploaded file whatever its field name, buffers it whole in
                // memory and stores it base64-encoded on the caller, replacing any earlier
                // picture.
                var file = (await ctx.Request.ReadFormAsync()).Files.FirstOrDefault();
                if (file == null || file.Length == 0)
                {
                    return Results.Json(Fail("No file uploaded"));
                }
                using var buffer = new MemoryStream();
                await file.CopyToAsync(buffer);
                Who(ctx).ProfileImgData = Convert.ToBase64String(buffer.ToArray());
                return Results.Json(Ok(null, "Profile picture updated"));
            });

            app.MapGet("/home/fetchProfilePic", (string userId) =>
            {
                // Looks through users then experts, matching userId against either UserId or
                // UniqueId; a token is needed, but any person's picture can be fetched with it.
                var person = s.Users.Concat(s.Experts).FirstOrDefault(p => p.UserId == userId || p.UniqueId == userId);
                if (person == null || string.IsNullOrEmpty(person.ProfileImgData))
                {
                    return Results.Json(Fail("No profile picture", 404));
                }
                return Results.Json(Ok(new { userId = person.UserId, profileImgData = person.ProfileImgData }));
            });

            // Expert finder: page is 0-based, sort is "userName ascending" or "userName desc", q searches name, role and site
            app.MapGet("/user/experts", (int? page, int? size, string sort, string q) =>
            {
                // Size defaults to 15 when missing, zero or negative, and page to 0; only active
                // experts are listed, and q is trimmed and matched ignoring case.
                var size1 = size is > 0 ? size.Value : 15;
                var found = s.Experts.Where(e => e.Active && (string.IsNullOrWhiteSpace(q)
                    || new[] { e.UserName, e.Role, e.Site }.Any(f => f != null && f.Contains(q.Trim(), StringComparison.OrdinalIgnoreCase))));
                // Descending only when sort has a second word starting with "desc": "userName
                // desc" sorts Z to A, while "userName", a lone "desc" or no sort sort A to Z. The
                // first word is ignored, so the order is always by UserName.
                var desc = (sort ?? "").Trim().Split(' ').Skip(1).FirstOrDefault()?.StartsWith("desc", StringComparison.OrdinalIgnoreCase) == true;
                var ordered = (desc ? found.OrderByDescending(e => e.UserName, StringComparer.OrdinalIgnoreCase) : found.OrderBy(e => e.UserName, StringComparer.OrdinalIgnoreCase)).ToList();
                // A page past the end gives an empty list, which ListOf reports as status false;
                // list entries leave out profile pictures.
                var items = ordered.Skip((page ?? 0) * size1).Take(size1).Select(e => s.ExpertJson(e, null, false)).ToList();
                // Total pages round up: 31 matches at size 15 give (31 + 14) / 15 = 3.
                return Results.Json(ListOf(items, (ordered.Count + size1 - 1) / size1, ordered.Count));
            });

            // Products
            app.MapGet("/home/products", (HttpContext ctx, string q) =>
                Results.Json(ListOf(s.Products.Where(p => string.IsNullOrEmpty(q) || p.Matches(q)).Select(p => s.ProductJson(p, Who(ctx))).ToList())));

            // Ids are 1-based positions in the seed order; products refer to segments by name, not
            // by these ids.
            app.MapGet("/home/listSegments", () =>
                Results.Json(ListOf(s.Segments.Select((seg, i) => new { segmentId = (i + 1).ToString(), segment = seg.Name }).ToList())));

            // Numbered like segments: each id is the technology's 1-based position in the seed
            // list.
            app.MapGet("/home/listTechnologies", () =>
                Results.Json(ListOf(s.Technologies.Select((name, i) => new { technologyId = (i + 1).ToString(), technology = name }).ToList())));

            app.MapGet("/home/productBySegmentTechnology", (HttpContext ctx, string segments, string technologies) =>
            {
                // Both parameters are comma lists, trimmed with empty parts dropped; an empty or
                // missing list does not filter, so with neither given every product comes back.
                // Matching ignores case.
                var seg = Split(segments);
                var tech = Split(technologies);
                return Results.Json(ListOf(s.Products.Where(p => (seg.Length == 0 || seg.Contains(p.Segment, StringComparer.OrdinalIgnoreCase))
                    && (tech.Length == 0 || tech.Contains(p.Technology, StringComparer.OrdinalIgnoreCase))).Select(p => s.ProductJson(p, Who(ctx))).ToList()));
            });

            app.MapGet("/home/byTechnology", (HttpContext ctx, string technology) =>
            {
                // Unlike productBySegmentTechnology, an empty technology list matches nothing and
                // gives the "No records found" answer.
                var tech = Split(technology);
                return Results.Json(ListOf(s.Products.Where(p => tech.Contains(p.Technology, StringComparer.OrdinalIgnoreCase)).Select(p => s.ProductJson(p, Who(ctx))).ToList()));
            });

            app.MapGet("/home/rlProds", (HttpContext ctx, string name) =>
            {
                var product = s.Product(name);
                // Related holds product names; an unknown product gives an empty list, and related
                // names with no product are dropped.
                var related = product == null ? new List<Product>() : product.Related.Select(s.Product).Where(p => p != null).ToList();
                return Results.Json(ListOf(related.Select(p => s.ProductJson(p, Who(ctx))).ToList()));
            });

            // Recommended is a per-person list from the seed; favourites and points of interest
            // are the sets the mark routes below change.
            app.MapGet("/home/recommended", (HttpContext ctx) => Results.Json(ListOf(s.Entities(Who(ctx), Who(ctx).Recommended))));
            app.MapGet("/home/favourites", (HttpContext ctx) => Results.Json(ListOf(s.Entities(Who(ctx), Who(ctx).Favourites))));
            app.MapGet("/home/pointOfIntrest", (HttpContext ctx) => Results.Json(ListOf(s.Entities(Who(ctx), Who(ctx).Pois))));

            // Marking is a POST and unmarking a DELETE, each with a JSON body naming the product.
            app.MapPost("/home/markFav", (HttpContext ctx, [FromBody] FavBody body) => Mark(s, Who(ctx).Favourites, body, true));
            app.MapDelete("/home/markUnFav", (HttpContext ctx, [FromBody] FavBody body) => Mark(s, Who(ctx).Favourites, body, false));
            app.MapPost("/home/markPOI", (HttpContext ctx, [FromBody] FavBody body) => Mark(s, Who(ctx).Pois, body, true));
            app.MapDelete("/home/removePOI", (HttpContext ctx, [FromBody] FavBody body) => Mark(s, Who(ctx).Pois, body, false));

            // The app sends the scanned DataMatrix text; the GTIN is the 14 digits after AI "01".
            app.MapMethods("/home/productByBarcode", new[] { "GET", "POST" }, (HttpContext ctx, string barCode) =>
            {
                // Splits on the GS separator (char 29) and takes the first part starting with
                // "01"; it needs at least 16 characters, and only the 14 after "01" are kept.
                // Example: "0100012345678905" followed by a GS and more data yields GTIN
                // 00012345678905.
                var gtin = (barCode ?? "").Split((char)29).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("01"));
                gtin = gtin != null && gtin.Length >= 16 ? gtin.Substring(2, 14) : null;
                if (gtin == null || !gtin.All(char.IsDigit) || !GtinValid(gtin))
                {
                    return Results.Json(Fail("Invalid barcode", 400));
                }
                var product = s.Products.FirstOrDefault(p => p.Gtin == gtin);
                // An unknown GTIN gives a failure envelope with statusCode 204 in a 200 answer,
                // while an unreadable barcode carries 400.
                return Results.Json(product == null ? Fail("No product for GTIN " + gtin, 204) : Ok(s.ProductJson(product, Who(ctx))));
            });

            // Visits
            app.MapGet("/home/fetch", (HttpContext ctx) => Results.Json(ListOf(s.Visits(Who(ctx), "home"))));
            // These lists split the caller's visits by the time windows in Store.Visits; with a
            // non-negative duration each visit falls in exactly one of them.
            app.MapGet("/home/upcoming", (HttpContext ctx) => Results.Json(ListOf(s.Visits(Who(ctx), "upcoming"))));
            app.MapGet("/home/past", (HttpContext ctx) => Results.Json(ListOf(s.Visits(Who(ctx), "past"))));

            app.MapMethods("/home/changeVideoStatus", new[] { "GET", "POST" }, (HttpContext ctx, string videoId, string status) =>
            {
                // Searches only participants the caller may see, every one in an expert's owned
                // visits or a user's own rows, by the "recId-index" keys filled at load; a missing
                // status means Complete, and any other text is stored as given.
                var part = s.AllParticipants(Who(ctx)).FirstOrDefault(p => p.VideoStatus.ContainsKey(videoId ?? ""));
                if (part == null)
                {
                    return Results.Json(Fail("Video not found", 404));
                }
                part.VideoStatus[videoId] = string.IsNullOrEmpty(status) ? "Complete" : status;
                return Results.Json(Ok(null, "Video status updated"));
            });

            // Both status routes change the caller's own participant row in that visit through
            // Participant below.
            app.MapMethods("/home/updatePrevisitStatus", new[] { "GET", "POST" }, (HttpContext ctx, string labRequestId) =>
                Participant(s, ctx, labRequestId, p => p.IsPrevistCheckCompleted = true, "Pre-visit status updated"));

            app.MapMethods("/home/updateSurvey", new[] { "GET", "POST" }, (HttpContext ctx, string labRequestId) =>
                Participant(s, ctx, labRequestId, p => p.IsSurveyCompleted = true, "Survey status updated"));

            app.MapMethods("/home/revisitRequest", new[] { "GET", "POST" }, (HttpContext ctx, string labRequestId) =>
            {
                // A user must take part in the visit and an expert own it; each call appends the
                // caller's email again, so repeats stay as duplicates, and the lock serializes
                // adds to the shared List.
                var visit = s.VisitsOf(Who(ctx)).FirstOrDefault(v => v.LabRequestId == labRequestId);
                if (visit == null)
                {
                    return Results.Json(Fail("Visit not found", 404));
                }
                lock (visit.RevisitRequests)
                {
                    visit.RevisitRequests.Add(Who(ctx).EmailId);
                }
                return Results.Json(Ok(null, "Your request for a revisit has been sent to " + visit.OwnerName));
            });

            app.MapMethods("/home/checkIn", new[] { "GET", "POST" }, (HttpContext ctx, string partcipantRecId, string status) =>
            {
                // The visit is the caller's first one holding that participant record id, used
                // only for the time window below.
                var visit = s.VisitsOf(Who(ctx)).FirstOrDefault(v => v.Participants.Any(p => p.PartcipantRecId == partcipantRecId));
                var part = s.AllParticipants(Who(ctx)).FirstOrDefault(p => p.PartcipantRecId == partcipantRecId);
                if (part == null)
                {
                    return Results.Json(Fail("Participant not found", 404));
                }
                // Check-in opens 30 minutes before Start and closes at End. Example: a 10:00 visit
                // lasting 2 hours accepts Checked-IN from 09:30 up to but not at 12:00, and
                // refuses it at 09:29 or 12:00. Check-out skips this window.
                if (status == "Checked-IN" && (visit.Start > DateTimeOffset.Now.AddMinutes(30) || visit.End <= DateTimeOffset.Now))
                {
                    return Results.Json(Fail("Check-in opens 30 minutes before the visit starts"));
                }
                // Checked-IN may be repeated and resets CheckinTime; Checked-Out needs the current
                // status Checked-IN; any other status fails and leaves the participant unchanged.
                if (status == "Checked-IN")
                {
                    part.CheckinTime = DateTimeOffset.UtcNow;
                }
                else if (status == "Checked-Out" && part.Status == "Checked-IN")
                {
                    part.CheckoutTime = DateTimeOffset.UtcNow;
                }
                else
                {
                    return Results.Json(Fail("Status " + status + " is not allowed after " + part.Status));
                }
                part.Status = status;
                return Results.Json(Ok(null, "Participant status changed to " + status));
            });

            app.MapMethods("/home/downloadAgenda", new[] { "GET", "POST" }, (HttpContext ctx, string agendaId, string labRequestId) =>
            {
                // Matches by labRequestId or by any agenda id of the visit compared as text,
                // taking the caller's first such visit.
                var visit = s.VisitsOf(Who(ctx)).FirstOrDefault(v => v.LabRequestId == labRequestId || v.Agenda.Any(a => a.AgendaId.ToString() == agendaId));
                // A cleared AgendaFile, as /test/changeVisit leaves it, fails the download
                // although agenda items remain; the file name is not read, the PDF is built from
                // the visit.
                if (visit == null || string.IsNullOrEmpty(visit.AgendaFile))
                {
                    return Results.Json(Fail("Agenda file not found", 404));
                }
                // The lines are the visit name, the local start date with the scope, and one
                // "HH:mm-HH:mm  heading" per item; an item at 30 minutes lasting 45 on a 09:00
                // visit gives "09:30-10:15  Tour".
                var lines = new List<string> { visit.LabRequestName, visit.Start.ToLocalTime().ToString("dd MMM, yyyy") + " - " + visit.ProjectScopeDescription };
                lines.AddRange(visit.Agenda.Select(a => s.AgendaTime(visit, a.AtMinutes) + "-" + s.AgendaTime(visit, a.AtMinutes + a.Minutes) + "  " + a.Heading));
                // Without agendaId the first item's id is echoed, or null when the agenda is
                // empty; the PDF goes base64-encoded in fileData.
                return Results.Json(Ok(new { agenda_id = (agendaId ?? visit.Agenda.FirstOrDefault()?.AgendaId.ToString()), fileData = Convert.ToBase64String(Pdf(lines)) }));
            });

            // Not an address of the app: a loopback route for tests, the smallest change of a visit on the backend. The
            // host takes the agenda's PDF off the visit (the app's card still offers a file that is no longer there)
            // and, given startInMinutes, moves its start to that many minutes from now.
            app.MapPost("/test/changeVisit", (string labRequestId, int? startInMinutes) =>
            {
                // Searches all visits, as this route has no caller; startInMinutes counts from the
                // current instant, not rounded to the minute as at load.
                var visit = s.VisitList.FirstOrDefault(v => v.LabRequestId == labRequestId);
                if (visit != null)
                {
                    visit.AgendaFile = null;
                    visit.Start = startInMinutes.HasValue ? DateTimeOffset.Now.AddMinutes(startInMinutes.Value) : visit.Start;
                }
                return Results.Json(visit == null ? Fail("Visit not found", 404) : Ok(null, "Visit changed"));
            });
        }

        /// <summary>
        /// Takes the name from Name, else Product.Name, and stores the catalogue's own spelling, so
        /// the case-insensitive set holds one entry per product. Adding twice or removing an absent
        /// name still reports success; the lock serializes changes to a HashSet shared by the
        /// caller's concurrent requests.
        /// </summary>
        static IResult Mark(Store s, HashSet<string> set, FavBody body, bool add)
        {
            var product = s.Product(body?.Name ?? body?.Product?.Name);
            if (product == null)
            {
                return Results.Json(Fail("Product not found", 404));
            }
            lock (set)
            {
                if (add)
                {
                    set.Add(product.Name);
                }
                else
                {
                    set.Remove(product.Name);
                }
            }
            return Results.Json(Ok(null, add ? "Marked" : "Removed"));
        }

        static IResult Participant(Store s, HttpContext ctx, string labRequestId, Action<Participant> change, string message)
        {
            // Matches the caller's email among the visit's participants, so an expert who owns the
            // visit but is not a participant gets 404; change edits that row in place.
            var visit = s.VisitsOf(Who(ctx)).FirstOrDefault(v => v.LabRequestId == labRequestId);
            var part = visit?.Participants.FirstOrDefault(p => p.EmailId.Equals(Who(ctx).EmailId, StringComparison.OrdinalIgnoreCase));
            if (part == null)
            {
                return Results.Json(Fail("Visit not found for this user", 404));
            }
            change(part);
            return Results.Json(Ok(null, message));
        }

        /// <summary>
        /// Example: " a, ,b ," gives ["a", "b"], and null gives an empty array.
        /// </summary>
        static string[] Split(string value) => (value ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        /// <summary>
        /// Check digit of a 14-digit GTIN: walking left from the 13th digit with weights 3, 1, 3,
        /// ..., the check digit lifts the sum to a multiple of 10. For 00012345678905 the sum is 0
        /// + 9 + 24 + 7 + 18 + 5 + 12 + 3 + 6 + 1 + 0 + 0 + 0 = 85, and (10 − 5) % 10 = 5 equals
        /// the last digit.
        /// </summary>
        static bool GtinValid(string gtin)
        {
            var sum = 0;
            for (var i = 0; i < 13; i++)
            {
                sum += (gtin[12 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            }
            return (10 - sum % 10) % 10 == gtin[13] - '0';
        }

        /// <summary>A one-page PDF listing the lines in Helvetica.</summary>
        static byte[] Pdf(IEnumerable<string> lines)
        {
            // BT and ET bracket the text: font F1 at 12 points, starting at (50, 780) near the top
            // of the page with 16-point leading; each line is shown with Tj, and T* moves down one
            // line.
            var text = new StringBuilder("BT /F1 12 Tf 50 780 Td 16 TL");
            foreach (var line in lines)
            {
                // Backslashes are escaped first so those added before parentheses are not doubled;
                // an unescaped parenthesis would end the PDF string early.
                text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*");
            }
            text.Append(" ET");
            // Objects are numbered 1 to 5 by array position, and the "n 0 R" references (pages 2,
            // page 3, contents 4, font 5) rely on that order; /Length is the stream's Latin-1 byte
            // count and the MediaBox is A4 in points.
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.Latin1.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                // Each offset is the byte position where object i + 1 starts, measured before it
                // is appended; Latin-1 gives one byte per character, so the counts match the bytes
                // returned.
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            // The xref table opens with the free entry for object 0, then one line per object with
            // a 10-digit offset; startxref gives the table's own byte offset.
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }

    /// <summary>
    /// Request bodies bound from JSON; FavBody accepts the product name either at the top level or
    /// inside a product object.
    /// </summary>
    public record LoginBody(string EmailId, string Password);
    public record ChangePwdBody(string Password, string ConfirmPassword, string CurrentPassword, string UniqueId);
    public record ProductRef(string Name);
    public record FavBody(string Name, ProductRef Product);

    /// <summary>
    /// One shape for users and experts: IsExpert is set at load for the Experts list and decides
    /// whether VisitsOf matches visits by owner or by participant. Favourites and Pois ignore case.
    /// </summary>
    public class Person
    {
        public string UserId { get; set; }
        public string UniqueId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string Password { get; set; }
        public string PhoneNo { get; set; }
        public string Country { get; set; }
        public string Role { get; set; }
        public string Site { get; set; }
        public bool Active { get; set; } = true;
        public bool IsExpert { get; set; }
        public string ProfileImgData { get; set; }
        public string ResetToken { get; set; }
        public List<string> Recommended { get; set; } = new();
        public HashSet<string> Favourites { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> Pois { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    }

    public class Product
    {
        public string Name { get; set; }
        public string CatalogueNo { get; set; }
        public string Description { get; set; }
        public string DetailedDescription { get; set; }
        public string Keyword1 { get; set; }
        public string Keyword2 { get; set; }
        public string Keyword3 { get; set; }
        public string Segment { get; set; }
        public string Technology { get; set; }
        public string ProductFamily { get; set; }
        public string Site { get; set; }
        public string SiteLocation { get; set; }
        public string WebSiteUrl { get; set; }
        public string Video { get; set; }
        public string Gtin { get; set; }
        public List<string> Related { get; set; } = new();

        /// <summary>
        /// Looks for the trimmed q in catalogue number, description and the three keywords, not the
        /// name, ignoring case; a blank q matches any product with a non-null field among them.
        /// </summary>
        public bool Matches(string q) =>
            new[] { CatalogueNo, Description, Keyword1, Keyword2, Keyword3 }.Any(f => f != null && f.Contains(q.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Color is copied into each product's JSON by segment name, matched with case.
    /// </summary>
    public record Segment(string Name, string Color);

    public class Mandatory
    {
        public long Id { get; set; }
        public string MandatoryName { get; set; }
        public string MandatoryDesc { get; set; }
    }

    public class Site
    {
        public string SiteShortName { get; set; }
        public string SiteName { get; set; }
        public string Address { get; set; }
        public string Latitude { get; set; }
        public string Langitude { get; set; }
        public string Coordinates { get; set; }
        public List<Mandatory> SiteMandatories { get; set; } = new();
    }

    /// <summary>
    /// AtMinutes is the item's start in minutes after the visit's start and Minutes its length;
    /// Store.AgendaTime turns both into clock times.
    /// </summary>
    public class AgendaItem
    {
        public long AgendaId { get; set; }
        public string Heading { get; set; }
        public string Description { get; set; }
        public int AtMinutes { get; set; }
        public int Minutes { get; set; }
    }

    public class Video
    {
        public string Type { get; set; }
        public string VideoType { get; set; }
        public string VedioUrl { get; set; }
        public string Mandatory { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Status holds the check-in state; VideosWatched only seeds VideoStatus at load, and later
    /// video changes do not update it.
    /// </summary>
    public class Participant
    {
        public string PartcipantRecId { get; set; }
        public string EmailId { get; set; }
        public string ParticipantType { get; set; }
        public string CompanyType { get; set; }
        public string Status { get; set; }
        public bool VideosWatched { get; set; }
        public bool IsPrevistCheckCompleted { get; set; }
        public bool IsSurveyCompleted { get; set; }
        public DateTimeOffset? CheckinTime { get; set; }
        public DateTimeOffset? CheckoutTime { get; set; }
        /// <summary>videoId ("recId-index") to "New" or "Complete", filled at load.</summary>
        public ConcurrentDictionary<string, string> VideoStatus { get; } = new();
    }

    /// <summary>
    /// DayOffset, StartTime and StartInMinutes come from the seed and are used once at load to set
    /// Start; End follows from Start and DurationHours, so moving Start moves End.
    /// </summary>
    public class Visit
    {
        public string LabRequestId { get; set; }
        public string LabRequestName { get; set; }
        public string ProjectScopeDescription { get; set; }
        public string SiteShortName { get; set; }
        public int DayOffset { get; set; }
        public string StartTime { get; set; }
        public int? StartInMinutes { get; set; }
        public double DurationHours { get; set; }
        public string Status { get; set; }
        public string ContactId { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
        public string OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string OwnerEmail { get; set; }
        public string OwnerPhone { get; set; }
        public string AgendaFile { get; set; }
        public List<AgendaItem> Agenda { get; set; } = new();
        public List<Mandatory> LabMandatories { get; set; } = new();
        public List<Video> Videos { get; set; } = new();
        public List<Participant> Participants { get; set; } = new();
        public List<string> RevisitRequests { get; } = new();
        public DateTimeOffset Start { get; set; }
        public DateTimeOffset End => Start.AddHours(DurationHours);
    }

    /// <summary>
    /// The whole in-memory state, read from seed.json; Tokens is filled only by Issue and maps each
    /// issued token to its person.
    /// </summary>
    public class Store
    {
        public List<Person> Users { get; set; } = new();
        public List<Person> Experts { get; set; } = new();
        public Dictionary<string, string> SsoCodes { get; set; } = new();
        public List<Segment> Segments { get; set; } = new();
        public List<string> Technologies { get; set; } = new();
        public List<Product> Products { get; set; } = new();
        public List<Site> Sites { get; set; } = new();
        [JsonPropertyName("visits")]
        public List<Visit> VisitList { get; set; } = new();
        public ConcurrentDictionary<string, Person> Tokens { get; } = new();

        /// <summary>Reads seed.json (the embedded copy unless a path is given) and dates the visits from today.</summary>
        public static Store Load(string seedPath)
        {
            // Without a path the seed is the assembly's embedded resource named "seed.json"; web
            // defaults match JSON names to properties ignoring case, and "visits" fills VisitList.
            var json = seedPath != null ? File.ReadAllText(seedPath)
                : new StreamReader(typeof(Store).Assembly.GetManifestResourceStream("seed.json")).ReadToEnd();
            var store = JsonSerializer.Deserialize<Store>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web));
            store.Experts.ForEach(e => e.IsExpert = true);
            var now = DateTimeOffset.Now;
            foreach (var visit in store.VisitList)
            {
                // With StartInMinutes the start is now, cut to the minute, plus those minutes and
                // DayOffset days of 1440 minutes; otherwise it is today's date plus DayOffset days
                // at StartTime, 09:00 when absent. Example: DayOffset 1 and "14:30" start tomorrow
                // at 14:30 in the server's current offset.
                visit.Start = visit.StartInMinutes.HasValue
                    ? new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Offset).AddMinutes(visit.StartInMinutes.Value + visit.DayOffset * 1440)
                    : new DateTimeOffset(now.Date.AddDays(visit.DayOffset).Add(TimeSpan.Parse(visit.StartTime ?? "09:00")), now.Offset);
                foreach (var part in visit.Participants)
                {
                    // Gives each participant one status per visit video, keyed "recId-1" to
                    // "recId-n" in video order; VisitJson rebuilds the same keys, so reordering
                    // Videos changes which status belongs to which video.
                    for (var i = 0; i < visit.Videos.Count; i++)
                    {
                        part.VideoStatus[part.PartcipantRecId + "-" + (i + 1)] = part.VideosWatched ? "Complete" : "New";
                    }
                }
            }
            return store;
        }

        public string Issue(Person person)
        {
            // A random 32-hex-digit token with no expiry; it stays valid until logout removes it
            // or the app stops.
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = person;
            return token;
        }

        /// <summary>
        /// Case-insensitive lookup by name; a null name is compared as the empty string.
        /// </summary>
        public Product Product(string name) => Products.FirstOrDefault(p => p.Name.Equals(name ?? "", StringComparison.OrdinalIgnoreCase));

        public object UserJson(Person u, string token) => new
        {
            userId = u.UserId, uniqueId = u.UniqueId, userName = u.UserName, firstName = u.FirstName, lastName = u.LastName,
            emailId = u.EmailId, phoneNo = u.PhoneNo, country = u.Country, role = u.Role, site = u.Site, userType = "Customer",
            profileImgData = u.ProfileImgData, token
        };

        /// <summary>
        /// Carries the name and email twice, as userName/name and emailId/email; lists pass
        /// withPicture false to leave pictures out.
        /// </summary>
        public object ExpertJson(Person e, string token, bool withPicture = true) => new
        {
            userId = e.UserId, uniqueId = e.UniqueId, userName = e.UserName, name = e.UserName, email = e.EmailId, emailId = e.EmailId,
            phoneNo = e.PhoneNo, country = e.Country, role = e.Role, site = e.Site, active = e.Active,
            profileImgData = withPicture ? e.ProfileImgData : null, token
        };

        /// <summary>
        /// The flags are the strings "1" and "0", worked out for the person asking.
        /// </summary>
        public object ProductJson(Product p, Person who) => new
        {
            product = ProductBody(p),
            isFav = who.Favourites.Contains(p.Name) ? "1" : "0",
            isPoi = who.Pois.Contains(p.Name) ? "1" : "0"
        };

        public List<object> Entities(Person who, IEnumerable<string> names) => names.ToList().Select(Product).Where(p => p != null).Select(p => (object)new
        {
            // Each entry nests the full product answer, its flags included, and repeats the flags
            // beside it; names with no product are dropped and the rest keep the order given.
            pEntity = ProductJson(p, who),
            isFav = who.Favourites.Contains(p.Name) ? "1" : "0",
            isPoi = who.Pois.Contains(p.Name) ? "1" : "0"
        }).ToList();

        object ProductBody(Product p) => new
        {
            name = p.Name, catalogueNo = p.CatalogueNo, description = p.Description, detailedDescription = p.DetailedDescription,
            keyword1 = p.Keyword1, keyword2 = p.Keyword2, keyword3 = p.Keyword3, segment = p.Segment, technology = p.Technology,
            productFamily = p.ProductFamily, site = p.Site, siteLocation = p.SiteLocation, webSiteUrl = p.WebSiteUrl, video = p.Video, gtin = p.Gtin,
            color = Segments.FirstOrDefault(s => s.Name == p.Segment)?.Color
        };

        /// <summary>A user's visits are those they take part in; an expert's those they own.</summary>
        public IEnumerable<Visit> VisitsOf(Person who) => VisitList.Where(v => who.IsExpert
            ? string.Equals(v.OwnerEmail, who.EmailId, StringComparison.OrdinalIgnoreCase)
            : v.Participants.Any(p => p.EmailId.Equals(who.EmailId, StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// An expert gets every participant of the visits they own, a user only their own rows
        /// across their visits.
        /// </summary>
        public IEnumerable<Participant> AllParticipants(Person who) => VisitsOf(who).SelectMany(v => v.Participants)
            .Where(p => who.IsExpert || p.EmailId.Equals(who.EmailId, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Clock time in the server's local zone: a 09:00 start plus 90 minutes gives "10:30".
        /// </summary>
        public string AgendaTime(Visit v, int minutes) => v.Start.AddMinutes(minutes).ToLocalTime().ToString("HH:mm");

        /// <summary>home: today's or starting within 30 minutes and not ended; upcoming: later; past: ended.</summary>
        public List<object> Visits(Person who, string which)
        {
            // Home holds unfinished visits starting today or within 30 minutes: at 23:50 a visit
            // at 00:10 the next day is home, and so is one begun yesterday that still runs. Past
            // sorts newest first by negating the start's seconds; the others sort soonest first.
            var now = DateTimeOffset.Now;
            return VisitsOf(who).Where(v =>
            {
                var home = v.End > now && (v.Start.ToLocalTime().Date == now.Date || v.Start <= now.AddMinutes(30));
                return which == "home" ? home : which == "upcoming" ? !home && v.Start > now : !home && v.End <= now;
            }).OrderBy(v => which == "past" ? -v.Start.ToUnixTimeSeconds() : v.Start.ToUnixTimeSeconds()).Select(v => VisitJson(v, who)).ToList();
        }

        object VisitJson(Visit v, Person who)
        {
            // An unknown SiteShortName gets a bare Site, so msite carries nulls and no mandatories
            // instead of failing.
            var site = Sites.FirstOrDefault(x => x.SiteShortName == v.SiteShortName) ?? new Site { SiteShortName = v.SiteShortName };
            var parts = v.Participants.Where(p => who.IsExpert || p.EmailId.Equals(who.EmailId, StringComparison.OrdinalIgnoreCase)).ToList();
            // mine is the caller's own row, or for an expert just the visit's first participant;
            // its ids and statuses drive the video list and the completion flags, and
            // mandatoryVideosCompletedStatus is true when every video marked "Yes" is Complete for
            // mine, including when none is mandatory, and false without mine.
            var mine = parts.FirstOrDefault();
            // Times go out in UTC, and the date fields are the UTC date at midnight, so near
            // midnight the date can differ from the local day.
            var startUtc = v.Start.ToUniversalTime();
            var endUtc = v.End.ToUniversalTime();
            var videos = mine == null ? new List<object>() : v.Videos.Select((video, i) => (object)new
            {
                videoId = mine.PartcipantRecId + "-" + (i + 1), videoType = video.VideoType, vedioUrl = video.VedioUrl, type = video.Type,
                participantId = mine.PartcipantRecId, mandatory = video.Mandatory, labRequestId = v.LabRequestId, description = video.Description,
                videoStatus = mine.VideoStatus.GetValueOrDefault(mine.PartcipantRecId + "-" + (i + 1), "New")
            }).ToList();
            return new
            {
                labRequestId = v.LabRequestId, labRequestName = v.LabRequestName,
                requestStartTime = startUtc, requestStartDate = new DateTime(startUtc.Year, startUtc.Month, startUtc.Day, 0, 0, 0, DateTimeKind.Utc),
                requestEndTime = endUtc, requestEndDate = new DateTime(endUtc.Year, endUtc.Month, endUtc.Day, 0, 0, 0, DateTimeKind.Utc),
                aldalinReqPartList = parts.Select(p =>
                {
                    // Contact details come from Users by email; a participant with no matching
                    // user keeps email and status but gets null name, phone and ids.
                    var person = Users.FirstOrDefault(u => u.EmailId.Equals(p.EmailId, StringComparison.OrdinalIgnoreCase));
                    return new
                    {
                        uniqueId = person?.UniqueId, phone = person?.PhoneNo, participantType = p.ParticipantType, partcipantRecId = p.PartcipantRecId,
                        companyType = p.CompanyType, labRequestId = v.LabRequestId, contactName = person?.UserName, contactId = person?.UserId,
                        contactPhone = person?.PhoneNo, contactEmail = p.EmailId, status = p.Status, checkinTime = p.CheckinTime, checkoutTime = p.CheckoutTime,
                        isEmailSent = true, isAutoCheckedout = false, contactCountry = person?.Country, isSurveyCompleted = p.IsSurveyCompleted
                    };
                }).ToList(),
                contactName = v.ContactName, contactId = v.ContactId, contactPhone = v.ContactPhone, contactEmail = v.ContactEmail,
                projectScopeDescription = v.ProjectScopeDescription,
                ownerId = v.OwnerId, ownerName = v.OwnerName, ownerEmail = v.OwnerEmail, ownerPhone = v.OwnerPhone,
                site = site.SiteShortName,
                msite = new
                {
                    siteShortName = site.SiteShortName, siteName = site.SiteName, latitude = site.Latitude, langitude = site.Langitude,
                    coordinates = site.Coordinates, address = site.Address,
                    siteMandatories = site.SiteMandatories.Select(m => new { id = m.Id, siteShortName = site.SiteShortName, mandatoryName = m.MandatoryName, mandatoryDesc = m.MandatoryDesc }).ToList()
                },
                status = v.Status,
                mandatoryVideosCompletedStatus = mine != null && v.Videos.Select((video, i) => (video, i))
                    .Where(x => x.video.Mandatory == "Yes").All(x => mine.VideoStatus.GetValueOrDefault(mine.PartcipantRecId + "-" + (x.i + 1)) == "Complete"),
                isPrevistCheckCompleted = mine?.IsPrevistCheckCompleted ?? false,
                agendaList = v.Agenda.Select(a => new
                {
                    agenda_id = a.AgendaId, labRequestId = v.LabRequestId, heading = a.Heading, description = a.Description,
                    startTime = AgendaTime(v, a.AtMinutes), endTime = AgendaTime(v, a.AtMinutes + a.Minutes),
                    filePath = v.AgendaFile, fileExists = !string.IsNullOrEmpty(v.AgendaFile)
                }).ToList(),
                aldalinVideoRepList = videos,
                isFollowupViewed = false,
                labMandatories = v.LabMandatories.Select(m => new { id = m.Id, labRequestId = v.LabRequestId, mandatoryName = m.MandatoryName, mandatoryDesc = m.MandatoryDesc, siteShortName = site.SiteShortName }).ToList()
            };
        }
    }
}
