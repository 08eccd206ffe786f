/*
 * Immutable set of string key/value pairs; the private constructor leaves the Create methods as
 * the only way in, and WithValue returns a new instance while the original stays unchanged.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior;

public class CommandExecutionData
{
    public static CommandExecutionData Create()
    {
        return new CommandExecutionData(
            ImmutableDictionary<string, string>.Empty);
    }

    public static CommandExecutionData Create(
        params (string key, string value)[] values)
    {
        // A key repeated in values with a different value makes this throw.
        return new CommandExecutionData(
            values
                .ToImmutableDictionary(
                    x => x.key,
                    x => x.value));
    }

    private CommandExecutionData(
        IImmutableDictionary<string, string> values)
    {
        Values = values;
    }

    public IImmutableDictionary<string, string> Values { get; }

    public CommandExecutionData WithValue(string key, string value)
    {
        // As in Create, adding a key already present with a different value throws.
        return new CommandExecutionData(Values.Add(key, value));
    }
}
