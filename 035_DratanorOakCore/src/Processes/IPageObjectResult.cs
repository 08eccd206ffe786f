/*
 * Base contract for page object results: the page object plus an immutable list of warnings, with
 * data equality through IDataEquatable.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Processes;

public interface IPageObjectResult : IDataEquatable<IPageObjectResult>
{
    IPageObject PageObject { get; }
    ImmutableList<IPageObjectNotification> Warnings { get; }
}
