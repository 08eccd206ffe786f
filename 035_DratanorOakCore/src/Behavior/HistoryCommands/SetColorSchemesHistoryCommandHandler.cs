/*
 * Sets the project's color scheme groups to the command's array as one history step. Execute
 * checks both arguments for null. It then runs a nested visitor process that passes the stored
 * array to WithColorSchemes and returns the result.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Collections.Immutable;

    using DocumentModel;

    using Theming;

    public sealed class SetColorSchemesHistoryCommandHandler : IHistoryCommandHandler<SetColorSchemesHistoryCommand>
    {
        private class Process : ProjectVisitorProcess
        {
            private readonly ImmutableArray<ColorSchemeGroup> _colorSchemeGroups;

            public Process(ImmutableArray<ColorSchemeGroup> colorSchemeGroups)
            {
                this._colorSchemeGroups = colorSchemeGroups;
            }

            protected override Project VisitProject(Project project)
            {
                // The whole array is handed over at once; this code merges nothing from the
                // project's existing schemes.
                return project.WithColorSchemes(this._colorSchemeGroups);
            }
        }

        public void Execute(SetColorSchemesHistoryCommand command, IHistoryCommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (ctx == null)
            {
                throw new ArgumentNullException(nameof(ctx));
            }

            ctx.Run(new Process(command.ColorSchemes));
        }
    }
}
