/*
 * Outcome of a service call, built either from the API envelope or directly through the factory
 * methods.
 */
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.Models.Results.Base
{
    public class BaseResult<T>
    {
        public BaseResult()
        {
        }

        public BaseResult(CommonResponse<T> response)
        {
            // Success only when status is ok in any letter case, such as OK or Ok. Any other
            // status, including null, is a failure.
            Success = string.Equals(response.Status, "ok", StringComparison.OrdinalIgnoreCase);
            Message = response.Message;
            Data = response.Data;
            Timestamp = response.Timestamp;
        }

        public bool Success { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
        public long? Timestamp { get; set; }

        public static BaseResult<T> CreateSuccessResult(T data, string message = null) =>
            new() { Success = true, Data = data, Message = message };

        /// <summary>
        /// On failure, Data keeps its default and Timestamp stays null.
        /// </summary>
        public static BaseResult<T> CreateFailureResult(string message) =>
            new() { Success = false, Message = message };
    }
}
