using System;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Takes the operations whose type the operation table maps to no handler: such an operation
    /// cannot be carried out by the window's interface, so handling it fails with its type named.
    /// </summary>
    public sealed class FallbackUIOperationHandler : IUIOperationHandler
    {
        public void Handle(IUIOperation uiOperation)
        {
            throw new NotSupportedException($"No interface handler for the operation {uiOperation?.GetType().FullName}.");
        }
    }
}
