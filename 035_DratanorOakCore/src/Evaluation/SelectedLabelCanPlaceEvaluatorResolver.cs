/*
 * A SelectedLabelCanPlaceAttribute among the attributes selects the stored
 * ISelectedLabelCanPlaceEvaluator, and its absence yields null.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Evaluation
{
    public sealed class SelectedLabelCanPlaceEvaluatorResolver : ICommandEvaluatorResolver
    {
        private readonly ISelectedLabelCanPlaceEvaluator _selectedLabelCanPlaceEvaluator;

        public SelectedLabelCanPlaceEvaluatorResolver(ISelectedLabelCanPlaceEvaluator selectedLabelCanPlaceEvaluator)
        {
            _selectedLabelCanPlaceEvaluator = selectedLabelCanPlaceEvaluator;
        }

        public ICommandEvaluator Resolve(IEnumerable<EvaluatorAttribute> attributes)
        {
            var selectedLabelCanPlaceAttributes = attributes.OfType<SelectedLabelCanPlaceAttribute>();
            // Matching is by type through OfType, so subclasses of the attribute also match, and
            // the attribute's contents are not read.
            if (!selectedLabelCanPlaceAttributes.Any())
                return null;

            return _selectedLabelCanPlaceEvaluator;
        }
    }
}
