/*
 * Serves the root route by rendering only a Login component, handing it the database value and the
 * culture. OnInitialized runs before the first render, so it fills these from configuration first.
 * It also sets a shared number language and passes a decoded connection value and the query's
 * SecretKey to Common.SetValue.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using valbemexBlazor.Controls;

namespace jalleNor.Home
{
    [Route("/")]
    public class Index : ComponentBase
    {
        [Inject] private IJSRuntime js { get; set; }
        [Inject] private IConfiguration _config { get; set; }
        [Parameter]
        [SupplyParameterFromQuery]
        public string? SecretKey { get; set; }
        private string MainDB { get; set; } = "";
        private string Culture { get; set; } = "en-IN";
        private string ErrMsg { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 2 are fixed literals so the renderer can match this frame
            // across renders.
            builder.OpenComponent<jalleNor.Authentication.Login>(0);
            builder.AddComponentParameter(1, "MainDB", MainDB);
            builder.AddComponentParameter(2, "AppCulture", Culture);
            builder.CloseComponent();
        }
        protected override void OnInitialized()
        {
            if (_config != null)
            {
                // Falls back to en-IN when the Culture key is missing; NumberLanguage uses the
                // same default.
                Culture = _config["Culture"] ?? "en-IN";
                AllExtension.NumberLanguage = _config["NumberLanguage"] ?? "en-IN";
                // MainDB starts as an empty string, so this branch runs on the first
                // initialization.
                if (AllExtension.isEmpty(MainDB))
                {
                    valbemexBlazor.Common.SetValue("KEY", valbemexBlazor.Common.StringDecode(_config.GetConnectionString("KEY") ?? ""), js);
                    MainDB = valbemexBlazor.Common.StringDecode(_config.GetConnectionString("DKEY") ?? "");
                }
                valbemexBlazor.Common.SetValue("SecretKey", SecretKey, js);
            }
            base.OnInitialized();
        }
    }
}
