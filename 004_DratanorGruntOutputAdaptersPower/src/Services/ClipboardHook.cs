/*
 * Turns a connectable clipboard event stream into a throttled change signal. The constructor
 * builds ClipboardChanged from the hook's events, but nothing flows until Preload connects the
 * underlying source, and Dispose tears that connection down.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library;
using Dratanor.ManagedWin32;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public sealed class ClipboardHook : IClipboardHook, IPreloadable, IDisposable
    {
        private readonly IObservable<Unit> _clipboardChangedObservable;
        private readonly IConnectableObservable<ClipboardEvent> _clipboardHookObservable;
        private readonly SerialDisposable _connection;

        public ClipboardHook(IClipboardHookObservable clipboardHookObservable, IScheduler scheduler)
        {
            _clipboardHookObservable = clipboardHookObservable ?? throw new ArgumentNullException(nameof (clipboardHookObservable));
            if (scheduler == null)
                throw new ArgumentNullException(nameof (scheduler));
            _connection = new SerialDisposable();
            // Throttle emits only after 40 ms with no further clipboard event, so a burst of
            // events 10 ms apart yields one Unit, 40 ms after the last one.
            _clipboardChangedObservable = Observable.Throttle(_clipboardHookObservable.Select(x => Unit.Default), TimeSpan.FromMilliseconds(40.0), scheduler);
        }

        public IObservable<Unit> ClipboardChanged => _clipboardChangedObservable;

        public void Dispose()
        {
            _connection.Dispose();
        }

        public Task Preload(CancellationToken cancellationToken)
        {
            // Assigning to the SerialDisposable disposes any earlier connection, so calling
            // Preload again still leaves only one live connection.
            _connection.Disposable = _clipboardHookObservable.Connect();
            return Task.CompletedTask;
        }
    }
}
