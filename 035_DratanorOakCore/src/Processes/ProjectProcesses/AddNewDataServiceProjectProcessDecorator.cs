/*
 * Adds a data service to the project's DataServices before handing the project to the wrapped
 * process, so that process already sees the service.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses
{
    public sealed class AddNewDataServiceProjectProcessDecorator : IProjectProcess
    {
        public AddNewDataServiceProjectProcessDecorator(IDataService dataService, IProjectProcess projectProcess)
        {
            DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
            ProjectProcess = projectProcess ?? throw new ArgumentNullException(nameof(projectProcess));
        }

        public IDataService DataService { get; }
        public IProjectProcess ProjectProcess { get; }

        public Project ProcessProject(Project project)
        {
            // The collection with the service added becomes the project's data services through
            // WithDataServices.
            project = project.DataServices.Add(DataService).Pipe(project.WithDataServices);

            return ProjectProcess.ProcessProject(project);
        }
    }
}
