/*
 * Builds chart label elements from label syntax nodes. Most public builders first turn a value
 * into a data pointer and put it into the head annotation of the label's node path. The single
 * content child that MaybeExclusive picks from that path is then rendered and wrapped in a
 * ChartLabelElement with a z-order and a placement. The CAGR and value-jump builders also put the
 * content inside an ellipse or a rounded rectangle, styled with fill, border and margin. Style
 * values are always resolved against the original node path, while content and the label element
 * use the replacement path that holds the injected pointer.
 */
using System;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Color = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public static class ChartLabelFactory
    {
        /// <summary>
        /// When MaybeExclusive yields no path from the node's direct descendents, the result is
        /// empty, and each public builder then returns an empty label instead of throwing.
        /// </summary>
        private static Maybe<Element> CreateContent(ISyntaxNodePath replacementNodePath, ISyntaxTreeRenderer renderer, ISyntaxPackageResult properties)
        {
            var contentPath = replacementNodePath.GetDirectDescendents().MaybeExclusive();

            if (!contentPath.HasValue)
            {
                return Maybe<Element>.Empty;
            }

            return renderer.RenderNode(contentPath.Value, properties);
        }

        /// <summary>
        /// Series, value-axis and auxiliary label annotations carry their own placement; any other
        /// annotation type gets the shared LabelPlacementOutside instance.
        /// </summary>
        private static ILabelPlacement GetLabelPlacement(ISyntaxNodePath replacementNodePath)
        {
            switch (replacementNodePath.Current.Annotation)
            {
                case SeriesLabelAnnotation a:
                    return a.LabelPlacement;

                case ValueAxisLabelAnnotation a:
                    return a.LabelPlacement;

                case AuxiliaryLabelAnnotation a:
                    return a.LabelPlacement;

                default:
                    return LabelPlacementOutside.Instance;
            }
        }

        /// <summary>
        /// Returns a path whose head annotation holds the given data pointer, so rendering that
        /// path reads the injected value.
        /// </summary>
        private static ISyntaxNodePath InjectLabelDataPointer(ISyntaxNodePath nodePath, IDataPointer dataPointer)
        {
            var toAnnotation = SwitchLabelAnnotationDataPointer(nodePath, dataPointer);

            return nodePath.ReplaceHeadAnnotation(toAnnotation);
        }

        /// <summary>
        /// Only total, auxiliary and series label annotations can take a data pointer. Any other
        /// type throws NotSupportedException, a value-axis label included, so every value-taking
        /// builder needs a node path headed by one of these three.
        /// </summary>
        private static ISyntaxNodeAnnotation SwitchLabelAnnotationDataPointer(ISyntaxNodePath nodePath, IDataPointer dataPointer)
        {
            switch (nodePath.Current.Annotation)
            {
                case TotalLabelSyntaxAnnotation a:
                    return a.WithDataPointer(dataPointer);

                case AuxiliaryLabelAnnotation a:
                    return a.WithDataPointer(dataPointer);

                case SeriesLabelAnnotation a:
                    return a.WithDataPointer(dataPointer);
            }

            throw new NotSupportedException($"Unnsupported label annotation type: {nodePath.Current.Annotation}");
        }

        /// <summary>
        /// Non-finite values become the text pointers NaN and Inf, while finite values are passed
        /// as numbers. IsInfinity covers both signs, so negative infinity also shows as Inf.
        /// </summary>
        public static Maybe<ChartLabel> CreateCagrLabel(ISyntaxNodePath originalNodePath, double value, ISyntaxTreeRenderer renderer, ISyntaxPackageResult properties)
        {
            IDataPointer dataPointer;

            if (double.IsNaN(value))
            {
                dataPointer = new ConcreteDataPointer("NaN");
            }
            else if (double.IsInfinity(value))
            {
                dataPointer = new ConcreteDataPointer("Inf");
            }
            else
            {
                dataPointer = new ConcreteDataPointer(value);
            }

            var replacementPath = InjectLabelDataPointer(originalNodePath, dataPointer);

            var labelPlacement = GetLabelPlacement(replacementPath);

            var content = CreateContent(replacementPath, renderer, properties);


            if (!content.HasValue)
            {
                return Maybe<ChartLabel>.Empty;
            }

            // These lookups use the original path, not the replacement, so the label is styled the
            // same whatever value was injected.
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(originalNodePath);

            var fill = properties.ResolveValue<Color, FillProperty>(originalNodePath);

            var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(originalNodePath);

            var borderColor = properties.ResolveValue<Color, BorderColorProperty>(originalNodePath);

            var margin = properties.ResolveValue<Thickness, MarginProperty>(originalNodePath);

            // The margin is applied to the content inside the ellipse, and content, shape and
            // label element all share one z-order.
            var element = content.Value
                .WithMargin(margin)
                .WithZOrder(zOrder);

            var shapeCagr = EllipseShape.Create()
                .WithBackgroundColor(fill)
                .WithBorder(borderThickness, borderColor)
                .WithZOrder(zOrder)
                .WithChild(element);

            var result = new ChartLabel(ChartLabelElement.Create(replacementPath)
                    .WithZOrder(zOrder)
                    .WithChild((Element) shapeCagr), labelPlacement);

            return result;
        }

        /// <summary>
        /// Uses the same NaN/Inf mapping as CreateCagrLabel, then hands off to the four-argument
        /// Create, keeping the original path for styling.
        /// </summary>
        public static Maybe<ChartLabel> Create(ISyntaxNodePath nodePath, double value, ISyntaxTreeRenderer textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            IDataPointer dataPointer;

            if (double.IsNaN(value))
            {
                dataPointer = new ConcreteDataPointer("NaN");
            }
            else if (double.IsInfinity(value))
            {
                dataPointer = new ConcreteDataPointer("Inf");
            }
            else
            {
                dataPointer = new ConcreteDataPointer(value);
            }

            var replacementPath = InjectLabelDataPointer(nodePath, dataPointer);

            return Create(nodePath, replacementPath, textFlowSyntaxRenderer, properties);
        }

        /// <summary>
        /// The node serves as both original and replacement, so no pointer is injected and the
        /// label renders whatever data pointer its annotation already holds. This is also the only
        /// public builder that accepts an annotation type that cannot take a data pointer.
        /// </summary>
        public static Maybe<ChartLabel> Create(ISyntaxNodePath nodePath, ISyntaxTreeRenderer textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            return Create(nodePath, nodePath, textFlowSyntaxRenderer, properties);
        }

        /// <summary>
        /// The text content is wrapped in a pointer as it is, with no NaN or infinity handling.
        /// </summary>
        public static Maybe<ChartLabel> Create(ISyntaxNodePath nodePath, ITextContent value, ISyntaxTreeRenderer textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            var replacementPath = InjectLabelDataPointer(nodePath, new ConcreteDataPointer(value));

            return Create(nodePath, replacementPath, textFlowSyntaxRenderer, properties);
        }

        /// <summary>
        /// Builds a plain label with no background shape. The content's margin is forced to zero
        /// and only the z-order is resolved, from the original path.
        /// </summary>
        public static Maybe<ChartLabel> Create(ISyntaxNodePath originalNodePath, ISyntaxNodePath replacementNodePath, ISyntaxTreeRenderer renderer, ISyntaxPackageResult properties)
        {
            var labelPlacement = GetLabelPlacement(replacementNodePath);

            var content = CreateContent(replacementNodePath, renderer, properties);

            if (!content.HasValue)
            {
                return Maybe<ChartLabel>.Empty;
            }

            var element = content.Value
                .WithMargin(new Thickness(0.0));

            var zOrder = properties.ResolveValue<int, ZOrderProperty>(originalNodePath);

            var result = new ChartLabel(ChartLabelElement.Create(replacementNodePath)
                    .WithZOrder(zOrder)
                    .WithChild(element), labelPlacement);

            return result;
        }

        /// <summary>
        /// Mirrors CreateCagrLabel, but takes text that is already built and draws a rounded
        /// rectangle instead of an ellipse; ClusteredValueJumpAuxiliaryHarvest passes in the
        /// difference it computes.
        /// </summary>
        public static Maybe<ChartLabel> CreateValueJumpLabel(ISyntaxNodePath originalNodePath, ITextContent value, ISyntaxTreeRenderer renderer, ISyntaxPackageResult properties)
        {
            var replacementPath = InjectLabelDataPointer(originalNodePath, new ConcreteDataPointer(value));

            var labelPlacement = GetLabelPlacement(replacementPath);

            var content = CreateContent(replacementPath, renderer, properties);


            if (!content.HasValue)
            {
                return Maybe<ChartLabel>.Empty;
            }

            var zOrder = properties.ResolveValue<int, ZOrderProperty>(originalNodePath);

            var fill = properties.ResolveValue<Color, FillProperty>(originalNodePath);

            var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(originalNodePath);

            var borderColor = properties.ResolveValue<Color, BorderColorProperty>(originalNodePath);

            var margin = properties.ResolveValue<Thickness, MarginProperty>(originalNodePath);

            var element = content.Value
                .WithMargin(margin)
                .WithZOrder(zOrder);

            var shapeCagr = RoundedRectangleShape.Create()
                .WithBackgroundColor(fill)
                .WithBorder(borderThickness, borderColor)
                .WithZOrder(zOrder)
                .WithChild(element);

            var result = new ChartLabel(ChartLabelElement.Create(replacementPath)
                    .WithZOrder(zOrder)
                    .WithChild((Element) shapeCagr), labelPlacement);

            return result;
        }
    }
}
