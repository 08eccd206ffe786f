/*
 * Supplies successive keys; out T lets a derived-key generator serve as a base-key one.
 */
namespace Dratanor.Oak.Core.Cloning;

public interface IUniqueKeyGenerator<out T>
{
    T GetNext();
}
