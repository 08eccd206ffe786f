/*
 * Exposes six mouse inputs as observables, so callers subscribe to streams of wrapped events
 * rather than attaching handlers directly.
 */
using System;

namespace Dratanor.Input
{
	public interface IMouseEventAdapter
	{
		IObservable<MouseEvent> MouseLeave();

		IObservable<MouseButtonEvent> MouseLeftButtonDown();

		IObservable<MouseButtonEvent> MouseLeftButtonUp();

		IObservable<MouseEvent> MouseMove();

		IObservable<MouseButtonEvent> MouseRightButtonDown();

		IObservable<MouseButtonEvent> MouseRightButtonUp();
	}
}
