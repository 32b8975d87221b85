/*
 * Account flows keyed by app id. Every network call returns BaseResult<bool>, and LogoutAsync's
 * forceLogout defaults to false. GetUser may return null, so check before use.
 */
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Results.Base;

namespace IxmeZa.Core.Managers
{
    public interface IAuthManager
    {
        Task<BaseResult<bool>> LoginAsync(string email, string password, string appId, int sourceId);
        Task<BaseResult<bool>> RegisterAsync(string password, string refercode, string appId);
        Task<BaseResult<bool>> VerifyEmailAsync(string email, string appId);
        Task<BaseResult<bool>> LogoutAsync(string appId, bool forceLogout = false);
        Task<BaseResult<bool>> CheckSessionAsync(string appId);
        void InitUser(string appId);
        User? GetUser(string appId);
        void UpdateUser(User user, string appId);
    }
}
