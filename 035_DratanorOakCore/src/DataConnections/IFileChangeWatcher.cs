/*
 * Emits Unit signals for changes to the file at a given path.
 */
using System;
using System.Reactive;

namespace Dratanor.Oak.Core.DataConnections;

public interface IFileChangeWatcher
{
    IObservable<Unit> FileChanged(String filePath);
}
