/*
 * Blazor page at /companymst that shows and edits company master records one at a time.
 * BuildRenderTree wraps a ValbemexForm in an EditForm bound to bindRow, and the form's pagination
 * bar, search grid and field table come from BuildPagination, BuildSearch and BuildFields. On
 * first render the page hands the JS runtime to both data services, loads the company ID list and
 * the lookup lists, and shows the last ID. PageChange reads one row into currRow and passes it
 * with bindRow to CopyClassValue; the inputs write into bindRow. SaveClick checks bindRow and
 * writes it together with currRow, and CancelClick passes both rows back to CopyClassValue. The
 * single paging object is shared by the pagination bar and every input.
 */
using valbemexBlazor;
using valbemexBlazor.Controls;
using jalleNor.Model;
using Blazored.Toast.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using jalleNor.Resources;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;


namespace jalleNor.Pages
{
    [Route("/companymst")]
    public class CompanyMst : ComponentBase
    {
        /// <summary>
        /// All six services are dereferenced without null checks, so the page relies on dependency
        /// injection setting them when the component is created.
        /// </summary>
        [Inject] private IToastService? tSrv { get; set; }
        [Inject] private IJSRuntime? _js { get; set; }
        [Inject] private IStringLocalizer<Resource>? localizer { get; set; }
        [Inject] private ICommon_Service? _dbCom { get; set; }
        [Inject] private ISqlDB? _db { get; set; }
        [Inject] private NavigationManager? navManager { get; set; }

        /// <summary>
        /// PageSize 1 makes each pager page one company. SaveClick reads PageLastStatus from this
        /// object to decide add, edit or delete, and OnInitialized gives it its PageName before the
        /// first render.
        /// </summary>
        private DGPaging paging = new DGPaging() { Enabled = true, PageSize=1, PageStatus = AEDVStatus.View };
        private List<String> formControls = new List<string>();
        /// <summary>
        /// currRow holds the row as read by PageChange, and bindRow is what the EditForm and inputs
        /// edit. SaveClick passes both to UpdateAutoAsync, and CancelClick uses currRow to restore
        /// the form.
        /// </summary>
        private M_COMPANY? currRow = new M_COMPANY();
        private M_COMPANY? bindRow = new M_COMPANY();
        /// <summary>
        /// Company IDs ordered by ID. Pager position n maps to dataItems[n-1] in PageChange.
        /// </summary>
        private List<int> dataItems = new List<int>();
        /// <summary>
        /// Rows of the search grid, which stay empty until the first SearchClick. SaveClick also
        /// refills them.
        /// </summary>
        private List<CompanyList> dataViews = new List<CompanyList>();
        /// <summary>
        /// Source of the GroupOf combo, with ID as the value and CMP_NAME as the text. SaveClick
        /// reloads it after a save.
        /// </summary>
        private List<CompanyList> companyList = new List<CompanyList>();
        private List<M_STATE> states = new List<M_STATE>();
        private List<M_COUNTRY> countries = new List<M_COUNTRY>();
        /// <summary>
        /// Filled once in OnAfterRenderAsync on the first render.
        /// </summary>
        private List<DGColumn> columns = new List<DGColumn>();
        private List<M_STD_LIST> useLangs = new List<M_STD_LIST>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", bindRow);
            // The EditContext argument is not used. The localized title is turned into a string
            // through LocalizedString's implicit conversion.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<ValbemexForm>(3);
                formBuilder.AddAttribute(4, "Title", (string)localizer["Company"]);
                formBuilder.AddAttribute(5, "Width", "1000px");
                // The three fragments are method groups, so each render runs them again and they
                // read the current field values.
                formBuilder.AddAttribute(6, "Pagination", (RenderFragment)BuildPagination);
                formBuilder.AddAttribute(7, "SearchContent", (RenderFragment)BuildSearch);
                formBuilder.AddAttribute(8, "ChildContent", (RenderFragment)BuildFields);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        private void BuildPagination(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Pagination<int>>(0);
            builder.AddAttribute(1, "DataItems", dataItems);
            builder.AddAttribute(2, "Paging", paging);
            builder.AddAttribute(3, "ShowInfo", false);
            // Each callback is created with this page as receiver, so Blazor re-renders the page
            // after the handler's synchronous part returns. The async void handlers therefore call
            // StateHasChanged themselves once their awaits finish.
            builder.AddAttribute(4, "onPageChange", EventCallback.Factory.Create<int[]>(this, PageChange));
            builder.AddAttribute(5, "onAddClick", EventCallback.Factory.Create<sEventArgs>(this, AddClick));
            builder.AddAttribute(6, "onEditClick", EventCallback.Factory.Create<sEventArgs>(this, EditClick));
            builder.AddAttribute(7, "onSaveClick", EventCallback.Factory.Create<sEventArgs>(this, SaveClick));
            builder.AddAttribute(8, "onCancelClick", EventCallback.Factory.Create<sEventArgs>(this, CancelClick));
            builder.AddAttribute(9, "onSearchClick", EventCallback.Factory.Create<sEventArgs>(this, SearchClick));
            builder.AddAttribute(10, "GVStatus", GridViewStatus.All);
            builder.CloseComponent();
        }
        private void BuildSearch(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataGridComponent<CompanyList>>(0);
            builder.AddAttribute(1, "DataItems", dataViews);
            builder.AddAttribute(2, "Columns", columns);
            builder.AddAttribute(3, "Height", "700px");
            builder.AddAttribute(4, "GVStatus", GridViewStatus.None);
            // A clicked grid row is loaded by its company ID, not by its pager position.
            builder.AddAttribute(5, "onRowClick", EventCallback.Factory.Create<sRowEventArg>(this, onSearchRowClick));
            builder.AddAttribute(6, "OrderColumns", "2:asc");
            builder.AddAttribute(7, "GridPaging", new DGPaging() { Enabled = true, PageSize = 0 });
            builder.CloseComponent();
        }
        private void BuildFields(RenderTreeBuilder builder)
        {
            // Each cell is closed with its own CloseElement call. AddText and AddCombo take the
            // outer sequence numbers 6 to 39 and open a region at that number.
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "table-borderless table");
            builder.OpenElement(2, "thead");

