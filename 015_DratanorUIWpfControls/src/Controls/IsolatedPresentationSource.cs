/*
 * A PresentationSource whose composition target is a VisualTarget attached to a given HostVisual,
 * so a visual tree built on another dispatcher can render inside that HostVisual. Setting
 * RootVisual lays the new root out at its natural size and records that size in DesiredSize.
 * Dispose unregisters the source.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls.Controls {
  public class IsolatedPresentationSource : PresentationSource {

    public IsolatedPresentationSource(HostVisual hostVisual) {
      _visualTarget = new VisualTarget(hostVisual);
      // Registers this source with WPF so its root visual is treated as presented.
      AddSource();
    }

    public Size DesiredSize {
      get; private set;
    }

    public override bool IsDisposed {
      get { return _isDisposed; }
    }

    public override Visual RootVisual {
      get { return _visualTarget.RootVisual; }

      set {
        Visual oldRoot = _visualTarget.RootVisual;

        _visualTarget.RootVisual = value;

        RootChanged(oldRoot, value);

        if (value is UIElement rootVisual) {
          // Measuring with infinite space and arranging at the result gives the root's natural
          // size. A root that is not a UIElement has no layout and reports 0x0.
          rootVisual.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
          rootVisual.Arrange(new Rect(rootVisual.DesiredSize));
          DesiredSize = rootVisual.DesiredSize;
        } else {
          DesiredSize = new Size(0, 0);
        }
      }
    }

    internal void Dispose() {
      RemoveSource();
      _isDisposed = true;
    }

    protected override CompositionTarget GetCompositionTargetCore() {
      return _visualTarget;
    }

    private readonly VisualTarget _visualTarget;
    private bool _isDisposed;
  }
}
