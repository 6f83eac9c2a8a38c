/*
 * Brings HTTP, JSON, Blazor component, JS interop, configuration, cryptography and buffer
 * namespaces into scope, then declares one class whose only method does nothing. These are plain
 * using directives rather than global ones, so they apply to this file alone.
 */
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.Numerics;
using System.Buffers.Text;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Components;
using System.Runtime.ConstrainedExecution;
using System.Buffers;
using System.Formats.Asn1;
using System.Data.Common;

namespace jalleNor
{
    public class _Imports
    {
        /// <summary>
        /// The body is empty, so a call has no effect.
        /// </summary>
        protected void Execute()
        {
        }
    }
}