            builder.OpenElement(3, "tr");
            builder.OpenElement(4, "th");
            builder.AddAttribute(5, "colspan", "4");
            // CMP_NAME is the only required text field, and SaveClick also rejects a name that
            // another company ID already uses.
            AddText(builder, 6, "txtCMP_NAME", localizer["Name"], "width:100px|width:400px", bindRow.CMP_NAME, v => bindRow.CMP_NAME = v, required: true);
            builder.CloseElement();
            builder.OpenElement(7, "th");
            builder.AddAttribute(8, "colspan", "2");
            AddText(builder, 9, "txtCMP_CODE", localizer["Code"], "width:100px|width:80px", bindRow.CMP_CODE, v => bindRow.CMP_CODE = v, maxLength: 10);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "tr");
            builder.OpenElement(11, "th");
            builder.AddAttribute(12, "colspan", "4");
            AddText(builder, 13, "txtADDR1", localizer["Address"], "width:100px|width:400px", bindRow.ADDR1, v => bindRow.ADDR1 = v);
            // An empty caption still adds a Caption attribute holding "", while the null caption
            // for PHONE_2 below leaves the attribute out.
            AddText(builder, 14, "txtADDR2", "", "width:100px|width:400px", bindRow.ADDR2, v => bindRow.ADDR2 = v);
            AddText(builder, 15, "txtCITY", localizer["City"], "width:100px|width:200px", bindRow.CITY, v => bindRow.CITY = v);
            builder.CloseElement();
            builder.OpenElement(16, "th");
            builder.AddAttribute(17, "colspan", "2");
            // State and country use the name as both value and text, so bindRow.STATE and
            // bindRow.COUNTRY store names, not IDs.
            AddCombo<string, M_STATE>(builder, 18, "cmbSTATE", states, "STATE_NAME", "STATE_NAME", localizer["State"], "width:100px|width:200px", bindRow.STATE, v => bindRow.STATE = v);
            AddCombo<string, M_COUNTRY>(builder, 19, "cmbCOUNTRY", countries, "COUNTRY_NAME", "COUNTRY_NAME", localizer["Country"], "width:100px|width:200px", bindRow.COUNTRY, v => bindRow.COUNTRY = v);
            AddText(builder, 20, "txtPINCODE", localizer["Pin Code"], "width:100px|width:200px", bindRow.PINCODE, v => bindRow.PINCODE = v);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(21, "tr");
            builder.OpenElement(22, "th");
            builder.AddAttribute(23, "colspan", "2");
            AddText(builder, 24, "txtPHONE_1", localizer["Phone"], "width:100px|width:160px", bindRow.PHONE_1, v => bindRow.PHONE_1 = v);
            AddText(builder, 25, "txtPHONE_2", null, "width:100px|width:160px", bindRow.PHONE_2, v => bindRow.PHONE_2 = v);
            AddText(builder, 26, "txtFAX_NO", localizer["Fax"], "width:100px|width:160px", bindRow.FAX_NO, v => bindRow.FAX_NO = v);
            AddText(builder, 27, "txtEMAIL_ADDR", localizer["Email"], "width:100px|width:200px", bindRow.EMAIL_ADDR, v => bindRow.EMAIL_ADDR = v);
            builder.CloseElement();
            builder.OpenElement(28, "th");
            builder.AddAttribute(29, "colspan", "2");
            AddText(builder, 30, "txtGSTNO", "GST No.:", "width:100px|width:200px", bindRow.GSTNO, v => bindRow.GSTNO = v);
            AddText(builder, 31, "txtCSTNO", "CST No.:", "width:100px|width:200px", bindRow.CSTNO, v => bindRow.CSTNO = v);
            AddText(builder, 32, "txtPANNO", "PAN No.:", "width:100px|width:200px", bindRow.PANNO, v => bindRow.PANNO = v);
            AddText(builder, 33, "txtTANNO", "TAN No.:", "width:100px|width:200px", bindRow.TANNO, v => bindRow.TANNO = v);
            builder.CloseElement();
            builder.OpenElement(34, "th");
            builder.AddAttribute(35, "colspan", "2");
            // The value is the company ID written into PARENT_ID. The list also contains the
            // company being edited, and SaveClick turns that self-reference into 0.
            AddCombo<short, CompanyList>(builder, 36, "cmbCompList", companyList, "ID", "CMP_NAME", localizer["GroupOf"], "width:100px|width:200px", bindRow.PARENT_ID, v => bindRow.PARENT_ID = v);
            AddText(builder, 37, "txtJURISDICTION", localizer["Jurisdiction"], "width:100px|width:200px", bindRow.JURISDICTION, v => bindRow.JURISDICTION = v);
            AddText(builder, 38, "txtCMP_LOGO", localizer["Logo"], "width:100px|width:200px", bindRow.CMP_LOGO, v => bindRow.CMP_LOGO = v);
            // The ItemChanged hook makes a language pick switch the thread cultures through
            // OnItemChanged.
            AddCombo<string, M_STD_LIST>(builder, 39, "cmbUSE_LANGUAGE", useLangs, "STD_CODE", "STD_VALUE", localizer["Language"], "width:100px|width:180px", bindRow.USE_LANGUAGE, v => bindRow.USE_LANGUAGE = v, required: true, itemChanged: OnItemChanged);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Optional attributes are added only when set: a null caption omits Caption, and a
        /// maxLength of 0 or less omits MaxLength. ValueChanged runs setValue, which writes the
        /// typed text back into bindRow.
        /// </summary>
        private void AddText(RenderTreeBuilder builder, int sequence, string name, string? caption, string style, string value, Action<string> setValue, bool required = false, int maxLength = 0)
        {
            // The region gives this input its own sequence space, so the fixed numbers 0 to 8
            // inside it can be reused by every call without confusing Blazor's diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValbemexText>(0);
            builder.AddAttribute(1, "Name", name);
            if (caption != null)
            {
                builder.AddAttribute(2, "Caption", caption);
            }
            if (required)
            {
                builder.AddAttribute(3, "Required", true);
            }
            builder.AddAttribute(4, "Style", style);
            if (maxLength > 0)
            {
                builder.AddAttribute(5, "MaxLength", maxLength);
            }
            builder.AddAttribute(6, "Paging", paging);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        /// <summary>
        /// fieldValue and fieldText are property names of TItem, passed as strings to the combo.
        /// itemChanged is wrapped as an EventCallback&lt;object&gt; whose argument is dropped.
        /// </summary>
        private void AddCombo<TValue, TItem>(RenderTreeBuilder builder, int sequence, string name, List<TItem> dataSource, string fieldValue, string fieldText, string caption, string style, TValue value, Action<TValue> setValue, bool required = false, Action? itemChanged = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValbemexCombo<TValue, TItem>>(0);
            builder.AddAttribute(1, "Name", name);
            builder.AddAttribute(2, "DataSource", dataSource);
            builder.AddAttribute(3, "FieldValue", fieldValue);
            builder.AddAttribute(4, "FieldText", fieldText);
            builder.AddAttribute(5, "Caption", caption);
            builder.AddAttribute(6, "Style", style);
            if (required)
            {
                builder.AddAttribute(7, "Required", true);
            }
            if (itemChanged != null)
            {
                builder.AddAttribute(8, "ItemChanged", EventCallback.Factory.Create<object>(this, itemChanged));
            }
            builder.AddAttribute(9, "Paging", paging);
            builder.AddAttribute(10, "Value", value);
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override void OnInitialized()
        {
            paging.PageName = "companymst";
            base.OnInitialized();
        }
        /// <summary>
        /// The ID list is fetched only while empty. The language, state, country and company lists
        /// are fetched again on every call.
        /// </summary>
        private async Task ListData()
        {
            if (dataItems.Count < 1)
            {
                dataItems = await _dbCom.GetIDList("@MAIN.M_COMPANY", "ID", "", "ID");
            }
            useLangs = await _dbCom.GetStdList("LANGUAGE", "", "");
            states = await _dbCom.GetStateList();
            countries = await _dbCom.GetCountryList();
            companyList = await _dbCom.GetCompanyList(_js);

        }
        /// <summary>
        /// The JS runtime is passed to both services and the loading runs only on the first render.
        /// The columns are added here, so they are added once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await _db.SetJS(_js);
                await _dbCom.SetJS(_js);
                await ListData();
                columns.AddRange(new DGColumn[] {
                    new DGColumn { Name = "CMP_NAME", Width = "400px", Caption = localizer["Company"], SortDirection = SortDirection.asc },
                    new DGColumn { Name = "CITY", Width = "200px", Caption = localizer["City"] },
                    new DGColumn { Name = "PHONE", Width = "170px", Caption = localizer["Phone"] }
                    });
                if (dataItems.Count > 0)
                {
                    // Passing {Count, lastId} selects the last position. For IDs [1,4,7], the call
                    // is {3,7} and PageChange loads dataItems[2], which is 7.
                    PageChange(new int[] { dataItems.Count, dataItems[dataItems.Count-1] });
                }
                // OnAfterRenderAsync does not re-render on its own, so the loaded lists and row
                // would not appear without this call.
                StateHasChanged();
            }
        }
        /// <summary>
        /// Applies the language now held in bindRow.USE_LANGUAGE to the thread cultures.
        /// </summary>
        private void OnItemChanged()
        {
            LanguageChange(bindRow.USE_LANGUAGE);
        }
        /// <summary>
        /// A null value or a value shorter than 4 characters falls back to en-IN, so "en" becomes
        /// en-IN while "hi-IN" is used as given. Both the current-thread and the default-thread
        /// cultures are set, and a name CultureInfo rejects ends in an error toast.
        /// </summary>
        private void LanguageChange(string cLang)
        {
            try
            {
                if (cLang == null || cLang.Length<4)
                {
                    cLang = "en-IN";
                }
                CultureInfo cu=new CultureInfo(cLang);
                Thread.CurrentThread.CurrentCulture = cu;
                Thread.CurrentThread.CurrentUICulture = cu;
                CultureInfo.DefaultThreadCurrentCulture = cu;
                CultureInfo.DefaultThreadCurrentUICulture = cu;
            }
            catch(Exception ex)
            {
                tSrv.ShowError("Company: " + ex.Message);
            }
        }
        /// <summary>
        /// currRow is left unchanged, so CancelClick can still restore the last loaded company
        /// after an add is abandoned.
        /// </summary>
        private void AddClick()
        {
            _db.CopyClassValue<M_COMPANY>(bindRow, new M_COMPANY());
            StateHasChanged();
        }
        private void EditClick()
        {
        }
        private void DeleteClick()
        {
        }
        private async void SearchClick()
        {
            // The search grid is filled on the first click, and SaveClick reloads it. Later clicks
            // reuse the same list.
            if (dataViews.Count < 1)
            {
                // The grid only shows the result after this explicit call, because the callback's
                // own render ran at the await.
                dataViews=await _dbCom.GetCompanyList(_js);
                StateHasChanged();
            }
        }

