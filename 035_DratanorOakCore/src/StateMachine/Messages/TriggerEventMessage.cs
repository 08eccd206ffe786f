/*
 * Message that passes its trigger, timestamp and string values unchanged to
 * ApplicationStateFunctions.TriggerEvent, which produces both the new state and the effect.
 * TimeLicenseMessage uses the same call for its daily trigger, with an empty value map.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models.UserGuide;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Messages;

public sealed class TriggerEventMessage : IApplicationMessage
{
    public TriggerEventMessage(ITrigger trigger, DateTime timestamp, IImmutableDictionary<string, string> triggerValues)
    {
        Trigger = trigger;
        Timestamp = timestamp;
        TriggerValues = triggerValues;
    }

    public DateTime Timestamp { get; }
    public ITrigger Trigger { get; }
    public IImmutableDictionary<string, string> TriggerValues { get; }

    public (ApplicationState newState, IStateMachineEffect effect) Update(ApplicationState state)
    {
        return ApplicationStateFunctions.TriggerEvent(state, Trigger, Timestamp, TriggerValues);
    }
}
