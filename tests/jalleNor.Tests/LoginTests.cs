/*
 * Tests the login page and the custom authentication state provider. The constructor empties the
 * session and registers several services so the page runs against the test database: an in-memory
 * configuration with the culture and the two connection keys, the data access and user service,
 * session storage protected by an ephemeral key, and the custom provider. The page tests fill the
 * user name and password, submit the form, and then read the markup, the session, the provider's
 * state, the culture and the navigation URI. The provider test builds storage directly, including
 * storage whose script calls always throw.
 */
using System.Globalization;
using System.Security.Claims;
using Bunit;
using DataAccessLib;
using jalleNor.Authentication.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace jalleNor.Tests
{
    public class LoginTests : PageTestBase
    {
        public LoginTests()
        {
            // Cleared so the checks on UserID see only what a login writes.
            Session.Items.Clear();
            Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Culture"] = "hi-IN",
                ["ConnectionStrings:KEY"] = Db.ConnectionString,
                ["ConnectionStrings:DKEY"] = "jalle",
            }).Build());
            Services.AddScoped<ISqlDataAccess, SqlDataAccess>();
            Services.AddScoped<M_UserService>();
            // Session serves as the JS runtime behind the protected storage, and the ephemeral
            // provider's keys last only for the process.
            Services.AddSingleton(new ProtectedSessionStorage(Session, new EphemeralDataProtectionProvider()));
            Services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
        }

        private void LogIn(IRenderedComponent<jalleNor.Home.Index> page, string user, string password)
        {
            page.Find("#txtUserName").Change(user);
            page.Find("#txtPassword").Change(password);
            // Change only binds the values; submitting the form is what runs the login.
            page.Find("form").Submit();
        }

        private Task<AuthenticationState> State() => Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();

        [Fact]
        public async Task Login_refuses_empty_fields_unknown_users_and_wrong_passwords()
        {
            var page = Render<jalleNor.Home.Index>();

            // Each attempt shows its own message: an empty password, a name with no user, and then
            // a password that differs only in case, which shows the comparison is case-sensitive.
            LogIn(page, "admin", "");
            Assert.Contains("Enter the user name and the password.", page.Markup);
            LogIn(page, "ghost", "admin");
            Assert.Contains("Unknown user name.", page.Markup);
            LogIn(page, "admin", "Admin");
            Assert.Contains("Wrong password.", page.Markup);

            Assert.False(Session.Items.ContainsKey("UserID"));
            Assert.False((await State()).User.Identity!.IsAuthenticated);
        }

        [Fact]
        public async Task Login_stores_the_session_signs_in_and_opens_the_company_page()
        {
            var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                var page = Render<jalleNor.Home.Index>();
                // Rendering alone copies the KEY connection string into the session, before any
                // login.
                Assert.Equal(Db.ConnectionString, Session.Items["KEY"]);

                LogIn(page, "admin", "admin");

                // A good login stores DKEY as MainDB and the user's ID 1, signs in with role
                // Admin, sets the default culture from the Culture setting, and navigates to the
                // company page.
                Assert.Equal(("jalle", "1"), (Session.Items["MainDB"], Session.Items["UserID"]));
                var user = (await State()).User;
                Assert.True(user.Identity!.IsAuthenticated);
                Assert.Equal(("admin", "Admin"), (user.Identity.Name, user.FindFirst(ClaimTypes.Role)!.Value));
                Assert.Equal("hi-IN", CultureInfo.DefaultThreadCurrentCulture!.Name);
                Assert.EndsWith("/companymst", Services.GetRequiredService<NavigationManager>().Uri);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            }
        }

        /// <summary>
        /// A JS runtime whose every call throws, as when no browser is connected.
        /// </summary>
        private class BrokenJS : IJSRuntime
        {
            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => throw new InvalidOperationException("no browser");
            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args) => throw new InvalidOperationException("no browser");
        }

        [Fact]
        public async Task Provider_falls_back_to_anonymous_without_a_stored_session()
        {
            var storage = new ProtectedSessionStorage(Session, new EphemeralDataProtectionProvider());
            var provider = new CustomAuthenticationStateProvider(storage);
            Assert.False((await provider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);

            AuthenticationState? notified = null;
            // Captures the state the provider announces, so the test can see that a change is
            // raised and not only stored.
            provider.AuthenticationStateChanged += task => notified = task.Result;

            await provider.UpdateAuthenticationState(new UserSession { UserName = "admin", Role = "Admin" });
            Assert.True(notified!.User.Identity!.IsAuthenticated);
            Assert.True((await provider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
            // Passing null signs out, and later reads return an anonymous user.
            await provider.UpdateAuthenticationState(null!);
            Assert.False((await provider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);

            // When reading storage throws, the provider answers with an anonymous user instead of
            // failing.
            var unreachable = new CustomAuthenticationStateProvider(new ProtectedSessionStorage(new BrokenJS(), new EphemeralDataProtectionProvider()));
            Assert.False((await unreachable.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
        }
    }
}
