/*
 * Returns servers as a string result. The parameter named cancellationToken is an int, and
 * frmIpUrl defaults to false.
 */
using IxmeZa.Core.Models.Results.Base;

namespace IxmeZa.Core.Services
{
    public interface IServerService
    {
        Task<BaseResult<string>> GetSubscribedServersAsync(
            string subscriptionUrl,
            string token,
            string region,
            int cancellationToken,
            bool frmIpUrl = false);
    }
}
