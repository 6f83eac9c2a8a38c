/*
 * Renders valbemexBlazor controls with bUnit and checks them through their markup and callbacks.
 * Text fields share one DGPaging and report required-field errors through it. The record and page
 * pagers are checked for the events they raise, and a data grid for sorting by its order columns
 * before it cuts out the current page.
 */
using Bunit;
using jalleNor.Model;
using Microsoft.AspNetCore.Components;
using valbemexBlazor.Controls;

namespace jalleNor.Tests
{
    public class ControlTests : BunitContext
    {
        [Fact]
        public void IsValid_adds_empty_required_fields_to_the_page_errors_and_fields_show_them()
        {
            var paging = new DGPaging { PageStatus = AEDVStatus.Add };
            IRenderedComponent<ValbemexText> Field(string name, string? value, bool required) => Render<ValbemexText>(p => p
                .Add(c => c.Name, name).Add(c => c.Caption, name).Add(c => c.Required, required)
                .Add(c => c.Paging, paging).Add(c => c.Value, value));
            var name = Field("txtName", "", true);
            var code = Field("txtCode", null, false);
            var city = Field("txtCity", "Goa", true);

            // All three fields share paging, so IsValid sees each one. txtName is required and
            // empty, so "{Caption} is required!" joins the dictionary passed in. txtCode is not
            // required and keeps "taken", and txtCity has a value.
            var errors = paging.IsValid(new Dictionary<string, string> { ["txtCode"] = "taken" });

            Assert.Equal(new Dictionary<string, string> { ["txtCode"] = "taken", ["txtName"] = "txtName is required!" }, errors);
            // Fields show the new errors only once they are rendered again.
            name.Render();
            code.Render();
            Assert.Contains("txtName is required!", name.Markup);
            Assert.Contains("taken", code.Markup);
            Assert.DoesNotContain("txtCity", paging.IsValid(new()).Keys);
            // Switching to View disables the inputs and moves the previous status into
            // PageLastStatus.
            paging.PageStatus = AEDVStatus.View;
            city.Render();
            Assert.True(city.Find("input").HasAttribute("disabled"));
            Assert.Equal(AEDVStatus.Add, paging.PageLastStatus);
        }

        [Fact]
        public void Record_pager_raises_position_and_id_and_grid_pager_position_only()
        {
            var raised = new List<int[]>();
            var records = Render<Pagination<int>>(p => p
                .Add(c => c.DataItems, new List<int> { 3, 7, 9 }).Add(c => c.Paging, new DGPaging { PageSize = 1 })
                .Add(c => c.GVStatus, GridViewStatus.Pagination).Add(c => c.onPageChange, (int[] a) => raised.Add(a)));

            records.Find("button[title=Next]").Click();
            records.Find("button[title=First]").Click();
            records.Find("button[title=Previous]").Click();
            records.Find("button[title=Next]").Click();
            // The four clicks raise only two events, each holding a 1-based position and the item
            // value at that position.
            Assert.Equal(new[] { new[] { 1, 3 }, new[] { 2, 7 } }, raised);

            raised.Clear();
            var pages = Render<Pagination<M_COUNTRY>>(p => p
                .Add(c => c.DataItems, Enumerable.Range(0, 31).Select(_ => new M_COUNTRY()).ToList()).Add(c => c.Paging, new DGPaging { PageSize = 15 })
                .Add(c => c.GVStatus, GridViewStatus.Pagination).Add(c => c.onPageChange, (int[] a) => raised.Add(a)));
            // 31 rows at 15 a page make 3 pages.
            Assert.Contains("1 / 3", pages.Markup);
            pages.Find("button[title=Last]").Click();
            // The grid pager reports only the page number, with no item value.
            Assert.Equal(new[] { new[] { 3 } }, raised);
        }

        [Fact]
        public void Grid_sorts_by_order_columns_and_shows_the_current_page()
        {
            // Rows come out as b (CODE 0), d (1), a (0), c (1), e (0).
            var items = new[] { "b", "d", "a", "c", "e" }.Select((n, i) => new M_COUNTRY { ID = (short)i, COUNTRY_NAME = n, CODE = (i % 2).ToString() }).ToList();
            var grid = Render<DataGridComponent<M_COUNTRY>>(p => p
                .Add(c => c.DataItems, items)
                .Add(c => c.Columns, new List<DGColumn> { new() { Name = "CODE" }, new() { Name = "COUNTRY_NAME" } })
                .Add(c => c.OrderColumns, "2:desc,3:asc")
                .Add(c => c.GridPaging, new DGPaging { Enabled = true, PageSize = 2 })
                .Add(c => c.CurrentPageNo, 2));

            // Cells count from 1, so CODE is cell 2 and COUNTRY_NAME cell 3 (Children[2]).
            // "2:desc,3:asc" sorts CODE descending and then name ascending, giving c, d, a, b, e,
            // and page 2 of size 2 holds a, b.
            Assert.Equal(new[] { "a", "b" }, grid.FindAll("tbody tr").Select(r => r.Children[2].TextContent));
        }
    }
}
