/*
 * An Exception subclass that carries only a message string.
 */
namespace IxmeZa.Core.Exceptions
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }
    }
}
