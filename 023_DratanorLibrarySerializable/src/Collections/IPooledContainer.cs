/*
 * Contract for a container that can be attached to a value and later detached.
 */
namespace Dratanor.Library.Serializable.Collections;

public interface IPooledContainer<in T>
{
    void Attach(T value);
    void Detach();
}
