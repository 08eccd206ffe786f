/*
 * Chains two processes of different types: the first turns the input into an intermediate value,
 * and the second turns that value into the output.
 */
namespace Dratanor.Oak.Core.Processes;

public sealed class CompositeProcess<TInput, TIntermediary, TOutput> : IProcess<TInput, TOutput>
	where TInput : class
	where TIntermediary : class
	where TOutput : class
{
	public CompositeProcess(IProcess<TInput, TIntermediary> process1, IProcess<TIntermediary, TOutput> process2)
	{
		InputProcess = process1;
		OutputProcess = process2;
	}

	public IProcess<TInput, TIntermediary> InputProcess { get; }
	public IProcess<TIntermediary, TOutput> OutputProcess { get; }

	public TOutput Resolve(TInput input)
	{
		// The order is fixed. The intermediate value exists only to feed the second process and is
		// not kept.
		TIntermediary intermediary = InputProcess.Resolve(input);
		TOutput output = OutputProcess.Resolve(intermediary);

		return output;
	}
}
