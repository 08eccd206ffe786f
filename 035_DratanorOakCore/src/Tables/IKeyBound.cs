/*
 * Exposes a data key and an event named for changes to that key.
 */
using Dratanor.Events;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Tables;

public interface IKeyBound
{
    Key DataKey { get; }
    IEvent<IKeyBound, EventArgs> DataKeyChanged { get; }
}
