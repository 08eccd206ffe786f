using Dratanor.Oak.Core.SyntaxStructure;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources {
	/// <summary>
	/// Represents the state information for a toolbox number format value editor, including the current editor
	/// state and an optional preview value.
	/// </summary>
	/// <param name="State">
	/// The current state of the toolbox editor for INumberFormatValue. Represents editor information for the number
	/// format value being modified or queried.
	/// </param>
	/// <param name="PreviewValue">
	/// An optional value representing the preview of how the number format will appear. If null, no preview value is
	/// set.
	/// </param>
	public sealed record ToolboxNumberFormatValueSourceState(IToolboxEditorState<INumberFormatValue> State, double? PreviewValue);

}
