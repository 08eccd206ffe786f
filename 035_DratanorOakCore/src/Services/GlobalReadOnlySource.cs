/*
 * Holds one process-wide read-only flag, starting false, that callers read directly or observe;
 * subscribers receive the current value at once, then every later SetReadOnly call, repeats
 * included.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Dratanor.Oak.Core.Services;

public class GlobalReadOnlySource : IGlobalReadOnlySource {
    #region Fields

    private BehaviorSubject<bool> _isReadOnlySubject = new(false);

    #endregion

    #region IGlobalReadOnlySource Implementation

    public IObservable<bool> IsReadOnlyObservable => _isReadOnlySubject.AsObservable();

    public bool IsReadOnly => _isReadOnlySubject.Value;

    public void SetReadOnly(bool isReadOnly) {
        Console.WriteLine("GlobalReadOnlySource.SetReadOnly: {0}", isReadOnly);
        _isReadOnlySubject.OnNext(isReadOnly);
    }

    #endregion
}
