/*
 * Pairs a number-format toolbox editor state with an optional numeric preview value, held together
 * as one immutable record.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

public record ToolboxNumberFormatSourceState(IToolboxEditorState<INumberFormatValue> ToolboxState, double? PreviewValue);
