/*
 * Synchronizes a project with a project binder and returns the resulting project.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	public interface IBinderProjectSynchronizer
	{
		Oak.Core.DocumentModel.Project Synchronize(IProjectBinder projectBinder, Oak.Core.DocumentModel.Project project);
	}
}
