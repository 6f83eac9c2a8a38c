/*
 * Supplies Blazor's authentication state from a UserSession kept in protected browser session
 * storage under the key "UserSession". GetAuthenticationStateAsync reads that entry and turns it
 * into a principal with a name claim and a role claim. It falls back to an anonymous principal
 * when the entry is missing or unreadable, or when an exception is thrown.
 * UpdateAuthenticationState writes or deletes the same entry and then raises the state-changed
 * notification, so components refresh after login or logout.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using System.Security.Claims;

namespace jalleNor.Authentication.Model
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly ProtectedSessionStorage _sessionStorage;
        /// <summary>
        /// The identity has no authentication type, so IsAuthenticated is false for this principal.
        /// </summary>
        private ClaimsPrincipal _anonymous = new ClaimsPrincipal(new ClaimsIdentity());

        public CustomAuthenticationStateProvider(ProtectedSessionStorage sessionStorage)
        {
            _sessionStorage = sessionStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            try
            {
                if (_sessionStorage == null)
                {
                    await Task.FromResult(new AuthenticationState(_anonymous));
                }
                var sessionResult = await _sessionStorage.GetAsync<UserSession>("UserSession");
                // A read that does not succeed is treated the same as no stored session.
                var userSession = sessionResult.Success ? sessionResult.Value : null;

                if (userSession == null)
                    return await Task.FromResult(new AuthenticationState(_anonymous));

                // A null name or role becomes an empty claim value, and the "CustomAuth"
                // authentication type makes IsAuthenticated true.
                var claimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(
                [
                    new Claim(ClaimTypes.Name, userSession.UserName ?? ""),
                    new Claim(ClaimTypes.Role, userSession.Role ?? "")
                ], "CustomAuth"));

                return await Task.FromResult(new AuthenticationState(claimsPrincipal));
            }
            catch (Exception)
            {
                // Any exception from reading storage yields the anonymous principal instead of
                // propagating to the caller.
                return await Task.FromResult(new AuthenticationState(_anonymous));
            }
        }

        /// <summary>
        /// Passing null logs the user out by removing the stored session and notifying with the
        /// anonymous principal.
        /// </summary>
        public async Task UpdateAuthenticationState(UserSession userSession)
        {
            ClaimsPrincipal claimsPrincipal;

            if (userSession != null)
            {
                await _sessionStorage.SetAsync("UserSession", userSession);
                // The same "CustomAuth" identity as GetAuthenticationStateAsync builds, so listeners
                // see the user as authenticated at once.
                claimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(
                [
                    new Claim(ClaimTypes.Name, userSession.UserName ?? ""),
                    new Claim(ClaimTypes.Role, userSession.Role ?? "")
                ], "CustomAuth"));
            }
            else
            {
                await _sessionStorage.DeleteAsync("UserSession");
                claimsPrincipal = _anonymous;
            }

            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(claimsPrincipal)));
        }
    }

    public class UserSession
    {
        public string? UserName { get; set; }
        public string? Role { get; set; }
    }

}
