/*
 * Exposes a settings-changed event; TSource is covariant and types the event's sender.
 */
using Dratanor.Events;

namespace Dratanor.Oak.Core.Tables;

public interface ISettingsProvider<out TSource>
{
    IEvent<TSource, EventArgs> SettingsChanged { get; }
}
