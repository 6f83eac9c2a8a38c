/*
 * Adds a SwfNum component to a Blazor render tree, with its TValue type parameter inferred from
 * the value and callback passed in rather than written out at the call site.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using swfBlazor;
using swfBlazor.Controls;

namespace __Blazor.jalleNor.Pages.CurrencyMst
{
    internal static class TypeInference
    {
        /// <summary>
        /// Each __seqN is the sequence number for the parameter after it; the renderer compares
        /// these between renders, so a call site must pass the same constants every time. TValue is
        /// fixed by __arg5 and __arg6 together, which must agree.
        /// </summary>
        public static void CreateSwfNum_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Collections.Generic.List<global::System.String> __arg3, int __seq4, global::System.Boolean __arg4, int __seq5, TValue __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg6)
        {
            __builder.OpenComponent<global::swfBlazor.Controls.SwfNum<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "Name", __arg0);
            __builder.AddComponentParameter(__seq1, "Caption", __arg1);
            __builder.AddComponentParameter(__seq2, "Style", __arg2);
            __builder.AddComponentParameter(__seq3, "FormControls", __arg3);
            __builder.AddComponentParameter(__seq4, "Disabled", __arg4);
            __builder.AddComponentParameter(__seq5, "Value", __arg5);
            __builder.AddComponentParameter(__seq6, "ValueChanged", __arg6);
            // Closes the frame opened by OpenComponent; all parameters must be added between the
            // two calls.
            __builder.CloseComponent();
        }
    }
}
