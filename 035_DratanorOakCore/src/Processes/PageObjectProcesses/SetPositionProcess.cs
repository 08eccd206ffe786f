/*
 * A one-step page-object process that returns the input with its position replaced by a definition
 * fixed at construction.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class SetPositionProcess : IProcess<IPageObject, IPageObject>
    {
        public SetPositionProcess(IPositionDefinition positionDefinition)
        {
            this.PositionDefinition = positionDefinition ?? throw new System.ArgumentNullException(nameof(positionDefinition));
        }

        public IPositionDefinition PositionDefinition { get; }

        /// <summary>
        /// The same definition is applied on every call, so one process instance can be reused
        /// across many page objects.
        /// </summary>
        public IPageObject Resolve(IPageObject input)
        {
            return input.WithPosition(this.PositionDefinition);
        }
    }
}
