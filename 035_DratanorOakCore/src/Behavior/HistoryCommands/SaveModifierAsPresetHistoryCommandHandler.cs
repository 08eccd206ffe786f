/*
 * Saves a copy of a modifier to the project's preset list. Execute sets the modifier's key to
 * ModifierKey.Empty and empties its include and exclude filters. A nested process then appends the
 * result to the project's presets.
 */
using Dratanor.Oak.Core.Commands;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System.Collections.Immutable;

    using Behavior.Processes;

    using DocumentModel;

    using Filtering;

    using Modification;

    public class SaveModifierAsPresetHistoryCommandHandler : IHistoryCommandHandler<SaveModifierAsPresetCommand>
    {
        private class Process : IProjectProcess
        {
            private readonly IModifier _modifier;

            public Process(IModifier modifier)
            {
                this._modifier = modifier;
            }

            public Project ProcessProject(Project project)
            {
                // Add appends without checking for duplicates, so saving the same modifier twice
                // gives two presets.
                ImmutableArray<IModifier> presets = project.ModifierPresets.Add(this._modifier);

                return project.WithModifierPresets(presets);
            }
        }

        public void Execute(SaveModifierAsPresetCommand command, IHistoryCommandContext ctx)
        {
            IModifier startingModifier = command.Modifier;
            startingModifier = startingModifier.WithModifierCore(startingModifier.ModifierCore.WithKey(ModifierKey.Empty).WithInclude(ImmutableArray<IFilter>.Empty).WithExclude(ImmutableArray<IFilter>.Empty));

            ctx.Run(new Process(startingModifier));
        }
    }
}
