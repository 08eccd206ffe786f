/*
 * Exercises Pipeline. A Pipeline resolves each pushed input through an IProcess, keeps the last
 * input and result, and forwards results to subscribed observers. The tests cover Preview,
 * Suspend, the effect of disposing a subscription, and chaining with CompositeProcess. Upper
 * records each input it resolves, and Recorder collects what subscribers receive.
 */
using Dratanor.Oak.Core.Processes;
using Xunit;

namespace Dratanor.Tests.OakCore.Data;

public sealed class PipelineTests
{
    private sealed record Text(string Value);

    /// <summary>
    /// Records every input it resolves, so a test can see how many times the pipeline ran the
    /// process and with which inputs.
    /// </summary>
    private sealed class Upper : IProcess<Text, Text>
    {
        public List<string> Resolved { get; } = [];

        public Text Resolve(Text input)
        {
            Resolved.Add(input.Value);
            return new Text(input.Value.ToUpperInvariant());
        }
    }

    private sealed class Exclaim : IProcess<Text, Text>
    {
        public Text Resolve(Text input) => new(input.Value + "!");
    }

    private sealed class Recorder : IObserver<Text>
    {
        public List<string> Seen { get; } = [];
        public void OnCompleted() { }
        /// <summary>
        /// Rethrowing turns any error the pipeline reports into a test failure.
        /// </summary>
        public void OnError(Exception error) => throw error;
        public void OnNext(Text value) => Seen.Add(value.Value);
    }

    [Fact]
    public void A_pushed_input_is_resolved_and_reaches_every_subscriber()
    {
        // The initial input is resolved as well: the subscriber below receives A without any push.
        var pipeline = new Pipeline<Text, Text>(new Upper(), new Text("a"));
        var recorder = new Recorder();

        using (pipeline.Subscribe(recorder))
        {
            // A preview resolves without storing or broadcasting the result.
            Assert.Equal("B", pipeline.Preview(new Text("b")).Value);
            pipeline.Push(new Text("c"));
        }
        pipeline.Push(new Text("d"));

        // A arrives with the subscription and C arrives from the push. D never reaches the
        // recorder because it was pushed after the subscription was disposed, yet it still becomes
        // the last result.
        Assert.Equal(["A", "C"], recorder.Seen);
        Assert.Equal("D", pipeline.LastResult.Value);
        Assert.Equal("d", pipeline.LastInput.Value);
    }

    [Fact]
    public void Inputs_pushed_while_suspended_are_resolved_once_with_the_latest_on_resume()
    {
        var process = new Upper();
        var pipeline = new Pipeline<Text, Text>(process, new Text("a"));
        var recorder = new Recorder();
        pipeline.Subscribe(recorder);

        // While suspended, pushes are held back, so LastResult still shows A until the scope ends.
        using (pipeline.Suspend())
        {
            pipeline.Push(new Text("b"));
            pipeline.Push(new Text("c"));
            Assert.Equal("A", pipeline.LastResult.Value);
        }

        // b is never resolved: on resume only the latest pending input, c, runs. The process
        // therefore sees two inputs in all, and subscribers receive two results.
        Assert.Equal(["a", "c"], process.Resolved);
        Assert.Equal(["A", "C"], recorder.Seen);
    }

    [Fact]
    public void A_composed_process_feeds_the_first_result_to_the_second()
    {
        // Upper runs first and Exclaim second, so hi becomes HI and then HI!.
        var composed = CompositeProcess.Compose<Text, Text, Text>(new Upper(), new Exclaim());

        Assert.Equal("HI!", composed.Resolve(new Text("hi")).Value);
    }
}
