using Xunit;

namespace AldaLin.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SeededUserReachesHomeWithTodaysVisit()
        {
            using (var app = PhoneApp.Start())
            {
                var home = app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.StartsWith("Page: HomePage", home);
                Assert.Contains("Boston Application Lab", home);
                Assert.Contains("[Check In]", home);
            }
        }
    }
}
