/*
 * Plain data shapes for a login exchange: a request with credentials and a database name, and a
 * response with a success flag, message, token and optional user information. The last class pairs
 * a success flag and message with a list of M_USER_FILES.
 */
using System.Collections.Generic;

namespace jalleNor.Model
{
    public class UserLoginRequest
    {
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public string? DBName { get; set; }
    }
    public class UserLoginResponse
    {
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
        public UserLoginInformation? data { get; set; }
        public string? Token { get; set; }
    }
    public class UserLoginInformation
    {
        public string? UserID { get; set; }
        public string? UserName { get; set; }
        public string? Role { get; set; }
        public string? DBName { get; set; }
    }
    public class GET_USER_CALLRESPONSE
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public List<M_USER_FILES> USER_API_LOGs { get; set; }
    }
}