        /// <summary>
        /// The steps run in this order: a duplicate-name check, clearing a self-parent, validation
        /// through paging.IsValid, the write, reloading the ID and company lists, and, for a new
        /// company without years, a jump to the year page. Any exception becomes an error toast.
        /// </summary>
        private async void SaveClick()
        {
            try
            {
                // The add status is captured before the save, and the year-page check at the end
                // relies on it.
                bool isAdd = paging.PageLastStatus == AEDVStatus.Add;
                Dictionary<string, string> error = new Dictionary<string, string>();
                if (!bindRow.CMP_NAME.isEmpty())
                {
                    // ID != the current ID leaves the edited row out, so saving a company under
                    // its own name is not a duplicate.
                    string txt = $@"SELECT ID FROM @MAIN.M_COMPANY WHERE ID != {bindRow.ID} AND CMP_NAME = {bindRow.CMP_NAME.toSql("C", true)}";
                    // Any returned ID above 0 means another company already has this name.
                    if (await _db.ExecScalerAsync<int>(txt) > 0)
                    {
                        // The error is keyed by the control name txtCMP_NAME, and its text is
                        // built from the localized pattern with the localized word for company and
                        // the quoted name.
                        error.Add("txtCMP_NAME", localizer["{0} {1} already exist!", localizer["Company"], "'" + bindRow.CMP_NAME + "'"]);
                    }
                }
                // A company set as its own group gets PARENT_ID 0 instead.
                if (bindRow.ID == bindRow.PARENT_ID)
                {
                    bindRow.PARENT_ID = 0;
                }
                // IsValid returns the collected errors together with the form's checks. The record
                // is written only when that result is empty.
                if (paging.IsValid(error).Count == 0)
                {
                    bindRow.DB_NAME = _db.MainDB;
                    await _db.UpdateAutoAsync<M_COMPANY>("@MAIN.[M_COMPANY]", paging.PageLastStatus, bindRow, currRow);
                    // An ID below 1 after the write is taken to mean a new row. IDENT_CURRENT
                    // returns the last identity value generated for that table in any session.
                    if (bindRow.ID < 1)
                    {
                        bindRow.ID = _db.ExecScaler<short>("SELECT IDENT_CURRENT('@MAIN.[M_COMPANY]')");
                    }

                    // The middle word comes from localizing the status enum's name, such as Add or
                    // Edit.
                    tSrv.ShowSuccess(localizer["Company"] + " " + localizer[$"{paging.PageLastStatus}"] + " " + localizer["Successfully..."]);
                    // The ID list is fetched again after an add or edit, but not after a delete.
                    if (paging.PageLastStatus != AEDVStatus.Delete)
                    {
                        dataItems = await _dbCom.GetIDList("@MAIN.M_COMPANY", "ID", "", "ID");
                    }
                    // The group list and the search grid are reloaded too, so they show the saved
                    // company. Both only read the list, so one query serves them.
                    companyList = dataViews = await _dbCom.GetCompanyList(_js);
                    paging.PageStatus = AEDVStatus.View;
                }
                StateHasChanged();
                // Runs only when the status was Add at the start and the row now has an ID. A
                // company with no M_YEAR rows stores its ID through Common.SetValue, and the
                // forced navigation then fully reloads into the year page.
                if (isAdd && bindRow.ID > 0)
                {
                    string txt = $@"SELECT COUNT(1) FROM @MAIN.M_YEAR WHERE CMP_ID = {bindRow.ID}";
                    if (await _db.ExecScalerAsync<int>(txt)<1)
                    {
                        Common.SetValue("CMP_ID", bindRow.ID.ToString(),_js);
                        navManager.NavigateTo("yearmst", true);
                    }
                }
            }
            catch (Exception ex)
            {
                tSrv.ShowError("Company: " + ex.Message);
            }
        }

