/*
 * Holds a list of data services and a project, which must not be null; the handler reads only the
 * data services.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Collections.Immutable;

    using Dratanor.Data.DataServices;

    using DocumentModel;

    public sealed class SetDataServicesCommand
    {
        public SetDataServicesCommand(ImmutableArray<IDataService> dataServices, Project project)
        {
            this.DataServices = dataServices;
            this.Project = project ?? throw new ArgumentNullException(nameof(project));
        }

        public ImmutableArray<IDataService> DataServices { get; }

        public Project Project { get; }
    }
}
