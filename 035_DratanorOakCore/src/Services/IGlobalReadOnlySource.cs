/*
 * Holds a read-only flag that can be set, read directly or observed.
 */
namespace Dratanor.Oak.Core.Services;

public interface IGlobalReadOnlySource
{
    bool IsReadOnly { get; }
    IObservable<bool> IsReadOnlyObservable { get; }

    void SetReadOnly(bool isReadOnly);
}
