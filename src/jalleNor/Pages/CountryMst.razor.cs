/*
 * Shows country records in a paged data grid and lets the user add, edit or delete one through an
 * entry form whose mode is held in EntryStatus. On first render the database helper is given the
 * JS runtime, then the rows are loaded and the grid columns are built. The add, edit and delete
 * handlers set EntryStatus and fill editRow. SaveData checks the name, writes through
 * UpdateAutoAsync and then applies the same change to the in-memory dataItems list, so the grid
 * updates without reloading. CloseModel sets the status back to None.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using valbemexBlazor;
using valbemexBlazor.Controls;
using jalleNor.Model;
using jalleNor.Resources;

namespace jalleNor.Pages
{
    [Route("/countrymst")]
    public partial class CountryMst : ComponentBase
    {
        [Inject] private IToastService tSrv { get; set; }
        [Inject] private IJSRuntime _js { get; set; }
        [Inject] private IStringLocalizer<Resource> localizer { get; set; }
        [Inject] private ISqlDB _db { get; set; }

        private bool loading = true;
        private List<string> formControls = new();
        private int CurrPage { get; set; }
        private AEDVStatus EntryStatus;

        /// <summary>
        /// viewRow is the row as the grid shows it and editRow is the row the form works on.
        /// UpdateAutoAsync receives both.
        /// </summary>
        private M_COUNTRY viewRow = new();
        private M_COUNTRY editRow = new();

        private List<M_COUNTRY> dataItems = new();
        private List<DGColumn> columns = new();

        /// <summary>
        /// Shows 15 rows per page. OnInitialized sets PageName before the first render.
        /// </summary>
        private DGPaging paging = new DGPaging { Enabled = true, PageSize = 15 };

        protected override void OnInitialized()
        {
            paging.PageName = "countrymst";
            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs before any query, so the database helper has the JS runtime before
                // GetDataAsync is called.
                await _db.SetJS(_js);

                // LOAD INITIAL DATA
                if (dataItems.Count < 1)
                {
                    string sql = "SELECT * FROM @YEAR.M_COUNTRY";
                    dataItems = await _db.GetDataAsync<M_COUNTRY>(sql);
                }

                // SETUP DataGrid Column
                columns.AddRange(new[]
                {
                    new DGColumn { Name = "COUNTRY_NAME", Caption = localizer["Name"], Width = "250px", CellAlignment = CellAlignment.Left },
                    new DGColumn { Name = "CODE", Caption = localizer["Code"], Width = "80px", CellAlignment = CellAlignment.Left },
                    new DGColumn { Name = "IS_ACTIVE", Caption = localizer["Active"], Width = "70px", InputType= inputType.Checkbox, CellAlignment = CellAlignment.Center },
                });

                // The data arrives after the first render has finished, and OnAfterRenderAsync
                // does not re-render on its own, so an explicit StateHasChanged is needed to show
                // the rows and hide the loading state.
                loading = false;
                StateHasChanged();
            }
        }

        private void AddClick()
        {
            EntryStatus = AEDVStatus.Adding;
            editRow = new M_COUNTRY();
        }

        private void EditClick(sRowEventArg e)
        {
            if (e.Row is null) return;  // Prevent runtime error
            EntryStatus = AEDVStatus.Editing;

            viewRow = (M_COUNTRY)e.Row;
            if (viewRow != null)
            {
                editRow = _db.CopyClass<M_COUNTRY>(viewRow);
            }
        }

        private void DeleteClick(sRowEventArg e)
        {
            if (e.Row is null) return;  // Prevent runtime error
            EntryStatus = AEDVStatus.Deleting;
            // Delete uses the grid's own row object. SaveData later finds that row again in
            // dataItems by its ID.
            editRow = (M_COUNTRY)e.Row;
        }

        private void PageChange(int[] aPage)
        {
            // Only the first element is read as the current page; any further elements are
            // ignored.
            CurrPage = aPage[0];
            StateHasChanged();
        }

        private async Task SaveData()
        {
            loading = true;
            Dictionary<string, string> error = new();

            // Because this is an if/else, at most one entry is ever added under "txtCOUNTRY_NAME",
            // so Add never sees a key that is already there. The duplicate check is skipped when
            // the paging's last status is Deleting.
            if (editRow.COUNTRY_NAME.isEmpty())
            {
                error.Add("txtCOUNTRY_NAME", localizer["{0} is required!!", localizer["Name"]]);
            }
            else if (!editRow.COUNTRY_NAME.isEmpty() && paging.PageLastStatus != AEDVStatus.Deleting)
            {
                // CHECK FOR DUPLICATE
                string sql = $"SELECT ID FROM @YEAR.M_COUNTRY WHERE ID != {editRow.ID} AND COUNTRY_NAME = {editRow.COUNTRY_NAME.toSql("C", true)}";
                // The query leaves out the row's own ID, so saving an edit without changing the
                // name is not reported as a duplicate.
                if (await _db.ExecScalerAsync<int>(sql) > 0)
                {
                    error.Add("txtCOUNTRY_NAME", localizer["{0} {1} already exist!", localizer["Name"], "'" + editRow.COUNTRY_NAME + "'"]);
                }
            }


            if (paging.IsValid(error).Count == 0)
            {
                // UPDATE DATABASE
                await _db.UpdateAutoAsync("@YEAR.[M_COUNTRY]", EntryStatus, editRow, viewRow);

                // UPDATE LOCAL DataBase
                if (EntryStatus == AEDVStatus.Adding)
                {
                    // IDENT_CURRENT returns the identity value the database last generated for the
                    // table, so the local row gets that ID before it is added to the list.
                    editRow.ID = _db.ExecScaler<Int16>("SELECT IDENT_CURRENT('@YEAR.[M_COUNTRY]')");
                    dataItems.Add(editRow);
                }
                else if (EntryStatus == AEDVStatus.Editing)
                {
                    viewRow = dataItems.FirstOrDefault(u => u.ID == editRow.ID);
                    if (viewRow != null)
                    {
                        // The edited row is put back at the same index, so its position in the
                        // grid stays the same.
                        int x = dataItems.IndexOf(viewRow);
                        dataItems[x] = editRow;
                    }
                }
                else if (EntryStatus == AEDVStatus.Deleting)
                {
                    viewRow = dataItems.FirstOrDefault(u => u.ID == editRow.ID);
                    if (viewRow != null)
                    {
                        dataItems.Remove(viewRow);
                    }
                }

                // The status enum name is itself used as a localizer key, for example "Editing".
                // EntryStatus still holds that status here because CloseModel runs afterwards.
                tSrv.ShowSuccess($"{localizer["Country"]} {localizer[$"{EntryStatus}"]} {localizer["Successfully..."]}");
                CloseModel();
                StateHasChanged();
            }
            else
            {
                // The errors are numbered from 1, so a single missing name gives "1. " followed by
                // the localized "Name is required!!" text and a newline.
                int i = 1;
                string erMsg = "";
                foreach (var item in error)
                {
                    erMsg += i++ + ". " + item.Value + Environment.NewLine;
                }
                tSrv.ShowError(erMsg);
            }
            loading = false;
        }

        private void CloseModel()
        {
            EntryStatus = AEDVStatus.None;
        }
    }
}
