/*
 * Describes one label edit: its bounds, editor overrides, text style, initial state and initial
 * text, and the set operation for its content. SetUpdatedValue takes new text and answers with a
 * bool, IsUpdated is also a bool, and Command builds a handler from a given container.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Labeling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface ILabelEditOperation
    {
        LabelBoundary Bounds { get; }

        TextEditorOverrides EditorOverrides { get; }

        ILabelEditOperationInitialState InitialState { get; }

        Text InitialValue { get; }

        TextContentSetOperation SetOperation { get; }

        LabelEditTextStyle TextStyle { get; }

        IStatefulCommandHandler Command(IStatefulCommandHandlerContainer container);

        bool IsUpdated();

        bool SetUpdatedValue(Text value);
    }
}
