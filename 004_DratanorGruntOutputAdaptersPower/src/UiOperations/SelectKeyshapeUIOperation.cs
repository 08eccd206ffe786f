/*
 * Holds a request to pick a key shape: the candidate positions to offer and the callback that
 * receives the chosen one. Both must be non-null, and the sequence reference is kept as given
 * rather than copied.
 */
using System;
using System.Collections.Generic;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UiOperations
{
	public class SelectKeyshapeUIOperation : IUIOperation
	{
		public SelectKeyshapeUIOperation( IEnumerable<IPositionShape> candidatePositions, Action<IPositionShape> action )
		{
			CandidatePositions = candidatePositions ?? throw new ArgumentNullException( nameof( candidatePositions ) );
			Action = action ?? throw new ArgumentNullException( nameof( action ) );
		}

		public Action<IPositionShape> Action { get; }

		public IEnumerable<IPositionShape> CandidatePositions { get; }
	}
}
