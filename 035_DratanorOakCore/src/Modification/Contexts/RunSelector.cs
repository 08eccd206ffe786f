/*
 * Matches a text run node whose data, resolved through the ambient context, is the run given at
 * construction. It also matches character nodes that lie under such a run node.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RunSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public RunSelector(IRun run)
        {
            _run = run ?? throw new ArgumentNullException(nameof(run));
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is TextRunAnnotation parentAnnotation)
            {
                var dataPointer = parentAnnotation.DataPointer.GetData(ambientContext);

                // If the pointer resolves to no data, the node is rejected rather than compared.
                return dataPointer.HasValue && dataPointer.Value == _run;
            }

            // For a character node, the check is repeated on its parent. The recursion climbs
            // through further character nodes and stops at the first run node or at any other
            // annotation.
            if (path.Current.Annotation is TextCharacterAnnotation)
            {
                if (path.Parent.HasValue)
                {
                    return Accepts(path.Parent.Value, ambientContext, propertyResolver);
                }
            }

            return false;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly IRun _run;

        #endregion Fields
    }
}
