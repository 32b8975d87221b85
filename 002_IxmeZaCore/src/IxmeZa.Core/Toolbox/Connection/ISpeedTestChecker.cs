/*
 * Speed test returning a decimal, run against a given Uri or without one.
 */
namespace IxmeZa.Core.Toolbox.Connection
{
    public interface ISpeedTestChecker
    {
        Task<decimal> CheckSpeedAsync(Uri uri);
        Task<decimal> CheckSpeedAsync();
    }
}
