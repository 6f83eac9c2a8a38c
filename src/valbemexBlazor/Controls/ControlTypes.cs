namespace valbemexBlazor.Controls
{
    /// <summary>
    /// Entry status of a page or grid; Add/Adding, Edit/Editing and Delete/Deleting mean the same.
    /// </summary>
    public enum AEDVStatus { None, View, Add, Edit, Delete, Adding, Editing, Deleting }

    /// <summary>
    /// Which buttons a pager or grid shows: none, the page moves, add/edit/delete, or all of them.
    /// </summary>
    public enum GridViewStatus { None, Pagination, AddEditDelete, All }

    public enum CellAlignment { Left, Center, Right }

    public enum inputType { Text, Checkbox }

    public enum SortDirection { None, asc, desc }

    public class DGColumn
    {
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string? Width { get; set; }
        public CellAlignment CellAlignment { get; set; }
        public inputType InputType { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public class sRowEventArg
    {
        public object? Row { get; set; }
    }

    public class sEventArgs : EventArgs
    {
    }

    public static class AllExtension
    {
        public static string NumberLanguage { get; set; } = "en-IN";

        public static bool isEmpty(this string? value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// The value as SQL text; type "C" (character) doubles its quotes, and quote wraps it in
        /// quotes as a string literal.
        /// </summary>
        public static string toSql(this string? value, string type, bool quote)
        {
            string text = type == "C" ? (value ?? "").Replace("'", "''") : value ?? "";
            return quote ? $"'{text}'" : text;
        }
    }

    /// <summary>
    /// Paging and entry state shared by a page, its pager and its fields.
    /// </summary>
    public class DGPaging
    {
        private AEDVStatus _pageStatus;
        private readonly Dictionary<string, (string Caption, Func<bool> IsEmpty)> _requiredFields = new();

        public bool Enabled { get; set; }
        public int PageSize { get; set; }
        public string PageName { get; set; } = "";

        /// <summary>
        /// Setting an entry status other than View or None also keeps it as PageLastStatus.
        /// </summary>
        public AEDVStatus PageStatus
        {
            get => _pageStatus;
            set
            {
                _pageStatus = value;
                if (value != AEDVStatus.View && value != AEDVStatus.None)
                {
                    PageLastStatus = value;
                }
            }
        }

        public AEDVStatus PageLastStatus { get; set; }

        /// <summary>
        /// The errors of the last IsValid, by field name.
        /// </summary>
        public Dictionary<string, string> Errors { get; private set; } = new();

        public bool IsEditing => PageStatus is AEDVStatus.Add or AEDVStatus.Edit or AEDVStatus.Adding or AEDVStatus.Editing;

        internal void Register(string name, string? caption, Func<bool> isEmpty) => _requiredFields[name] = (caption ?? name, isEmpty);

        /// <summary>
        /// The page's errors plus one for each empty Required field; empty when all is valid.
        /// </summary>
        public Dictionary<string, string> IsValid(Dictionary<string, string> errors)
        {
            foreach (var (name, field) in _requiredFields)
            {
                if (field.IsEmpty() && !errors.ContainsKey(name))
                {
                    errors.Add(name, $"{field.Caption} is required!");
                }
            }
            Errors = errors;
            return errors;
        }
    }
}
