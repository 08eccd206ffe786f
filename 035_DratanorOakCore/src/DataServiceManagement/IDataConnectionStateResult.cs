/*
 * Pairs a connection state with the exceptions collected for it, and lets the caller cancel the
 * work behind it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Commons.Diagnostics.Attributes;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IDataConnectionStateResult
{
    DataConnectionState DataConnectionState { get; }
    IEnumerable<Exception> Exceptions { get; }

    void Cancel();
}
