/*
 * Handles adding a batch of modifiers from resource data to one page object. Execute builds an
 * add-modifiers process, giving it the resource data and the tag and modifier collection cloners.
 * It does not run that process directly: it wraps it in a change process targeting the modifiable
 * result of the page object with the command's key. The wrapper is then run on the context in a
 * single call.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ModifierProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("51038709-bcf1-4c78-8ed0-48e02c6e1019")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddModifiersCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddModifiersCommandHandler : ICommandHandler<AddModifiersCommand, ICommandContext>
{
    private readonly IUniqueCloner<ModifierCollection> _modifierCollectionCloner;

    private readonly IResultInspector _resultInspector;

    private readonly IUniqueCloner<Tag> _tagCloner;

    /// <summary>
    /// Dependencies are stored as given, with no null checks.
    /// </summary>
    public AddModifiersCommandHandler(IUniqueCloner<Tag> tagCloner, IUniqueCloner<ModifierCollection> modifierCollectionCloner, IResultInspector resultInspector)
    {
        _tagCloner = tagCloner;
        _modifierCollectionCloner = modifierCollectionCloner;
        _resultInspector = resultInspector;
    }

    public void Execute(AddModifiersCommand command, ICommandContext ctx)
    {
        AddModifiersProcess config = new AddModifiersProcess(command.ModifierResourceData, _tagCloner, _modifierCollectionCloner);
        // The add-modifiers process is passed as the change to apply to the page object named by
        // the command's key.
        ChangePageObjectResultProcess<IModifiablePageObjectResult, IModifiablePageObject> test = new ChangePageObjectResultProcess<IModifiablePageObjectResult, IModifiablePageObject>(command.PageObjectKey, config);
        ctx.Run(test);
    }
}
