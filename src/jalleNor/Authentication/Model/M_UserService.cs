/*
 * Reads user records through ISqlDataAccess. Each method catches its own exceptions, stores the
 * message in errMsg and returns a fallback value instead of throwing. Callers therefore have to
 * check errMsg to tell a failure from an empty result.
 */
using DataAccessLib;
using jalleNor.Model;
using valbemexDataAccessLib.M_Model;
using System.Threading.Tasks;

namespace jalleNor.Authentication.Model
{
    public class M_UserService
    {
        M_USER? _User;
        private readonly ISqlDataAccess _db;
        public string errMsg = string.Empty;
        public string cnnStr = string.Empty;

        public M_UserService(ISqlDataAccess db)
        {
            _db = db;
        }

        public async Task<int> NoOfUser()
        {
            string sql = "SELECT Count(1) As Tot FROM @MAIN.[M_USER]";
            try
            {
                cnnStr = _db.SqlConnectionName + ":" + sql;
                return await _db.ExecScalerAsync<int>(sql, null);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + "</br>" + sql + "</br>" + _db.SqlConnectionName;
                // An empty table also returns zero, so only errMsg separates that case from a
                // failed query.
                return 0;
            }
        }

        public async Task<M_USER?> GetByUserName(string userName)
        {
            string sql;

            try
            {
                // The LEFT JOIN keeps users whose ROLL_ID has no USER_ROLL entry, and for them
                // Role stays null. The name is passed as the @USER_NAME parameter, not
                // concatenated into the SQL.
                sql = "SELECT U.*, SL.STD_VALUE [Role] FROM @MAIN.[M_USER] U " +
                      " LEFT JOIN @MAIN.M_STD_LIST SL ON U.ROLL_ID = SL.STD_ID AND SL.LIST_NAME = 'USER_ROLL' " +
                      " WHERE U.USER_NAME = @USER_NAME";
                List<M_USER>? userList = await _db.LoadDataAsync<M_USER>(sql, new { USER_NAME = userName });

                if (userList.Count > 0)
                {
                    _User = userList[0];
                }
                else
                {
                    // An unknown name returns a blank user with ID 0 rather than null, because
                    // null is returned only when the query throws.
                    _User = new M_USER();
                }

                return _User;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }
    }
}
