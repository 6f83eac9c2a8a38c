/*
 * Renders a right-aligned type=number input in the ValbemexField frame; the value is written with
 * the invariant culture, so 12.5 shows as "12.5" whatever the server culture, and the base
 * OnChange parses it back the same way.
 */
using Microsoft.AspNetCore.Components.Rendering;
using valbemexBlazor.Controls;

namespace swfBlazor.Controls
{
    /// <summary>
    /// A captioned number field.
    /// </summary>
    public class SwfNum<TValue> : ValbemexField<TValue>
    {
        protected override void BuildInput(RenderTreeBuilder builder, string style)
        {
            OpenInput(builder, "input", "form-control text-end", style);
            builder.AddAttribute(10, "type", "number");
            builder.AddAttribute(11, "value", Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture));
            builder.CloseElement();
        }
    }
}
