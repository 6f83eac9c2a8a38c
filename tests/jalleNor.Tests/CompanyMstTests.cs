/*
 * Drives the company master page through a rendered test host against a seeded database. Each test
 * seeds three companies, opens the page, clicks the toolbar buttons by title and reads inputs back
 * by element id. Open inserts one state and one country before rendering, so the lookup lists hold
 * a known single entry, and it starts watching toasts so ToastText can read messages later.
 * Assertions check the markup, the rows in Db, the session items and the navigation URI. The two
 * tests that change language through the list restore the thread cultures in finally, so later
 * tests keep theirs.
 */
using System.Globalization;
using Bunit;
using jalleNor.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using valbemexBlazor;
using valbemexBlazor.Controls;

namespace jalleNor.Tests
{
    public class CompanyMstTests : PageTestBase
    {
        /// <summary>
        /// The lists are checked right after opening, so their rows must exist before Render;
        /// ToastText only reports toasts raised after WatchToasts.
        /// </summary>
        private IRenderedComponent<CompanyMst> Open()
        {
            Db.Execute("INSERT INTO M_STATE (STATE_NAME) VALUES ('Gujarat'); INSERT INTO M_COUNTRY (COUNTRY_NAME) VALUES ('India')");
            WatchToasts();
            return Render<CompanyMst>();
        }

        /// <summary>
        /// The insert order Zeta, Alpha, Mid gives them IDs 1 to 3, while their names sort Alpha,
        /// Mid, Zeta. That lets the tests tell paging by ID from sorting by name. Only Mid gets a
        /// code, and only company 1 gets a year row.
        /// </summary>
        private void SeedCompanies()
            => Db.Execute("INSERT INTO M_COMPANY (CMP_NAME, CITY, PHONE_1, USE_LANGUAGE) VALUES ('Zeta', 'Surat', '1', 'hi-IN'), ('Alpha', 'Pune', '2', 'en-IN'), ('Mid', 'Goa', '3', 'en-IN');" +
                          "UPDATE M_COMPANY SET CMP_CODE = 'MD' WHERE CMP_NAME = 'Mid';" +
                          "INSERT INTO M_YEAR (CMP_ID, YEAR_NAME) VALUES (1, '2026')");

        /// <summary>
        /// The value attribute can be null for an empty input, so callers either compare against
        /// null or coalesce to the empty string.
        /// </summary>
        private static string? Value(IRenderedComponent<CompanyMst> page, string id) => page.Find("#" + id).GetAttribute("value");

        /// <summary>
        /// The title goes into the selector unquoted, so it must be a single word such as First or
        /// Save.
        /// </summary>
        private static void Click(IRenderedComponent<CompanyMst> page, string title) => page.Find($"button[title={title}]").Click();

        [Fact]
        public void Opens_on_the_last_company_then_pages_and_searches()
        {
            SeedCompanies();
            var page = Open();

            // The page opens on the highest ID, so Mid shows as record 3 of 3, and in view mode
            // the inputs are disabled.
            Assert.Equal("Mid", Value(page, "txtCMP_NAME"));
            Assert.Contains("3 / 3", page.Markup);
            Assert.True(page.Find("#txtCMP_NAME").HasAttribute("disabled"));
            Assert.Equal(new[] { "", "Gujarat" }, page.FindAll("#cmbSTATE option").Select(o => o.TextContent));
            Assert.Equal(new[] { "", "India" }, page.FindAll("#cmbCOUNTRY option").Select(o => o.TextContent));
            Assert.Equal(new[] { "", "Alpha", "Mid", "Zeta" }, page.FindAll("#cmbCompList option").Select(o => o.TextContent));
            // The language list shows display names in this fixed order, while its values are
            // culture names such as hi-IN.
            Assert.Equal(new[] { "", "English", "Hindi", "Gujarati" }, page.FindAll("#cmbUSE_LANGUAGE option").Select(o => o.TextContent));

            // First goes to ID 1 (Zeta) and Next to ID 2 (Alpha), so the pager walks by ID, not by
            // name.
            Click(page, "First");
            Assert.Equal(("Zeta", "hi-IN"), (Value(page, "txtCMP_NAME"), Value(page, "cmbUSE_LANGUAGE")));
            Click(page, "Next");
            Assert.Equal("Alpha", Value(page, "txtCMP_NAME"));

            Click(page, "Search");
            var rows = page.FindAll("tbody tr");
            // The search grid lists companies by name, with the name in its second cell. Clicking
            // the third row loads Zeta together with its city.
            Assert.Equal(new[] { "Alpha", "Mid", "Zeta" }, rows.Select(r => r.Children[1].TextContent));
            rows[2].Click();
            Assert.Equal(("Zeta", "Surat"), (Value(page, "txtCMP_NAME"), Value(page, "txtCITY")));
        }

        [Fact]
        public void Add_clears_the_form_and_save_writes_then_opens_year_setup()
        {
            SeedCompanies();
            var page = Open();

            Click(page, "Add");
            Assert.Equal("", Value(page, "txtCMP_NAME") ?? "");
            Assert.False(page.Find("#txtCMP_NAME").HasAttribute("disabled"));
            page.Find("#txtCMP_NAME").Change("Nova");
            page.Find("#cmbUSE_LANGUAGE").Change("en-IN");
            Click(page, "Save");

            // The new company takes ID 4 after the three seeded rows. Save also points the session
            // CMP_ID at it and navigates to the year setup.
            Assert.Equal("jalle", Db.Scalar("SELECT DB_NAME FROM M_COMPANY WHERE ID = 4 AND CMP_NAME = 'Nova'"));
            Assert.Contains("Company Add Successfully...", ToastText());
            Assert.Equal("4", Session.Items["CMP_ID"]);
            Assert.EndsWith("/yearmst", Services.GetRequiredService<NavigationManager>().Uri);
        }

