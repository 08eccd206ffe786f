/*
 * Describes a request to let the user pick where new content goes. It carries the size to assume
 * and the callback that receives an optional placeholder together with the chosen position.
 */
using System;

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Positioning;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
    public class PickInsertionPositionUIOperation : IUIOperation
    {
        public PickInsertionPositionUIOperation( Action<Maybe<IPlaceholder>, IPositionDefinition> callback, System.Windows.Size defaultSize )
        {
            Callback = callback;
            DefaultSize = defaultSize;
        }

        public Action<Maybe<IPlaceholder>, IPositionDefinition> Callback { get; }
        public System.Windows.Size DefaultSize { get; }
    }
}
