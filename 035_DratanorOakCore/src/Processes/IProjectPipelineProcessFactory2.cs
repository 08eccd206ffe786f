/*
 * Creates a Project to ProjectResult process from a factory for external reference resolvers.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Processes;

public interface IProjectPipelineProcessFactory2
{
    IProcess<Project, ProjectResult> CreateProcess(IExternalReferenceResolverFactory externalReferenceResolverFactory);
}