        [Fact]
        public void Save_refuses_duplicate_and_missing_fields_and_cancel_returns_to_view()
        {
            SeedCompanies();
            var page = Open();

            Click(page, "Add");
            page.Find("#txtCMP_NAME").Change("zeta");
            Click(page, "Save");

            // The duplicate check ignores case, since 'zeta' clashes with 'Zeta', and both
            // messages show at once beside their fields. Nothing is written, and the form stays in
            // edit mode.
            Assert.Contains("Company 'zeta' already exist!", page.Find("#txtCMP_NAME").ParentElement!.TextContent);
            Assert.Contains("Language is required!", page.Find("#cmbUSE_LANGUAGE").ParentElement!.TextContent);
            Assert.Equal(3L, Db.Scalar("SELECT COUNT(1) FROM M_COMPANY"));
            Assert.False(Session.Items.ContainsKey("CMP_ID"));
            Assert.False(page.Find("#txtCMP_NAME").HasAttribute("disabled"));

            // Cancel returns to view mode on the record that was shown before Add.
            Click(page, "Cancel");
            Assert.True(page.Find("#txtCMP_NAME").HasAttribute("disabled"));
            Assert.Equal("Mid", Value(page, "txtCMP_NAME"));
        }

        [Fact]
        public void Edit_saves_the_record_and_a_language_switches_the_culture()
        {
            SeedCompanies();
            var page = Open();
            var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                // A cancelled edit restores the stored city, and the code, which the form never
                // touched, is still MD.
                Click(page, "Edit");
                page.Find("#txtCITY").Change("Discarded City");
                Click(page, "Cancel");
                Assert.Equal(("Goa", "MD"), (Value(page, "txtCITY"), Value(page, "txtCMP_CODE")));

                Click(page, "Edit");
                page.Find("#txtCITY").Change("Vadodara");
                // Choosing a language switches the default UI culture at once, before Save.
                page.Find("#cmbUSE_LANGUAGE").Change("gu-IN");
                Assert.Equal("gu-IN", CultureInfo.DefaultThreadCurrentUICulture?.Name);
                Click(page, "Save");

                Assert.Equal("Vadodara", Db.Scalar("SELECT CITY FROM M_COMPANY WHERE ID = 3"));
                // CMP_CODE is still MD after Save, so fields that were not edited are written back
                // unchanged.
                Assert.Equal(("gu-IN", "MD"), (Db.Scalar("SELECT USE_LANGUAGE FROM M_COMPANY WHERE ID = 3"), Db.Scalar("SELECT CMP_CODE FROM M_COMPANY WHERE ID = 3")));
                Assert.True(page.Find("#txtCMP_NAME").HasAttribute("disabled"));
                Assert.Contains("Company Edit Successfully...", ToastText());
            }
            finally
            {
                // Resets the process-wide defaults and the current thread's cultures, which the
                // language change altered.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            }
        }

        /// <summary>
        /// The page's database, with each query answering later, as a database server does.
        /// </summary>
        private class LaterDB : ISqlDB
        {
            /// <summary>
            /// Every member forwards unchanged to this real SqlDB, except GetDataAsync.
            /// </summary>
            private readonly SqlDB _db = new();
            public string MainDB => _db.MainDB;
            public Task SetJS(IJSRuntime js) => _db.SetJS(js);
            public async Task<List<T>> GetDataAsync<T>(string sql, object? param = null)
            {
                // Yielding first makes the page's list loads finish after its first render, so the
                // test also passes through the states in between.
                await Task.Yield();
                return await _db.GetDataAsync<T>(sql, param);
            }
            public Task<T> ExecScalerAsync<T>(string sql, object? param = null) => _db.ExecScalerAsync<T>(sql, param);
            public T ExecScaler<T>(string sql) => _db.ExecScaler<T>(sql);
            public Task UpdateAutoAsync<T>(string table, AEDVStatus status, T row, T oldRow) => _db.UpdateAutoAsync(table, status, row, oldRow);
            public T CopyClass<T>(T row) where T : new() => _db.CopyClass(row);
            public void CopyClassValue<T>(T target, T source) => _db.CopyClassValue(target, source);
        }

        [Fact]
        public void Opens_and_cancels_to_the_stored_company_when_queries_answer_later()
        {
            SeedCompanies();
            // Registered after the base setup, this ISqlDB is the one the page gets in this test.
            Services.AddScoped<ISqlDB, LaterDB>();
            var page = Open();
            var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                // WaitForAssertion retries as renders arrive, because the record appears only
                // after the yielded queries finish.
                page.WaitForAssertion(() => Assert.Equal(("Mid", "en-IN"), (Value(page, "txtCMP_NAME"), Value(page, "cmbUSE_LANGUAGE"))));
                Assert.Equal(new[] { "", "Alpha", "Mid", "Zeta" }, page.FindAll("#cmbCompList option").Select(o => o.TextContent));

                Click(page, "Edit");
                page.Find("#cmbUSE_LANGUAGE").Change("gu-IN");
                Click(page, "Cancel");
                // Cancel restores the stored en-IN culture at once, even though the language box
                // refreshes only later.
                Assert.Equal("en-IN", CultureInfo.DefaultThreadCurrentUICulture?.Name);
                page.WaitForAssertion(() => Assert.Equal("en-IN", Value(page, "cmbUSE_LANGUAGE")));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            }
        }
    }
}
