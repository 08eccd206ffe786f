/*
 * Carries one mouse button press or release with its click count, reaching position and the
 * Handled flag only through delegates supplied at construction, so the event source itself stays
 * hidden.
 */
using System;
using System.Windows;

namespace Dratanor.Input
{
	public class MouseButtonEvent
	{
		public MouseButtonEvent(IInputElement root, int clickCount, Func<IInputElement, Point> getPosition, Func<bool> getHandled, Action<bool> setHandled)
		{
			Root = root;
			ClickCount = clickCount;

			_getPosition = getPosition;
			_getHandled = getHandled;
			_setHandled = setHandled;
		}

		public int ClickCount { get; }

		public bool Handled
		{
			// Nothing is stored here: setting writes through the supplied setter, and getting
			// reads the source's current value.
			set => _setHandled(value);
			get => _getHandled();
		}

		public IInputElement Root { get; }

		public Point GetPosition() => _getPosition(Root);

		public Point GetPosition(IInputElement relativeTo) => _getPosition(relativeTo);


		private readonly Func<bool> _getHandled;
		private readonly Func<IInputElement, Point> _getPosition;
		private readonly Action<bool> _setHandled;
	}
}
