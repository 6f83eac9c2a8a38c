/*
 * Drives the CountryMst page over a schema database: the grid listing, the add, edit and delete
 * forms with their toasts and table writes, and the name checks that keep a bad entry in the open
 * form. Open starts collecting toasts before the page renders, so every toast the page shows can
 * be read back through ToastText.
 */
using Bunit;
using jalleNor.Pages;

namespace jalleNor.Tests
{
    public class CountryMstTests : PageTestBase
    {
        private IRenderedComponent<CountryMst> Open()
        {
            WatchToasts();
            return Render<CountryMst>();
        }

        /// <summary>
        /// Reads the second cell of each body row, which holds the country name.
        /// </summary>
        private static string[] Names(IRenderedComponent<CountryMst> page)
            => page.FindAll("tbody tr").Select(r => r.Children[1].TextContent).ToArray();

        [Fact]
        public void Grid_lists_countries_sorted_fifteen_a_page()
        {
            // Rows go in as Land 20 down to Land 01, so the ascending names on screen come from
            // sorting, not from insert order.
            Db.Execute("INSERT INTO M_COUNTRY (COUNTRY_NAME) VALUES " + string.Join(", ", Enumerable.Range(1, 20).Reverse().Select(i => $"('Land {i:00}')")));
            var page = Open();

            Assert.Equal(Enumerable.Range(1, 15).Select(i => $"Land {i:00}"), Names(page));
            Assert.Contains("1 / 2", page.Markup);
            // The second page holds the remaining five countries.
            page.Find("button[title=Next]").Click();
            Assert.Equal(Enumerable.Range(16, 5).Select(i => $"Land {i:00}"), Names(page));
        }

        private void Save(IRenderedComponent<CountryMst> page, string name)
        {
            // Change raises the input's change event, so the page has the new name bound before
            // Save is clicked.
            page.Find("#txt_Name").Change(name);
            page.Find("#btnSave").Click();
        }

        [Fact]
        public void Add_edit_and_delete_write_the_table_and_the_grid()
        {
            var page = Open();

            // The header Add button opens the form; once saved, the form closes and the row with
            // the first identity, 1, holds the code.
            page.Find("th button[title=Add]").Click();
            page.Find("#txt_Code").Change("IN");
            Save(page, "India");
            Assert.Empty(page.FindAll(".modal"));
            Assert.Equal(new[] { "India" }, Names(page));
            Assert.Contains("Country Adding Successfully...", ToastText());
            Assert.Equal("IN", Db.Scalar("SELECT CODE FROM M_COUNTRY WHERE ID = 1"));

            // Edit works on a copy: closing the form leaves the grid row as it was.
            page.Find("tbody button[title=Edit]").Click();
            page.Find("#txt_Name").Change("Bharat");
            page.Find("#btnCancel").Click();
            Assert.Equal(new[] { "India" }, Names(page));

            page.Find("tbody button[title=Edit]").Click();
            Save(page, "Bharat");
            Assert.Equal(new[] { "Bharat" }, Names(page));
            Assert.Equal("Bharat", Db.Scalar("SELECT COUNTRY_NAME FROM M_COUNTRY WHERE ID = 1"));

            // Delete opens the same form read-only with a confirmation, and btnSave then confirms
            // it.
            page.Find("tbody button[title=Delete]").Click();
            Assert.True(page.Find("#txt_Name").HasAttribute("disabled"));
            Assert.Contains("Are you sure you want to delete entry ?", page.Find(".modal-footer").TextContent);
            page.Find("#btnSave").Click();
            Assert.Empty(Names(page));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(1) FROM M_COUNTRY"));
        }

        [Fact]
        public void Empty_or_duplicate_name_shows_the_numbered_error_and_writes_nothing()
        {
            Db.Execute("INSERT INTO M_COUNTRY (COUNTRY_NAME) VALUES ('India')");
            var page = Open();

            page.Find("th button[title=Add]").Click();
            Save(page, "");
            Assert.Contains("1. Name is required!!", ToastText());
            // The stored 'India' clashes with 'india', so the name check ignores case; the form
            // stays open and no row is added.
            Save(page, "india");
            Assert.Contains("1. Name 'india' already exist!", ToastText());
            Assert.Single(page.FindAll(".modal"));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(1) FROM M_COUNTRY"));
        }
    }
}
