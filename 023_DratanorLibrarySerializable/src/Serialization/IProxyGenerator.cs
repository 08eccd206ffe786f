/*
 * Turns an input value into a proxy result through one GenerateProxy call.
 */
namespace Dratanor.Library.Serializable.Serialization;

public interface IProxyGenerator<in T, out TResult>
{
    TResult GenerateProxy(T arg);
}
