/*
 * Forwards every observer call to a wrapped Rx subject and tracks how many subscriptions made
 * through this wrapper are still active.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace Dratanor.Library.Reactive;

public sealed class CountSubject<T> : ISubject<T>
{
    private readonly SubjectBase<T> _coreSubject;
    private int _count;

    public CountSubject(SubjectBase<T> coreSubject)
    {
        _coreSubject = coreSubject;
    }

    public int Count => _count;

    public void Dispose()
    {
        _coreSubject.Dispose();
    }

    public void OnCompleted()
    {
        _coreSubject.OnCompleted();
    }

    public void OnError(Exception error)
    {
        _coreSubject.OnError(error);
    }

    public void OnNext(T value)
    {
        _coreSubject.OnNext(value);
    }

    public IDisposable Subscribe(IObserver<T> observer)
    {
        IDisposable coreSubscription = _coreSubject.Subscribe(observer);

        // The count rises only after the inner Subscribe succeeds. Disposing the returned handle
        // removes both the inner subscription and this increment.
        _count += 1;

        return StableCompositeDisposable.Create(
            coreSubscription,
            Disposable.Create(() => _count -= 1)
        );
    }
}
