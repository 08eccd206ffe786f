/*
 * Pairs an observable of double control states with a method that accepts a double value.
 */
using Dratanor.Oak.Core;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxDoubleSource
	{
		IObservable<IToolboxDoubleControlState> StateChangedFromSource { get; }

		void ChangeStateFromTarget(double value);
	}
}
