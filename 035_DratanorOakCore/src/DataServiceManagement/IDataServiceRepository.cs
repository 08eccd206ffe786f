/*
 * Holds data service results as a snapshot and as a stream of arrays; it is IDisposable, so its
 * owner must dispose it.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

[SystemModel]
public interface IDataServiceRepository : IDisposable
{
    ImmutableArray<IDataServiceResult> DataServiceResults { get; }
    IObservable<ImmutableArray<IDataServiceResult>> OnNewDataServiceResults();
}
