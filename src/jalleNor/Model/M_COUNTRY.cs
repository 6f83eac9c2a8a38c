/*
 * A country row, read whole by GetCountryList; UpdateAutoAsync writes its four [IsSave] columns
 * and finds the row by ID.
 */
using System.ComponentModel.DataAnnotations;
using valbemexDataAccessLib.M_Model;

namespace jalleNor.Model
{
    public class M_COUNTRY
    {
        [Key]
        public short ID { get; set; }
        [IsSave]
        public string? COUNTRY_NAME { get; set; }
        [IsSave]
        public string? ENG_NAME { get; set; }
        [IsSave]
        public string? CODE { get; set; }
        [IsSave]
        public bool IS_ACTIVE { get; set; }
    }
}
