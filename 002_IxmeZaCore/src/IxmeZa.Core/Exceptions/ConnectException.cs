/*
 * An Exception subclass that carries only a message string.
 */
namespace IxmeZa.Core.Exceptions;

public class ConnectException : Exception
{
    public ConnectException(string message) : base(message) { }
}
