/*
 * Fetches a product URL. Language is a plain string here and the timeout is an int.
 */
using IxmeZa.Core.Models.Results.Base;

namespace IxmeZa.Core.Services
{
    public interface IProductService
    {
        Task<BaseResult<string>> GetProductUrlAsync(
            string appId,
            string externalToken,
            string language,
            int cancellationTokenSec);
    }
}
