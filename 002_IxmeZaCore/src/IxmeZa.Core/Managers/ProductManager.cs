/*
 * Turns the app's language into a culture name and asks the product service for a product URL,
 * handing it a fixed try count.
 */
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Services;

namespace IxmeZa.Core.Managers
{
    public sealed class ProductManager : IProductManager
    {
        private readonly IProductService _productService;

        public ProductManager(IProductService productService)
        {
            _productService = productService ?? throw new ArgumentNullException(nameof(productService));
        }

        public async Task<BaseResult<string>> GetProductUrlAsync(string appId, string externalToken, LanguageEnum language)
        {
            // Only zh_Hans and en_US are mapped explicitly; any other LanguageEnum value falls
            // back to zh-CN.
            var culture = language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            // Passed to the service as is.
            const int maxTryCount = 10;
            return await _productService.GetProductUrlAsync(appId, externalToken, culture, maxTryCount);
        }
    }
}
