/*
 * Turns the WPF mouse events of one input element into Rx observables of MouseEvent and
 * MouseButtonEvent. Each method builds an observable with FromEventPattern, which attaches a
 * handler to the element on subscription and detaches it when subscriptions end. Select wraps each
 * raised event, passing delegates that read position and read or write Handled on the original
 * event args.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;

namespace Dratanor.Input
{
	public sealed class MouseEventAdapter : IMouseEventAdapter
	{
		/// <summary>
		/// The element is only stored; each method call returns a new observable over it.
		/// </summary>
		public MouseEventAdapter(IInputElement inputElement)
		{
			_inputElement = inputElement;
		}

		public IObservable<MouseEvent> MouseLeave()
		{
			// Nothing is attached to the element until something subscribes; the second lambda
			// removes the handler.
			var observable = Observable
				.FromEventPattern<MouseEventHandler, MouseEventArgs>(
					e => _inputElement.MouseLeave += e,
					e => _inputElement.MouseLeave -= e);

			// The lambdas capture x, so Handled reads and writes reach these event args even after
			// the wrapper is passed on; GetPosition is bound as a method group to the same args.
			return observable.Select(x =>
				new MouseEvent(_inputElement,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		public IObservable<MouseButtonEvent> MouseLeftButtonDown()
		{
			var observable = Observable
				.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
					e => _inputElement.MouseLeftButtonDown += e,
					e => _inputElement.MouseLeftButtonDown -= e);

			// ClickCount is copied when the event is wrapped, unlike position and Handled, which
			// stay live through the args.
			return observable.Select(x =>
				new MouseButtonEvent(_inputElement,
					x.EventArgs.ClickCount,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		public IObservable<MouseButtonEvent> MouseLeftButtonUp()
		{
			var observable = Observable
				.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
					e => _inputElement.MouseLeftButtonUp += e,
					e => _inputElement.MouseLeftButtonUp -= e);

			return observable.Select(x =>
				new MouseButtonEvent(_inputElement,
					x.EventArgs.ClickCount,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		public IObservable<MouseEvent> MouseMove()
		{
			var observable = Observable
				.FromEventPattern<MouseEventHandler, MouseEventArgs>(
					e => _inputElement.MouseMove += e,
					e => _inputElement.MouseMove -= e);

			return observable.Select(x =>
				new MouseEvent(_inputElement,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		public IObservable<MouseButtonEvent> MouseRightButtonDown()
		{
			var observable = Observable
				.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
					e => _inputElement.MouseRightButtonDown += e,
					e => _inputElement.MouseRightButtonDown -= e);

			return observable.Select(x =>
				new MouseButtonEvent(_inputElement,
					x.EventArgs.ClickCount,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		public IObservable<MouseButtonEvent> MouseRightButtonUp()
		{
			var observable = Observable
				.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
					e => _inputElement.MouseRightButtonUp += e,
					e => _inputElement.MouseRightButtonUp -= e);

			return observable.Select(x =>
				new MouseButtonEvent(_inputElement,
					x.EventArgs.ClickCount,
					x.EventArgs.GetPosition,
					() => x.EventArgs.Handled,
					v => x.EventArgs.Handled = v));
		}

		private readonly IInputElement _inputElement;
	}
}
