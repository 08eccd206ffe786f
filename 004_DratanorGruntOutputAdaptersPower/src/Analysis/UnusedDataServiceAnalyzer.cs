/*
 * Asks DataServiceModule which data services the project uses and returns the result of
 * project.WithDataServices with only that set.
 */
using Dratanor.Oak.Core.DataServiceManagement.Modules;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analysis;

internal class UnusedDataServiceAnalyzer
{
    public Project Analyze(Project project)
    {
        var dataServicesInUse = DataServiceModule.GetDataServicesInUse(project);
        return project.WithDataServices(dataServicesInUse);
    }
}
