/*
 * Wraps another ISyntaxPackage and, on injection, rewrites incoming nodes so that a text-flow
 * child is placed under a label annotation: a graphics label or a Gantt description-cell label,
 * depending on the label type. Every other edit is forwarded to the inner package, and the
 * returned package is wrapped again with the same label type, so the rewriting persists through a
 * chain of edits. ToResult and GetContext return the inner package's values directly, so the
 * decorator leaves no trace in the result.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class WrapTextAsLabelSyntaxPackageDecorator : ISyntaxPackage
{
    /// <summary>
    /// Set only in the constructor; each edit creates a new decorator rather than changing these
    /// fields.
    /// </summary>
    private ISyntaxPackage package;
    private WrapLabelType labelType;

    public WrapTextAsLabelSyntaxPackageDecorator(ISyntaxPackage Package, WrapLabelType LabelType)
    {
        package = Package;
        labelType = LabelType;
    }

    #region Properties

    public int StackIndex => package.StackIndex;

    #endregion

    /// <summary>
    /// Returns false for label annotations other than category labels, for fraction graphics and
    /// for text-flow graphics annotations, so nodes carrying those are not wrapped; every other
    /// annotation qualifies.
    /// </summary>
    private static bool IsNodeSupported(ISyntaxNodeAnnotation annotation)
    {
        switch (annotation)
        {
            case ILabelAnnotation and not CategoryLabelAnnotation: // Also supports categoryLabel
            case IFractionGraphicsSyntaxAnnotation fractionGraphicsAnnotation:
            case TextFlowGraphicsAnnotation textFlowGraphicsAnnotation:
                return false;
        }

        return true;
    }

    public ISyntaxPackage BumpStackIndex(int increment = 1)
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.BumpStackIndex(increment), labelType);
    }

    public ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector)
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.ClearChildren(selector), labelType);
    }

    public ISyntaxAmbientContext GetContext()
    {
        return package.GetContext();
    }

    /// <summary>
    /// Only the child shapes matched below are rewritten; any other node, and any node whose
    /// annotation fails IsNodeSupported, is returned as given. The new label takes its producer
    /// from the wrapped node's annotation.
    /// </summary>
    private SyntaxNode WrapNode(SyntaxNode node, ISyntaxNodeSelector selector)
    {
        if (IsNodeSupported(node.Annotation))
        {
            switch (labelType)
            {
                // For children [A, T] with T a text flow, A is kept and T is replaced by a
                // graphics label that contains T; a lone text-flow child is put inside a new label
                // that is passed to WithChild.
                case WrapLabelType.Graphics:
                    if (node.Children.Count == 1 && node.Children[0].Annotation is TextFlowSyntaxAnnotation)
                    {
                        var labelNode = new SyntaxNode(new GraphicsLabelAnnotation(node.Annotation.Producer), node.Children[0]);
                        node = node.WithChild(labelNode);
                    }
                    else if (node.Children.Count == 2 && node.Children[1].Annotation is TextFlowSyntaxAnnotation)
                    {
                        var text = node.Children[1];
                        var labelNode = new SyntaxNode(new GraphicsLabelAnnotation(node.Annotation.Producer), text);
                        node = node.Children
                            .Replace(text, labelNode)
                            .Pipe(nodes => node.WithChildren(nodes));
                    }
                    break;

                case WrapLabelType.Gantt:
                    // Only the single text-flow child shape is handled here; two-child nodes pass
                    // through unchanged.
                    if (node.Children.Count == 1 && node.Children[0].Annotation is TextFlowSyntaxAnnotation)
                    {
                        // Builds a full result of the inner package, with its calculations
                        // resolved, for every node wrapped here, and takes the first node the
                        // selector finds, that is, the target as it was before this injection.
                        // When nothing matches or that node is not a cell, the header row key is
                        // used.
                        var cellAnnotation = package.ToResult().FindBySelector(selector).FirstOrDefault()?.Current.Annotation as CellSyntaxAnnotation;

                        var rowKey = cellAnnotation != null
                            ? cellAnnotation.StructureKey.RowKey
                            : GanttStructure.HeaderRowKey;

                        // The label is always placed in the description column; only the row
                        // varies.
                        var labelNode = new SyntaxNode(new GanttCellLabelAnnotation(node.Annotation.Producer, GanttColumn.DescriptionColumnKey, rowKey), node.Children[0]);
                        node = node.WithChild(labelNode);
                    }
                    break;
            }
        }

        return node;
    }

    public ISyntaxPackage InjectNode(SyntaxNode node, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        node = WrapNode(node, selector);
        return new WrapTextAsLabelSyntaxPackageDecorator(package.InjectNode(node, selector, mode), labelType);
    }

    /// <summary>
    /// Wrapped copies go into a new array because the span is read-only; every node is checked
    /// against the same selector, so with the Gantt label type each node triggers its own ToResult.
    /// </summary>
    public ISyntaxPackage InjectNodes(ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        var modifiedNodes = new SyntaxNode[nodes.Length];
        for (var index = 0; index < nodes.Length; index++)
            modifiedNodes[index] = WrapNode(nodes[index], selector);

        return new WrapTextAsLabelSyntaxPackageDecorator(package.InjectNodes(modifiedNodes, selector, mode), labelType);
    }

    public ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector)
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.SetCalculation(calculation, selector), labelType);
    }

    public ISyntaxPackage SetNotification(IPageObjectNotification notification)
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.SetNotification(notification), labelType);
    }

    public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace)
        where TProperty : ISyntaxProperty<TValue>
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.SetProperty<TProperty, TValue>(value, selector, notificationTrace), labelType);
    }

    public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.SetProperty<TProperty, TValue>(value, selector), labelType);
    }

    /// <summary>
    /// Not rewrapped: the result is the inner package's, so reading it bypasses the decorator.
    /// </summary>
    public ISyntaxPackageResult ToResult()
    {
        return package.ToResult();
    }

    public ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector)
    {
        return new WrapTextAsLabelSyntaxPackageDecorator(package.Transform(transformer, selector), labelType);
    }
}
