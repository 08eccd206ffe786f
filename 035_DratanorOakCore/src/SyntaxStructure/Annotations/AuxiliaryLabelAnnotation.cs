/*
 * Annotates an auxiliary label with its data pointer and placement, in the graphics domain and
 * always filled.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class AuxiliaryLabelAnnotation(
	ISyntaxNodeProducer producer,
	IDataPointer dataPointer,
	ILabelPlacement labelPlacement) : ISyntaxNodeAnnotation, IDataContainer, IStandardLabelAnnotation
{
	/// <summary>
	/// Each argument is null-checked at construction, and the initializers run in declaration
	/// order, so if several are null the exception names dataPointer first, then labelPlacement,
	/// then producer.
	/// </summary>
	public IDataPointer DataPointer { get; } = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));

	public FilterDomain Domain => FilterDomain.Graphics;

	public bool IsFilled => true;

	public ILabelPlacement LabelPlacement { get; } = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));

	public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));
}
