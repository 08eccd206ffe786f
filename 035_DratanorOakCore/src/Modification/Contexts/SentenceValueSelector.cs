/*
 * Stores a string comparison operator and a comparison text, both fixed at construction. The class
 * is declared partial and implements ISyntaxNodeSelector.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed partial class SentenceValueSelector : ISyntaxNodeSelector
    {
        #region Fields
        private readonly StringComparisonOperator _operator;
        /// <summary>
        /// Stored as given, with no null check.
        /// </summary>
        private readonly string _text;

        #endregion Fields

        #region Constructors

        public SentenceValueSelector(StringComparisonOperator @operator, string text)
        {
            _operator = @operator;
            _text = text;
        }

        #endregion Constructors
    }
}
