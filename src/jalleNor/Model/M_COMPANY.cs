/*
 * Holds a company row, read whole with SELECT * by Common_Service.GetCompany and written by
 * SqlDB.UpdateAutoAsync, which turns each [IsSave] property into a column and a parameter of the
 * same name and finds the row by the [Key] ID. ID carries no [IsSave], so an insert writes every
 * column but ID. CompanyList is the narrower row that the company list reads.
 */
using System.ComponentModel.DataAnnotations;
using valbemexDataAccessLib.M_Model;

namespace jalleNor.Model
{
    public class M_COMPANY
    {
        [Key]
        public short ID { get; set; }
        [IsSave]
        public string? CMP_NAME { get; set; }
        [IsSave]
        public string? CMP_CODE { get; set; }
        [IsSave]
        public string? ADDR1 { get; set; }
        [IsSave]
        public string? ADDR2 { get; set; }
        [IsSave]
        public string? CITY { get; set; }
        [IsSave]
        public string? STATE { get; set; }
        [IsSave]
        public string? COUNTRY { get; set; }
        [IsSave]
        public string? PINCODE { get; set; }
        [IsSave]
        public string? GSTNO { get; set; }
        [IsSave]
        public string? CSTNO { get; set; }
        [IsSave]
        public string? PANNO { get; set; }
        [IsSave]
        public string? TANNO { get; set; }
        [IsSave]
        public string? PHONE_1 { get; set; }
        [IsSave]
        public string? PHONE_2 { get; set; }
        [IsSave]
        public string? FAX_NO { get; set; }
        [IsSave]
        public string? EMAIL_ADDR { get; set; }
        [IsSave]
        public string? JURISDICTION { get; set; }
        [IsSave]
        public string? USE_LANGUAGE { get; set; }
        [IsSave]
        public string? CMP_LOGO { get; set; }
        [IsSave]
        public short PARENT_ID { get; set; }
        [IsSave]
        public string? DB_NAME { get; set; }
    }

    /// <summary>
    /// A company as the search grid and the group-of list show it.
    /// </summary>
    public class CompanyList
    {
        public short ID { get; set; }
        public string? CMP_NAME { get; set; }
        public string? CITY { get; set; }
        /// <summary>
        /// Filled from PHONE_1 through the alias in GetCompanyList; a query without that alias
        /// leaves it null.
        /// </summary>
        public string? PHONE { get; set; }
    }
}
