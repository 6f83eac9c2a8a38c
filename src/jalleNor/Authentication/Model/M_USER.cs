/*
 * Row shape for the M_USER table, with ID marked as the key and the other properties marked
 * IsSave.
 */
using valbemexBlazor;
using valbemexDataAccessLib.M_Model;
using System.ComponentModel.DataAnnotations;

namespace jalleNor.Authentication.Model
{
    public class M_USER
    {
        [Key]
        public short ID { get; set; }
        [IsSave]
        public string? USER_NAME { get; set; }
        [IsSave]
        public string? PASSWORD { get; set; }
        /// <summary>
        /// This value is not read from M_USER itself; GetByUserName fills it from the USER_ROLL
        /// entry joined on ROLL_ID.
        /// </summary>
        [IsSave]
        public string? Role { get; set; }
        [IsSave]
        public byte ROLL_ID { get; set; }
        [IsSave]
        public string? FULL_NAME { get; set; }
        [IsSave]
        public DateTime PASS_VALID_DATE { get; set; }
        [IsSave]
        public string? LAST_3PASS { get; set; }
        [IsSave]
        public short PARENT_ID { get; set; }
        [IsSave]
        public bool IS_ACTIVE { get; set; }
    }
}
