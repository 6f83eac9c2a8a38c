/*
 * Dapper fills these classes by matching result column names to property names, so each property
 * must be spelled as its column, and a column that a lookup's SELECT leaves out keeps its property
 * at its default. [Key] from DataAnnotations is what SqlDB.UpdateAutoAsync reads to find a row's
 * key column; no property here carries [IsSave].
 */
using System.ComponentModel.DataAnnotations;

namespace jalleNor.Model
{
    // Rows of the lookup lists that ICommon_Service reads: each holds its key and the columns that
    // its lookup filters or shows.

    public class M_AREA
    {
        [Key]
        public int ID { get; set; }
        public string? AREA_NAME { get; set; }
    }

    public class M_CITY
    {
        [Key]
        public int ID { get; set; }
        public string? CITY_NAME { get; set; }
    }

    public class M_STATE
    {
        [Key]
        public int ID { get; set; }
        public string? STATE_NAME { get; set; }
    }

    /// <summary>
    /// No [Key]: SqlDB.UpdateAutoAsync cannot take this type, since its search for a key property
    /// finds none and throws.
    /// </summary>
    public class DeptList
    {
        public int ID { get; set; }
        public string? DEPT_NAME { get; set; }
    }

    public class M_CURRENCY
    {
        /// <summary>
        /// A short, matching the short nCurrencyID that GetCurrencyRate compares with CURRENCY_ID.
        /// </summary>
        [Key]
        public short ID { get; set; }
        public string? CURRENCY_NAME { get; set; }
    }

    public class M_CURRENCY_RATE
    {
        [Key]
        public int ID { get; set; }
        public short CURRENCY_ID { get; set; }
        public DateTime RATE_DATE { get; set; }
        public decimal RATE { get; set; }
    }

    public class M_YEAR
    {
        [Key]
        public short ID { get; set; }
        public short CMP_ID { get; set; }
        public string? YEAR_NAME { get; set; }
    }

    /// <summary>
    /// Like DeptList it has no [Key], so UpdateAutoAsync cannot take it either.
    /// </summary>
    public class UserList
    {
        public short ID { get; set; }
        public string? USER_NAME { get; set; }
        public string? FULL_NAME { get; set; }
    }

    public class M_STD_LIST
    {
        /// <summary>
        /// The key is STD_ID, not ID, so UpdateAutoAsync would match rows by [STD_ID].
        /// </summary>
        [Key]
        public int STD_ID { get; set; }
        public string? LIST_NAME { get; set; }
        public string? STD_CODE { get; set; }
        public string? STD_VALUE { get; set; }
    }

    public class M_APP_SETTINGS
    {
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// Text, compared with the MenuID string that GetAppSetingList receives.
        /// </summary>
        public string? MENU_ID { get; set; }
        public string? NAME { get; set; }
        public string? VALUE { get; set; }
    }

    public class M_MENU
    {
        [Key]
        public int ID { get; set; }
        public string? MENU_NAME { get; set; }
    }

    public class M_LABLE_SETUP
    {
        [Key]
        public int ID { get; set; }
        public string? NAME { get; set; }
        public string? LABLE { get; set; }
    }

    public class M_USER_API
    {
        [Key]
        public int ID { get; set; }
        public string? API_NAME { get; set; }
    }

    public class M_FILE_PATH
    {
        [Key]
        public int ID { get; set; }
        public string? MENU_NAME { get; set; }
        public string? FILE_PATH { get; set; }
    }

    public class M_USER_FILES
    {
        [Key]
        public int ID { get; set; }
    }
}
