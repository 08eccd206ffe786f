/*
 * Factory helpers that build either kind of composite process and let the compiler infer the type
 * arguments from the processes passed in.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes;

public static class CompositeProcess
{
	public static CompositeProcess<TInput, TIntermediary, TOutput> Compose<TInput, TIntermediary, TOutput>(
		IProcess<TInput, TIntermediary> process1,
		IProcess<TIntermediary, TOutput> process2)
		where TInput : class
		where TIntermediary : class
		where TOutput : class
	{
		return new(process1, process2);
	}
	
	public static CompositeProcess<T> Create<T>(IEnumerable<IProcess<T, T>> processes)
		where T : class
	{
		// The sequence is copied into an immutable array, so later changes to the source do not
		// affect the composite.
		return new(processes.ToImmutableArray());
	}

	/// <summary>
	/// A params overload, so callers can list the processes directly.
	/// </summary>
	public static CompositeProcess<T> Create<T>(params ImmutableArray<IProcess<T, T>> processes)
		where T : class
	{
		return new(processes);
	}
}
