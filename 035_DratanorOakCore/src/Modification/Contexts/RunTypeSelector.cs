/*
 * Matches a node whose data, looked up on its path through the ambient context, is an instance of
 * TRun. Nodes without data, or with data of another run type, are rejected.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RunTypeSelector<TRun> : ISyntaxNodeSelector where TRun : IRun
    {
        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var maybePath = path.GetData(ambientContext);
            if (!maybePath.HasValue)
            {
                return false;
            }

            return maybePath.Value is TRun;
        }

        #endregion ISyntaxNodeSelector
    }
}
