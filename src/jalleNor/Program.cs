using Blazored.Toast;
using DataAccessLib;
using jalleNor;
using jalleNor.Authentication.Model;
using jalleNor.Model;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.FileProviders;
using valbemexBlazor;
using YourApp.Endpoints;

var builder = WebApplication.CreateBuilder(args);
// Package assets (Blazored.Toast's css) are served from the build in every environment.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddBlazoredToast();
builder.Services.AddLocalization();
// ProtectedSessionStorage comes with the interactive server components.
builder.Services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
builder.Services.AddAuthentication("Dummy").AddScheme<AuthenticationSchemeOptions, DummyAuthHandler>("Dummy", null);
builder.Services.AddScoped<ISqlDB, SqlDB>();
builder.Services.AddScoped<ICommon_Service, Common_Service>();
builder.Services.AddScoped<ISqlDataAccess, SqlDataAccess>();
builder.Services.AddScoped<M_UserService>();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
// Bootstrap and Bootstrap Icons, restored by npm at the repository root.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.GetFullPath(Path.Combine(app.Environment.ContentRootPath, "..", "node_modules"))),
    RequestPath = "/lib"
});
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.MapFileTransferEndpoints();

app.Run();
