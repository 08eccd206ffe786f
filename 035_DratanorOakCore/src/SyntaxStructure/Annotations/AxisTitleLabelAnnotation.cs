/*
 * Annotates an axis title label with its data pointer and placement, in the text domain and never
 * filled, and also marks it as a write-in label.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class AxisTitleLabelAnnotation(
	ISyntaxNodeProducer producer,
	IDataPointer dataPointer,
	ILabelPlacement labelPlacement) : ISyntaxNodeAnnotation, IDataContainer, IWriteInLabelAnnotation, IStandardLabelAnnotation
{
	/// <summary>
	/// The constructor arguments are stored as given, without null checks.
	/// </summary>
	public IDataPointer DataPointer { get; } = dataPointer;

	public FilterDomain Domain => FilterDomain.Text;

	public bool IsFilled => false;

	public ILabelPlacement LabelPlacement { get; } = labelPlacement;

	public ISyntaxNodeProducer Producer { get; } = producer;
}
