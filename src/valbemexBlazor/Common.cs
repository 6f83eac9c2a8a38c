using Microsoft.JSInterop;

namespace valbemexBlazor
{
    /// <summary>
    /// Values kept in the browser's session storage for the life of the tab.
    /// </summary>
    public static class Common
    {
        public static ValueTask SetValue(string key, string? value, IJSRuntime js)
            => js.InvokeVoidAsync("sessionStorage.setItem", key, value);

        /// <summary>
        /// The stored value, or defaultValue when the key is not stored.
        /// </summary>
        public static async Task<string> GetValue(string key, IJSRuntime js, string defaultValue)
            => await js.InvokeAsync<string?>("sessionStorage.getItem", key) ?? defaultValue;

        /// <summary>
        /// The configuration's connection values may be kept encoded. No decoder is written here:
        /// the stored value is returned unchanged, so configuration holds plain values.
        /// </summary>
        public static string StringDecode(string value) => value;
    }
}
