/*
 * Matches a node when the nearest text paragraph on its path has data whose plain text satisfies
 * the configured comparison against a fixed string, compared ordinally and so case-sensitively. A
 * missing paragraph or missing data both reject.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ParagraphValueSelector : ISyntaxNodeSelector
    {
        #region Fields
        private readonly StringComparisonOperator _operator;
        private readonly string _text;

        #endregion Fields

        #region Constructors

        public ParagraphValueSelector(StringComparisonOperator @operator, string text)
        {
            _operator = @operator;
            _text = text;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var nodePath = path.GetClosest<TextParagraphAnnotation>();
            if (nodePath.HasValue)
            {
                // The paragraph's data is looked up through the ambient context, so the same node
                // can match under one context and not under another.
                var maybePath = nodePath.Value.GetData(ambientContext);
                if (!maybePath.HasValue)
                {
                    return false;
                }

                // The configured text goes first and the paragraph's text second, so for any
                // operator whose meaning depends on argument order, that order decides the result.
                return _operator.Matches(
                    _text,
                    maybePath.Value.ToPlainText(),
                    StringComparison.Ordinal);
            }

            return false;
        }

        #endregion ISyntaxNodeSelector
    }
}
