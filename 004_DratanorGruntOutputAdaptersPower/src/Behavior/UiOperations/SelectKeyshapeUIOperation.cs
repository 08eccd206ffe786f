/*
 * Describes a request for the user to choose one key shape from the candidate positions. The
 * chosen shape is passed to Action. The constructor rejects null for either argument.
 */
using System;
using System.Collections.Generic;

using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
    public class SelectKeyshapeUIOperation : IUIOperation
    {
        public SelectKeyshapeUIOperation(IEnumerable<IPositionShape> candidatePositions, Action<IPositionShape> action)
        {
            CandidatePositions = candidatePositions ?? throw new ArgumentNullException(nameof(candidatePositions));
            Action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public IEnumerable<IPositionShape> CandidatePositions { get; }
        public Action<IPositionShape> Action { get; }
    }
}
