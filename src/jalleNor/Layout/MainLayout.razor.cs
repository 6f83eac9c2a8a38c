/*
 * Lays out every page: a browser title, a navigation menu, a toast host and the routed page body,
 * all inside an error boundary. When anything inside the boundary throws, the boundary swaps its
 * content for an error panel whose handler sends the browser to a runtime error page. After the
 * first render, the company name is read through JS interop and the layout re-renders so the title
 * shows it instead of the placeholder.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Blazored.Toast;
using Blazored.Toast.Configuration;
using valbemexBlazor;

namespace jalleNor.Layout;

public class MainLayout : LayoutComponentBase
{
    [Inject] private NavigationManager navManager { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it stays null until the first render
    /// has run.
    /// </summary>
    private ErrorBoundary _errorBoundary;

    private string cCompName = "Example Company";

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diffing can match each node across renders;
    /// computing them would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => {
            titleBuilder.AddContent(2, cCompName);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "page");
        builder.OpenComponent<ErrorBoundary>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(contentBuilder => {
            contentBuilder.OpenComponent<NavMenu>(8);
            contentBuilder.CloseComponent();
            contentBuilder.AddMarkupContent(9, "\r\n            ");
            contentBuilder.OpenComponent<BlazoredToasts>(10);
            contentBuilder.AddComponentParameter(11, "Position", ToastPosition.BottomRight);
            contentBuilder.AddComponentParameter(12, "Timeout", 6);
            contentBuilder.AddComponentParameter(13, "ShowProgressBar", true);
            contentBuilder.AddComponentParameter(14, "ShowCloseButton", true);
            contentBuilder.AddComponentParameter(15, "MaxToastCount", 10);
            contentBuilder.CloseComponent();
            contentBuilder.AddMarkupContent(16, "\r\n\r\n            ");
            contentBuilder.OpenElement(17, "main");
            contentBuilder.OpenElement(18, "article");
            contentBuilder.AddAttribute(19, "class", "content px-1");
            contentBuilder.AddContent(20, Body);
            contentBuilder.CloseElement();
            contentBuilder.CloseElement();
        }));
        // Receives the exception the boundary caught and passes it to ErrorBoundaryContent along
        // with a handle callback.
        builder.AddAttribute(21, "ErrorContent", (RenderFragment<Exception>)(ex => errorBuilder => {
            errorBuilder.OpenComponent<ErrorBoundaryContent>(22);
            // Passing this as the receiver makes the layout re-render after the callback runs.
            errorBuilder.AddComponentParameter(23, "OnHandle", EventCallback.Factory.Create(this, ResetErrorBoundary));
            errorBuilder.AddComponentParameter(24, "Error", ex);
            errorBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(25, value => {
            _errorBoundary = (ErrorBoundary)value;
        });
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void ResetErrorBoundary() {
        // forceLoad true makes the browser do a full page load, which drops the faulted component
        // state instead of keeping the boundary in its error state.
        navManager.NavigateTo("runtime_error", true);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender) {
        // The firstRender guard keeps the StateHasChanged call below from starting an endless
        // render loop.
        if (firstRender) {
            cCompName = await Common.GetValue("Company",_js,"");

            // OnAfterRenderAsync does not trigger a render on its own, so without this the title
            // would keep showing the placeholder.
            this.StateHasChanged();
        }
    }
}
