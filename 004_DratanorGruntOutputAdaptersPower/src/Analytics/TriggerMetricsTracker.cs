/*
 * Wraps another metrics tracker. For action and command metrics it also raises an
 * ActionMetricTrigger on the application state manager, and it forwards every event to the inner
 * tracker. Triggers run on the dispatcher captured at construction, at application-idle priority.
 * SendEvent completes only after both the trigger dispatch and the inner send have finished.
 */
using System;
using System.Windows.Threading;
using Dratanor.Analytics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;

public sealed class TriggerMetricsTracker : IMetricsTracker
{
    private readonly IApplicationStateManager _applicationStateManager;
    private readonly Dispatcher _dispatcher;
    private readonly IMetricsTracker _inner;

    public TriggerMetricsTracker(IApplicationStateManager applicationStateManager, IMetricsTracker inner)
    {
        _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
        _inner = inner ?? throw new ArgumentNullException(nameof(inner));
        // Captures the dispatcher of the constructing thread, so triggers run on that thread
        // whichever thread calls SendEvent.
        _dispatcher = Dispatcher.CurrentDispatcher;
    }

    private async Task DispatchTrigger(Guid eventTypeId, IImmutableDictionary<string, string> triggerValues)
    {
        await _dispatcher.InvokeAsync(() =>
        {
            _applicationStateManager.Trigger(new ActionMetricTrigger(eventTypeId), DateTime.UtcNow, triggerValues);
        }, DispatcherPriority.ApplicationIdle);
    }

    private IEnumerable<Task> SendEventTasks(IMetricsData metricsData)
    {
        if (metricsData is ActionMetricData actionMetricData)
        {
            // Action metrics carry no observations, so their trigger gets an empty value map.
            yield return DispatchTrigger(actionMetricData.Action, ImmutableDictionary<string, string>.Empty);
        }
        else if (metricsData is CommandMetricData commandMetricData)
        {
            yield return DispatchTrigger(commandMetricData.EventTypeId, commandMetricData.Observations);
        }
        // This is reached for every metrics type, including ones that raise no trigger, so the
        // inner tracker always receives the event.
        yield return _inner.SendEvent(metricsData);
    }

    public Task SendEvent(IMetricsData metricsData)
    {
        // WhenAll enumerates the iterator, which starts the trigger dispatch before the inner
        // send; a fault in either faults the returned task.
        return Task.WhenAll(SendEventTasks(metricsData));
    }
}
