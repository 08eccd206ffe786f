/*
 * Streams the gateway's open state as booleans when it changes.
 */
using System;

namespace Dratanor.Oak.Core.DataConnections;

public interface IAutoFetchGateway
{
    IObservable<Boolean> OpenChanged();
}
