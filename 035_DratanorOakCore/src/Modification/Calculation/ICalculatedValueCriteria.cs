/*
 * Data-equatable criteria that return a syntax node selector for a given data pointer constraint.
 */
namespace Dratanor.Oak.Core.Modification.Calculation;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

public interface ICalculatedValueCriteria : IDataEquatable<ICalculatedValueCriteria>
{
    ISyntaxNodeSelector GetSelector(DataPointerConstraint constraint);
}
