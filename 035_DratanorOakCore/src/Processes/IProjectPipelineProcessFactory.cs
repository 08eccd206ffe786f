/*
 * Creates the process that turns a Project into a ProjectResult.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public interface IProjectPipelineProcessFactory
{
    IProcess<Project, ProjectResult> CreateProcess();
}