        private void CancelClick()
        {   
            // Cancel puts the loaded row back into the form and resets the culture to its language,
            // or en-IN when it has none. This applies whether or not the combo was changed.
            _db.CopyClassValue<M_COMPANY>(bindRow, currRow);
            LanguageChange(bindRow.USE_LANGUAGE ?? "en-IN");
            paging.PageStatus = AEDVStatus.View;
            StateHasChanged();
        }
        /// <summary>
        /// A null row is ignored. Otherwise the three-element form {0, 0, id} makes PageChange load
        /// by ID instead of by position.
        /// </summary>
        private void onSearchRowClick(sRowEventArg e)
        {
           
            if (e.Row == null)
            {
                return;
            }
            PageChange(new int[] { 0, 0, ((CompanyList)e.Row).ID });

        }
        /// <summary>
        /// aPage takes one of two forms. {0, x, id} loads that ID directly; any other form is a
        /// 1-based position in dataItems, which must lie between 1 and Count. For example, with IDs
        /// [2,5,9], the call {2} loads ID 5.
        /// </summary>
        private async void PageChange(int[] aPage)
        {
            if (dataItems == null)
            {
                return;
            }
            int id = 0;
            if (aPage[0] == 0 && aPage.Length > 2)
            {
                id = aPage[2];
            }
            else
            {
                id = dataItems[aPage[0]-1];
            }
            string txt = $@"SELECT M.ID, M.CMP_NAME, M.CMP_CODE, M.ADDR1, M.ADDR2, M.CITY, M.[STATE], M.COUNTRY, M.PINCODE,  M.GSTNO, M.CSTNO, M.PANNO, M.TANNO, M.PHONE_1, M.PHONE_2, M.FAX_NO, M.EMAIL_ADDR,  M.JURISDICTION, M.USE_LANGUAGE, M.CMP_LOGO, M.PARENT_ID "
                + " FROM @MAIN.M_COMPANY M " +
                $" WHERE M.ID = {id} "
               + " ORDER BY M.CMP_NAME";
            List<M_COMPANY> data = await _db.GetDataAsync<M_COMPANY>(txt);
            // When no row matches, the form gets an empty M_COMPANY, and currRow becomes that
            // empty row as well.
            if (data != null && data.Count > 0)
            {
                currRow = data[0];  
            }
            else
            {
                currRow = new M_COMPANY();
            }
            _db.CopyClassValue<M_COMPANY>(bindRow, currRow);
            // This render is needed because the callback's automatic render already happened at
            // the await.
            StateHasChanged();
        }
    }
}
