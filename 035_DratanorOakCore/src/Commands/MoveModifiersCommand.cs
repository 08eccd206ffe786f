/*
 * Moves modifiers to a new index on a page object, optionally into a group. The command carries
 * only keys. The handler looks each key up through the result inspector and drops keys that find
 * no modifier. It then reverses the order and passes the list to a single move process.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

public sealed class MoveModifiersCommand(ImmutableArray<ModifierKey> modifierKeys, int index, ModifierKey? toGroup, PageObjectKey pageObjectKey)
{
    /// <summary>
    /// Overload that passes null as the target group.
    /// </summary>
    public MoveModifiersCommand(ImmutableArray<ModifierKey> modifierKeys, int index, PageObjectKey pageObjectKey)
        : this(modifierKeys, index, null, pageObjectKey)
    {
    }

    public int Index { get; } = index;
    public ImmutableArray<ModifierKey> ModifierKeys { get; } = modifierKeys;
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
    public ModifierKey? ToGroup { get; } = toGroup;
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<MoveModifiersCommand, ICommandContext>))]
[VisualizeProgress]
[TrackMetric("BB948A2A-C131-459B-B27B-AF89223FC85F")]
public sealed class MoveModifiersCommandHandler : ICommandHandler<MoveModifiersCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public MoveModifiersCommandHandler(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    public void Execute(MoveModifiersCommand command, ICommandContext ctx)
    {
        // Unknown keys are dropped before the reversal, so keys [A, B, C] with B not found reach
        // the move process as [C, A].
        var modifiers = command
            .ModifierKeys
            .Select(x => _resultInspector.FindModifier(x))
            .ExceptNulls()
            .Reverse()
            .ToImmutableArray();

        ctx.Run(new MoveModifierProcess(modifiers, command.Index, command.ToGroup, command.PageObjectKey));
    }
}
