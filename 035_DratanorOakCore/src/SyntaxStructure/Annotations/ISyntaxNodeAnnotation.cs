/*
 * Base contract for every node annotation: a filter domain, a filled flag and the node producer
 * that made it.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface ISyntaxNodeAnnotation
{
	FilterDomain Domain { get; }
	bool IsFilled { get; }
	ISyntaxNodeProducer Producer { get; }
}
