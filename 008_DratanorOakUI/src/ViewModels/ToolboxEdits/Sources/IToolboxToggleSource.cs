/*
 * Pairs a stream of toggle control states with a method that accepts the checked flag.
 */
using Dratanor.Oak.Core;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxToggleSource
	{
		IObservable<IToolboxToggleControlState> StateChangedFromSource { get; }

		void ChangeStateFromTarget(bool isChecked);
	}
}
