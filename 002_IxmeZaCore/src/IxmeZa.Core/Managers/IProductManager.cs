/*
 * Language is a LanguageEnum here, but a string on IProductService.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Results.Base;

namespace IxmeZa.Core.Managers
{
    public interface IProductManager
    {
        Task<BaseResult<string>> GetProductUrlAsync(string appId, string externalToken, LanguageEnum language);
    }
}
