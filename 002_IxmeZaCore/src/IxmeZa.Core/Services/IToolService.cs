/*
 * Gets the latest app version info for an app id and language.
 */
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.Services
{
    public interface IToolService
    {
        Task<BaseResult<UpdateVersionInfo>> GetLatestAppVersionAsync(
            string appId,
            string language,
            int cancellationTokenSec);
    }
}
