/*
 * Renders a field as a div holding an optional label, the input a subclass draws in BuildInput,
 * and an error span. A browser change goes through OnChange and ConvertValue to ValueChanged, so
 * the parent's @bind-Value updates; the component never sets Value itself, so the shown value
 * changes only when the parent re-renders. Subclasses call OpenInput, add attributes from sequence
 * 10 and close the element; ValbemexCombo also overrides OnChange to map the chosen value back to
 * an item.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace valbemexBlazor.Controls
{
    /// <summary>
    /// A captioned input. Style is "caption css|input css". With Paging the field is editable only
    /// while the page adds or edits, takes part in Paging.IsValid when Required, and shows the
    /// error that IsValid holds under its Name.
    /// </summary>
    public abstract class ValbemexField<TValue> : ComponentBase
    {
        [Parameter] public string Name { get; set; } = "";
        [Parameter] public string? Caption { get; set; }
        [Parameter] public string? Style { get; set; }
        [Parameter] public List<string>? FormControls { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Required { get; set; }
        [Parameter] public DGPaging? Paging { get; set; }
        [Parameter] public TValue Value { get; set; } = default!;
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        /// <summary>
        /// Example: with Paging in View the field is disabled, and in Add or Edit it is enabled
        /// unless Disabled is set; without Paging only Disabled counts.
        /// </summary>
        protected bool IsDisabled => Disabled || (Paging != null && !Paging.IsEditing);

        protected override void OnInitialized()
        {
            // Runs once per component instance, so the shared list gets each Name a single time
            // across re-renders.
            if (FormControls != null && !FormControls.Contains(Name))
            {
                FormControls.Add(Name);
            }
        }

        protected override void OnParametersSet()
        {
            if (Required && Paging != null)
            {
                // Register keys by Name, so re-registering on each parameter set replaces the
                // entry instead of adding one. The lambda reads Value when IsValid runs; only null
                // or blank text counts as empty, so an int field holding 0 ("0") is treated as
                // filled.
                Paging.Register(Name, Caption, () => Value is null || string.IsNullOrWhiteSpace(Value.ToString()));
            }
        }

        /// <summary>
        /// Example: "" or null gives default (null for string or int?, 0 for int); "12.5" with
        /// TValue decimal? converts to decimal with the invariant culture; text that does not parse
        /// makes Convert.ChangeType throw.
        /// </summary>
        protected static TValue ConvertValue(object? value)
            => value is null || value as string == "" ? default!
                : (TValue)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue), CultureInfo.InvariantCulture);

        protected virtual Task OnChange(ChangeEventArgs e) => ValueChanged.InvokeAsync(ConvertValue(e.Value));

        /// <summary>
        /// Opens the input element with its common attributes; the caller adds its own from
        /// sequence 10 on and closes it.
        /// </summary>
        protected void OpenInput(RenderTreeBuilder builder, string element, string cssClass, string style)
        {
            builder.OpenElement(0, element);
            builder.AddAttribute(1, "id", Name);
            builder.AddAttribute(2, "class", cssClass);
            builder.AddAttribute(3, "style", style);
            builder.AddAttribute(4, "disabled", IsDisabled);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        }

        protected abstract void BuildInput(RenderTreeBuilder builder, string style);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Example: "width:120px|width:300px" styles the label with the first part and the
            // input with the second; with no '|' the input gets "", and a null Style gives the
            // label "" too.
            string[] styles = (Style ?? "").Split('|');
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex align-items-center m-1");
            if (Caption != null)
            {
                builder.OpenElement(2, "label");
                builder.AddAttribute(3, "for", Name);
                builder.AddAttribute(4, "style", styles[0]);
                builder.AddContent(5, Caption);
                builder.CloseElement();
            }
            builder.OpenRegion(6);
            BuildInput(builder, styles.Length > 1 ? styles[1] : "");
            builder.CloseRegion();
            // Errors is replaced by each IsValid call, so the message appears only after the page
            // validates and re-renders, and goes once a later IsValid no longer lists Name.
            if (Paging != null && Paging.Errors.TryGetValue(Name, out var error))
            {
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", "text-danger ms-1");
                builder.AddContent(9, error);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class ValbemexText : ValbemexField<string>
    {
        [Parameter] public int MaxLength { get; set; }

        protected override void BuildInput(RenderTreeBuilder builder, string style)
        {
            OpenInput(builder, "input", "form-control", style);
            builder.AddAttribute(10, "value", Value);
            // A MaxLength of 0 or less adds no limit.
            if (MaxLength > 0)
            {
                builder.AddAttribute(11, "maxlength", MaxLength);
            }
            builder.CloseElement();
        }
    }

    public class ValbemexChkB : ValbemexField<bool>
    {
        protected override void BuildInput(RenderTreeBuilder builder, string style)
        {
            OpenInput(builder, "input", "form-check-input", style);
            builder.AddAttribute(10, "type", "checkbox");
            builder.AddAttribute(11, "checked", Value);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A drop-down over DataSource: each item's FieldValue property is its value, FieldText its
    /// text. A choice sets Value, then raises ItemChanged with the chosen item.
    /// </summary>
    public class ValbemexCombo<TValue, TItem> : ValbemexField<TValue>
    {
        [Parameter] public List<TItem>? DataSource { get; set; }
        [Parameter] public string FieldValue { get; set; } = "";
        [Parameter] public string FieldText { get; set; } = "";
        [Parameter] public EventCallback<object> ItemChanged { get; set; }

        private static object? Field(TItem? item, string name) => typeof(TItem).GetProperty(name)?.GetValue(item);

        protected override async Task OnChange(ChangeEventArgs e)
        {
            // Matches by the text of each item's value: a selected "3" finds the item whose
            // FieldValue property is 3. The blank option matches no item unless an item's value
            // text is empty, giving default for Value and null for ItemChanged.
            var item = (DataSource ?? new()).FirstOrDefault(i => Field(i, FieldValue)?.ToString() == e.Value?.ToString());
            await ValueChanged.InvokeAsync(ConvertValue(item is null ? null : Field(item, FieldValue)));
            // Raised after ValueChanged, so an ItemChanged handler already sees the bound value
            // updated.
            await ItemChanged.InvokeAsync(item);
        }

        protected override void BuildInput(RenderTreeBuilder builder, string style)
        {
            OpenInput(builder, "select", "form-select", style);
            // Setting value on the select picks the matching option; a null Value leaves the blank
            // option chosen.
            builder.AddAttribute(10, "value", Value?.ToString());
            builder.OpenElement(11, "option");
            builder.AddAttribute(12, "value", "");
            builder.CloseElement();
            foreach (var item in DataSource ?? new())
            {
                builder.OpenElement(13, "option");
                builder.AddAttribute(14, "value", Field(item, FieldValue)?.ToString());
                builder.AddContent(15, Field(item, FieldText)?.ToString());
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
