/*
 * Receives an ICalculatedValueCriteria through Update.
 */
using Dratanor.Oak.Core.Modification.Calculation;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface ICalculatedValueCriteriaEdit
    {
        void Update(ICalculatedValueCriteria criteria);
    }
}
