/*
 * Carries one mouse event without button data, such as a move or leave; it holds no state beyond
 * Root and reaches position and Handled through its delegates.
 */
using System;
using System.Windows;

namespace Dratanor.Input
{
	public class MouseEvent
	{
		public MouseEvent(IInputElement root, Func<IInputElement, Point> getPosition, Func<bool> getHandled, Action<bool> setHandled)
		{
			Root = root;

			_getPosition = getPosition;
			_getHandled = getHandled;
			_setHandled = setHandled;
		}

		public bool Handled
		{
			set => _setHandled(value);
			get => _getHandled();
		}

		public IInputElement Root { get; }

		/// <summary>
		/// Without an argument, position is measured relative to Root, the element passed at
		/// construction.
		/// </summary>
		public Point GetPosition() => _getPosition(Root);

		public Point GetPosition(IInputElement relativeTo) => _getPosition(relativeTo);


		private readonly Func<bool> _getHandled;
		private readonly Func<IInputElement, Point> _getPosition;
		private readonly Action<bool> _setHandled;
	}
}
