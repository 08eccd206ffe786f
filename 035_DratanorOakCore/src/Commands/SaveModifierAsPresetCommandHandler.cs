/*
 * Saves a modifier as a preset. The handler takes a unique clone of the command's template and
 * strips the clone's key and its include and exclude filters. It then runs a nested process that
 * appends the result to the project's modifier presets.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("da9e7269-25d1-4b3b-879d-d7b588d273ae")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SaveModifierAsPresetCommand, ICommandContext>), false, "CommandHandlers", null)]
public class SaveModifierAsPresetCommandHandler : ICommandHandler<SaveModifierAsPresetCommand, ICommandContext>
{
    private readonly IUniqueCloner<IModifier> _uniqueCloner;

    public SaveModifierAsPresetCommandHandler(IUniqueCloner<IModifier> uniqueCloner)
    {
        _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
    }

    public void Execute(SaveModifierAsPresetCommand command, ICommandContext ctx)
    {
        // Works on a clone made through the unique cloner rather than on the template's own
        // modifier.
        var modifier = command.Modifier.GetUniqueClone(_uniqueCloner);

        // Reset Key, Include, and Exclude filters for the preset.
        modifier = modifier.WithModifierCore(
            modifier.ModifierCore.WithKey(ModifierKey.Empty)
                .WithInclude(ImmutableArray<IFilter>.Empty)
                .WithExclude(ImmutableArray<IFilter>.Empty));

        ctx.Run(new Process(modifier));
    }

    /// <summary>
    /// Project transform that returns the project from WithModifierPresets, with the stored
    /// modifier added to the existing presets; it reads nothing else from the project and holds no
    /// other state.
    /// </summary>
    private class Process : IProcess<Project, Project>
    {
        private readonly IModifier _modifier;

        public Process(IModifier modifier)
        {
            _modifier = modifier;
        }

        public Project Resolve(Project project) => project.WithModifierPresets(project.ModifierPresets.Add(_modifier));
    }
}
