/*
 * Extends the project pipeline so background handlers for GatedProjectResult values, carrying any
 * data type, can be subscribed and unsubscribed.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IGatedProjectPipeline : IProjectPipeline
    {
        void Subscribe<TData>(IResultBackgroundHandler<GatedProjectResult, TData> handler);
        void Unsubscribe<TData>(IResultBackgroundHandler<GatedProjectResult, TData> handler);
    }
}
