/*
 * Tracks page objects whose data came from connected data services, as a snapshot array and as a
 * stream of arrays, and cancels running fetches.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

[SystemModel]
public interface IConnectedDataServiceRepository
{
    /// <summary>
    /// Cancel and complete any running data fetches.
    /// </summary>
    void CancelAll();

    IObservable<ImmutableArray<IPageObjectDataServiceResult>> OnNewPageObjectDataServiceResults();

    ImmutableArray<IPageObjectDataServiceResult> PageObjectDataServiceResults();
}
