/*
 * Forwards each data call of the app, unchanged, to the IParseHelper it was built with, which
 * keeps the shared code apart from the platform's Parse code. DBManager keeps no state besides
 * that helper. It adds no checks, caching or error handling, so each method's task, result and
 * exceptions are the helper's own.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Travel.Database;
using Travel.Model;

namespace Travel
{
    /// <summary>The app's entry to the Parse store: every call goes to the platform's IParseHelper.</summary>
    public class DBManager
    {
        readonly IParseHelper parseHelper;

        public DBManager(IParseHelper parseHelper)
        {
            this.parseHelper = parseHelper;
        }

        public Task<List<Configs>> getConfigAsync() => parseHelper.getConfigAsync();
        public Task<bool> UpdateUserLocationAsync(string UserID, string lan, string longt) => parseHelper.UpdateUserLocationAsync(UserID, lan, longt);
        public Task<List<GetOrderOUTData>> DriverRequestAsync(string UserID) => parseHelper.DriverRequestAsync(UserID);
        public Task<bool> AddUserAsync(UserLoginInfoData obj) => parseHelper.AddUserAsync(obj);
        public Task<List<CarsData>> getOnlineMotorListAsync() => parseHelper.getOnlineMotorListAsync();
        public Task<UserLoginInfoData> GetUserInfoAsync(string username, string password) => parseHelper.GetUserInfoAsync(username, password);
        public Task<bool> updateUsername(string UserID, string username) => parseHelper.updateUsername(UserID, username);
        /// <summary>
        /// DBManager declares its own defaults, which match the interface's. A caller that leaves
        /// the last two arguments out passes false and an empty string on to the helper.
        /// </summary>
        public Task<int> UpdateRequestStatusAsync(string ObjectID, string statusID, bool UpdatestatusOnly = false, string userIamge = "") => parseHelper.UpdateRequestStatusAsync(ObjectID, statusID, UpdatestatusOnly, userIamge);
        public Task<string> NewRequestAsync(GetOrderOUTData obj) => parseHelper.NewRequestAsync(obj);
    }
}
