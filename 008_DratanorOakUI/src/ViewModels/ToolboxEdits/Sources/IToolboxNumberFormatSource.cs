/*
 * Pairs a stream of ToolboxNumberFormatSourceState with a method that takes an INumberFormatValue
 * as input.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxNumberFormatSource
	{
		IObservable<ToolboxNumberFormatSourceState> StateChangedFromSource { get; }

		void ChangeStateFromTarget(INumberFormatValue numberFormatValue);
	}
}
