/*
 * Takes the same INumberFormatValue input as the number format contract, but its stream emits
 * ToolboxNumberFormatValueSourceState instead.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.SyntaxStructure;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxNumberFormatValueSource
	{
		IObservable<ToolboxNumberFormatValueSourceState> StateChangedFromSource { get; }

		void ChangeStateFromTarget(INumberFormatValue numberFormatValue);
	}
}
