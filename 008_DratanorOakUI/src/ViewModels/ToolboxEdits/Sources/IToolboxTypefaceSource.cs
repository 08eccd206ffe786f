/*
 * Pairs a stream of FontFamilyKey editor states with a method that accepts a FontFamilyKey.
 */
using Dratanor.Oak.Core;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxTypefaceSource
	{
		IObservable<IToolboxEditorState<FontFamilyKey>> StateChangedFromSource { get; }

		void ChangeStateFromTarget(FontFamilyKey fontFamilyKey);
	}
}
