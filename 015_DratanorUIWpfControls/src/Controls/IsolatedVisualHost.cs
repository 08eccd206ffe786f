/*
 * Hosts content that is built and rendered on a separate dispatcher thread. The constructor queues
 * CreateAndShowContent on that dispatcher, which creates an IsolatedPresentationSource bound to a
 * shared HostVisual and sets the created content as its root. The calling thread blocks on an
 * event until that work finishes. The HostVisual is this element's only visual and logical child,
 * and the content's measured size becomes this element's measured size. Exit disposes the source
 * on its own dispatcher.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Dratanor.UI.WpfControls.Controls {
  public sealed class IsolatedVisualHost : FrameworkElement {
    private readonly HostVisual _hostVisual;
    private readonly Dispatcher _renderingDispatcher;
    private readonly IsolatedPresentationSource _source;
    private Size _desiredSize;

    public IsolatedVisualHost(Dispatcher renderingDispatcher, CreateContentFunction createContent) {
      _renderingDispatcher = renderingDispatcher ?? throw new ArgumentNullException(nameof(renderingDispatcher));
      // Blocking this thread on work queued to its own dispatcher could never complete, so the
      // current dispatcher is rejected.
      if (renderingDispatcher == Dispatcher.CurrentDispatcher)
        throw new InvalidOperationException(
            "This class only supports using a separate dispatcher. Using the current dispatcher *will* result in a deadlock and is not allowed.");

      _hostVisual = new HostVisual();

      var dispatcherWaitEvent = new AutoResetEvent(false);
      IsolatedPresentationSource isolatedSource = null;
      // Send is the highest dispatcher priority, so the content is created ahead of other queued
      // work. If createContent throws, the event is never set, the wait below times out, and the
      // host keeps no source and a 0x0 size.
      _renderingDispatcher.BeginInvoke(() => CreateAndShowContent(_hostVisual, dispatcherWaitEvent, createContent, out isolatedSource),
          DispatcherPriority.Send);

      // await the on-dispatcher operation to complete but time out after 1.5 second to
      // avoid blocking the UI thread for too long when the dispatcher doesn't crank. We can
      // not use async/await to handle this any better since we need to complete the construction before
      // this returns.
      if (dispatcherWaitEvent.WaitOne(1500)) {
        _source = isolatedSource ?? throw new InvalidOperationException("The required isolated presentation source was not initialized while creating content");
        _desiredSize = _source.DesiredSize;
      } else
        _source = null;
    }

    protected override IEnumerator LogicalChildren {
      get { yield return _hostVisual; }
    }

    protected override int VisualChildrenCount {
      get {
        return 1;
      }
    }

    private static void CreateAndShowContent(HostVisual hostVisual, AutoResetEvent sync, CreateContentFunction createContent,
      out IsolatedPresentationSource source) {
      if (hostVisual == null) {
        throw new ArgumentNullException(nameof(hostVisual));
      }
      if (sync == null) {
        throw new ArgumentNullException(nameof(sync));
      }
      if (createContent == null) {
        throw new ArgumentNullException(nameof(createContent));
      }
      source = new IsolatedPresentationSource(hostVisual);
      source.RootVisual = createContent();
      // Signalled last, so the out value is assigned before the waiting constructor reads it.
      sync.Set();
    }

    public void Exit() {
      // Runs on the rendering dispatcher, where the source was created. The null check covers a
      // constructor whose wait timed out.
      _renderingDispatcher.BeginInvoke(() => _source?.Dispose(), DispatcherPriority.Send);
    }

    protected override Visual GetVisualChild(int index) {
      return index == 0 ? _hostVisual : throw new IndexOutOfRangeException(nameof(index));
    }

    protected override Size MeasureOverride(Size availableSize) {
      return _desiredSize;
    }
  }

  public delegate Visual CreateContentFunction();
}
