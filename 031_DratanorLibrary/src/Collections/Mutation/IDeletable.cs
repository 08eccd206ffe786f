/*
 * Pairs a Delete operation with a Deleted event for listeners to subscribe to.
 */
using System;
using Dratanor.Events;

namespace Dratanor.Library.Collections.Mutation;

public interface IDeletable
{
    IEvent<object, EventArgs> Deleted { get; }
    void Delete();
}
