using System.Reactive.Subjects;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The binders' writes to a presentation: run at once while it is editable, queued while it is not.
/// </summary>
public sealed class PresentationWriteBufferTests
{
    [Fact]
    public void A_write_queued_while_the_presentation_opens_read_only_waits_until_it_becomes_editable()
    {
        var states = new Subject<PresentationEditState>();
        using var buffer = new PresentationWriteBuffer(FakeHost.Create<IPresentation>(
            ("PresentationEditStateChanged", states)));
        var written = 0;

        buffer.Write(() => written++);
        states.OnNext(PresentationEditState.ReadOnly);
        Assert.Equal(0, written);

        states.OnNext(PresentationEditState.Editable);
        Assert.Equal(1, written);
    }
}
