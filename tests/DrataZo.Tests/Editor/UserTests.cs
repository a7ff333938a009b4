using System.Collections.Generic;
using Xunit;

namespace DrataZo.Tests.Editor
{
    /// <summary>
    /// The signed-in user the licence handlers and the behavior library listen to.
    /// </summary>
    public class UserTests
    {
        [Fact]
        public void LicenseTypeSetsTheTierAndLogoutDropsTheLicence()
        {
            var user = User.Instance;
            var changed = new List<string>();
            user.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            try
            {
                user.UserName = "ann";
                user.LicenseType = "pro";
                user.License = "{}";
                user.IsLicenseValid = true;
                user.IsLoggedIn = true;
                Assert.True(user.IsPro);
                Assert.False(user.IsTrial || user.IsBasic);
                Assert.Contains("IsPro", changed);

                changed.Clear();
                user.Logout();
                Assert.False(user.IsPro || user.IsLoggedIn || user.IsLicenseValid);
                Assert.Equal("", user.License);
                Assert.Equal("ann", user.UserName);
                Assert.Contains("IsPro", changed);
            }
            finally
            {
                user.Logout();
                user.UserName = "";
            }
        }
    }
}
