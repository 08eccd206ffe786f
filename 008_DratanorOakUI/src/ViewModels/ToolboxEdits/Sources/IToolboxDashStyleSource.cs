/*
 * Pairs an observable of Line editor states with a method that accepts a Line value.
 */
using Dratanor.Oak.Core;
using Dratanor.Elements.Primitives;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
	public interface IToolboxDashStyleSource
	{
		IObservable<IToolboxEditorState<Line>> StateChangedFromSource { get; }

		void ChangeStateFromTarget(Line value);
	}
}
