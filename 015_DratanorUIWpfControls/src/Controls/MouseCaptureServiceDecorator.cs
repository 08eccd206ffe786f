/*
 * A decorator that owns a MouseCaptureService for itself and ties it to the element's events. When
 * the service raises CaptureReleased, the decorator raises its own CaptureReleased and then the
 * FocusGiveAway.DeactivateEvent routed event from itself. A mouse button press reaching the
 * decorator asks the service to release capture. EstablishCapture forwards to the service.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Events.Natives;
using Dratanor.Library;
using Dratanor.UI.Behaviours;

namespace Dratanor.UI.WpfControls.Controls {
  public sealed class MouseCaptureServiceDecorator : Decorator {
    public MouseCaptureServiceDecorator(CaptureMode captureMode) {
      _mouseService = new MouseCaptureService<Decorator>(this, captureMode, true);
      _listener.SubscribeStrong<IMouseCaptureService, EventArgs>(_mouseService.CaptureReleased, MouseServiceOnCaptureReleased);

      // Adapts the routed MouseDown event to an IEvent so the listener can hold a strong
      // subscription to it.
      var mouseButtonEvent =
        new NativeMouseButtonEvent<Decorator>(e => MouseDown += e, e => MouseDown -= e);
      _listener.SubscribeStrong((IEvent<Decorator, MouseEventArgs>)mouseButtonEvent, OnMouseDownHandler);
    }

    public IEvent<MouseCaptureServiceDecorator, EventArgs> CaptureReleased => _captureReleased.Get();

    private void MouseServiceOnCaptureReleased(IMouseCaptureService sender, EventArgs args) {
      _captureReleased.Raise(this, EventArgs.Empty);
      RaiseEvent(new RoutedEventArgs(FocusGiveAway.DeactivateEvent));
    }

    private void OnMouseDownHandler(Decorator sender, MouseEventArgs args) { _mouseService.ReleaseCapture(); }

    public void EstablishCapture() { _mouseService.EstablishCapture(); }

    private readonly MouseCaptureService<Decorator> _mouseService;
    private EventSource<MouseCaptureServiceDecorator, EventArgs> _captureReleased;
    private EventListener _listener;
  }
}
