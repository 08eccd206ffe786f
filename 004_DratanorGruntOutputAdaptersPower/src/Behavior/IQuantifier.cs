/*
 * Exposes a current integer quantity and an observable that reports the new value whenever the
 * quantity changes.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Storage;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public interface IQuantifier
{
    IObservable<int> QuantityChanged { get; }
    int              Quantity        { get; }
}
