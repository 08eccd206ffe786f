/*
 * Runs a sequence of same-typed processes, feeding each one's output into the next.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes;

public sealed class CompositeProcess<T> : IProcess<T, T> where T : class
{
	public CompositeProcess(ImmutableArray<IProcess<T, T>> processes)
	{
		Processes = processes;
	}

	public ImmutableArray<IProcess<T, T>> Processes { get; }

	public T Resolve(T input)
	{
		foreach (IProcess<T, T> process in Processes)
		{
			// An empty array returns the input unchanged.
			input = process.Resolve(input);
		}
		return input;
	}
}
