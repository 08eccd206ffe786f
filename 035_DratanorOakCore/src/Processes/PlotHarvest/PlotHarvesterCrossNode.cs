/*
 * Carries the syntax node path of one harvested plot cross annotation as an immutable record.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.Core.Processes.PlotHarvest;
public record PlotHarvesterCrossNode(
    SyntaxNodePath<PlotCrossAnnotation> NodePath);
