using System.Collections.Generic;
using System.Threading.Tasks;
using Travel.Model;

namespace Travel.Database
{
    /// <summary>The Parse store the app keeps its customers, cars, configs and requests in; the platform head implements it.</summary>
    public interface IParseHelper
    {
        Task<List<Configs>> getConfigAsync();
        Task<bool> UpdateUserLocationAsync(string UserID, string lan, string longt);
        Task<List<GetOrderOUTData>> DriverRequestAsync(string UserID);
        Task<bool> AddUserAsync(UserLoginInfoData obj);
        Task<List<CarsData>> getOnlineMotorListAsync();
        Task<UserLoginInfoData> GetUserInfoAsync(string username, string password);
        Task<bool> updateUsername(string UserID, string username);
        Task<int> UpdateRequestStatusAsync(string ObjectID, string statusID, bool UpdatestatusOnly = false, string userIamge = "");
        Task<string> NewRequestAsync(GetOrderOUTData obj);
    }
}
