/*
 * Mirrors the fill color contract: a stream of color control states plus a method taking an
 * IColorPointer.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxFontColorSource
	{
		IObservable<IToolboxColorControlState> StateChangedFromSource { get; }

		void ChangeStateFromTarget(IColorPointer value);
	}
}
