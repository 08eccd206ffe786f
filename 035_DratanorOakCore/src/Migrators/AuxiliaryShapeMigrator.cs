/*
 * Moves legacy rectangle and arrow auxiliaries out of a message's auxiliary list into a separate
 * auxiliary-shape list, and rewrites style customization targets that pointed at them so they
 * point at shape targets. MigratePlotDefinitionAuxiliaries is the entry point. When the shape
 * field is not yet set, it converts each legacy entry through MigrateModifier and, if a style
 * field id is given, rebuilds the StaticPlotStyle through MigrateStyling. MigrateStyling passes
 * every customization stack through ReplaceTarget. When the shape field is already set, only
 * render positions and duplicate zero counter numbers are repaired.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Foundation.Comparisons;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migrators;

public static class AuxiliaryShapeMigrator
{
    public static void MigratePlotDefinitionAuxiliaries(
        uint auxField,
        uint auxShapeField,
        uint? styleField,
        ref IMigrationMessage message)
    {
        // A shape field that was never set marks a message in the old layout, where shapes still
        // live among the auxiliaries.
        if (!message.IsExplicitlySet(auxShapeField))
        {
            var oldAuxes = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(auxField);
            // Lazy filter over the old array; it is re-evaluated by Any, Select and Except below,
            // each time yielding the same legacy entries.
            var oldAuxShapes = oldAuxes.Where(x => IsAuxiliaryShape(x));
            if (!oldAuxShapes.Any())
            {
                // With no legacy shapes, only an empty shape list is written; the auxiliaries and
                // styling are left as they were.
                message.OverwriteValue(auxShapeField, ImmutableArray<IAuxiliaryShape>.Empty);
                return;
            }

            // Migrate and update mutable references (auxes and styling).
            var newAuxShapes = oldAuxShapes
                .Select((x, i) =>
                    MigrateModifier(x, new RenderPosition(RenderLayer.Front, i)))
                .ExceptNulls()
                .Pipe(MigrateCounterInsertionNumber);

            // What remains are the non-shape auxiliaries in their original order.
            var newAuxes = oldAuxes.Except(oldAuxShapes).ToImmutableArray();

            if (styleField is uint style)
            {
                var oldStyling = message.GetMemberValue<StaticPlotStyle>(style);
                // The full old auxiliary list is passed, not just the shapes, because target
                // rewriting looks up arbitrary auxiliary keys to learn their kind.
                var newStyling = MigrateStyling(oldStyling, oldAuxes);
                message.OverwriteValue(style, newStyling);
            }

            message.OverwriteValue(auxField, newAuxes);
            message.OverwriteValue(auxShapeField, newAuxShapes);
        }
        else
        {
            // Shapes already exist here, so only their positions and counter numbers are
            // normalised.
            var auxShapes = message.GetMemberValue<ImmutableArray<IAuxiliaryShape>>(auxShapeField);

            // Fix peculiarity of migrator::MigrateLayerDefinition.
            if (auxShapes.All(x => x.RenderPosition == new RenderPosition(RenderLayer.Front, 0)))
            {
                // Applies only when every shape sits at (Front, 0), including an empty list. Three
                // such shapes become (Front, 0), (Front, 1), (Front, 2) in list order, while a
                // lone shape is unchanged.
                auxShapes = auxShapes.Select((x, i) =>
                        x.WithRenderPosition(new RenderPosition(RenderLayer.Front, i)))
                    .ToImmutableArray();
            }

            // Fix counters that share a zero insertion number.
            if (auxShapes.OfType<CounterAuxiliaryShape>().Where(x => x.InsertionNumber == 0).Skip(1).Any())
            {
                // Reached when at least two counters carry insertion number 0. All counters are
                // then renumbered, including any that already had a non-zero number.
                auxShapes = MigrateCounterInsertionNumber(auxShapes);
            }

            message.OverwriteValue(auxShapeField, auxShapes);
        }
    }

    /// <summary>
    /// Renumbers counters 1, 2, 3… in sequence order and passes every other shape through
    /// unchanged, keeping the overall order. For example, [counter 0, arrow, counter 0] becomes
    /// [counter 1, arrow, counter 2].
    /// </summary>
    private static ImmutableArray<IAuxiliaryShape> MigrateCounterInsertionNumber(
        IEnumerable<IAuxiliaryShape> source)
    {
        uint insertionNumber = 1;
        var builder = ImmutableArray.CreateBuilder<IAuxiliaryShape>();
        foreach (var shape in source)
        {
            if (shape is CounterAuxiliaryShape counterAuxiliaryShape)
            {
                builder.Add(counterAuxiliaryShape with { InsertionNumber = insertionNumber++ });
            }
            else
            {
                builder.Add(shape);
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Decides whether a customization aimed at an old target belonged to arrows. A
    /// single-auxiliary target is an arrow target only if its key is found and that auxiliary's
    /// type is Arrow; an unknown key gives null and so false. A target covering all auxiliaries
    /// counts as an arrow target, and every other target does not.
    /// </summary>
    private static bool IsArrowTarget(
        IStaticCustomizationTarget target,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        return target switch
        {
            SingleAuxiliaryCustomizationTarget a => oldAuxes
                .FirstOrDefault(x => x.Key == a.AuxiliaryKey)?.AuxiliaryType
                is AuxiliaryType.Arrow,
            AllAuxiliariesOfTypeCustomizationTarget t => t.AuxiliaryType == AuxiliaryType.Arrow,
            AllAuxiliariesCustomizationTarget => true,
            _ => false
        };
    }

    /// <summary>
    /// Only the two legacy types are treated as shapes; every other auxiliary stays in the
    /// auxiliary list.
    /// </summary>
    private static bool IsAuxiliaryShape(IModifierAuxiliary modifier)
    {
        return modifier switch
        {
            LegacyRectangleModifierAuxiliary => true,
            LegacyArrowModifierAuxiliary => true,
            _ => false
        };
    }

    /// <summary>
    /// Keeps the endpoints and draws no cap at the start and an arrowhead at the tip.
    /// </summary>
    private static ArrowAuxiliaryShape MigrateArrow(
        LegacyArrowModifierAuxiliary arrowModifier,
        AuxiliaryShapeKey key,
        RenderPosition renderPosition)
    {
        return new ArrowAuxiliaryShape(
            arrowModifier.From,
            arrowModifier.To,
            CapStyle.None,
            CapStyle.ArrowAtTip,
            key,
            renderPosition);
    }

    private static IAuxiliaryShape? MigrateModifier(
        IModifierAuxiliary modifier,
        RenderPosition renderPosition)
    {
        // The shape key reuses the old auxiliary's Id, which is what lets the rewritten
        // single-shape style targets in ReplaceTarget still match this shape.
        var key = new AuxiliaryShapeKey(modifier.Key.Id);
        // The null arm is never reached from the caller, because only entries accepted by
        // IsAuxiliaryShape are passed in.
        return modifier switch
        {
            LegacyRectangleModifierAuxiliary rectModifier => MigrateRectangle(
                rectModifier,
                key,
                renderPosition),
            LegacyArrowModifierAuxiliary arrowModifier => MigrateArrow(
                arrowModifier,
                key,
                renderPosition),
            _ => null
        };
    }

    private static RectangleAuxiliaryShape MigrateRectangle(
        LegacyRectangleModifierAuxiliary rectModifier,
        AuxiliaryShapeKey key,
        RenderPosition renderPosition)
    {
        // A rectangle becomes a Textbox shape with automatic width, keeping its position and
        // content; ReplaceTarget maps Callout-typed targets to Textbox to match.
        return new RectangleAuxiliaryShape(
            rectModifier.Position,
            key,
            AuxiliaryShapeType.Textbox,
            rectModifier.Content,
            AutoWidthSizeMode.Instance,
            renderPosition);
    }

    private static StaticPlotStyle MigrateStyling(
        StaticPlotStyle oldStyle,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        // Each With call below replaces one property; any style property not listed carries over
        // from oldStyle unchanged.
        var newStyle = oldStyle;

        // Migrate targets for mutable customization stacks.
        var (newFillColor, newBorderColor) = ReplaceColorTargets(
            oldStyle.FillColor,
            oldStyle.BorderColor,
            oldAuxes);

        // Migrate targets for mutable customization stacks.
        var (newLineThickness, newBorderThickness) = ReplaceThicknessTargets(
            oldStyle.LineThickness,
            oldStyle.BorderThickness,
            oldAuxes);

        // Label, number, line, marker, visibility and font stacks are only retargeted in place.
        // Fill/border colour and line/border thickness are instead regrouped, since customizations
        // on arrows move to the border stacks.
        var result = newStyle
            // Simple mutable migrations.
            .WithLabelPlacement(
                ReplaceTargetsInStack(
                    oldStyle.LabelPlacement,
                    oldAuxes))
            .WithNumberFormat(
                ReplaceTargetsInStack(
                    oldStyle.NumberFormat,
                    oldAuxes))
            .WithBorderColor(newBorderColor)
            .WithBorderThickness(newBorderThickness)
            .WithLineThickness(newLineThickness)
            .WithLineDashStyle(
                ReplaceTargetsInStack(
                    oldStyle.LineDashStyle,
                    oldAuxes))
            .WithMarkerKind(
                ReplaceTargetsInStack(
                    oldStyle.MarkerKind,
                    oldAuxes))
            .WithMarkerSize(
                ReplaceTargetsInStack(
                    oldStyle.MarkerSize,
                    oldAuxes))
            .WithVisibility(
                ReplaceTargetsInStack(
                    oldStyle.Visibility,
                    oldAuxes))
            // Special mutable migrations.
            .WithFillColor(newFillColor)
            // Simple immutable migrations.
            .WithLabelRotation(
                ReplaceTargetsInStack(
                    oldStyle.LabelRotation,
                    oldAuxes))
            .WithLabelData(
                ReplaceTargetsInStack(
                    oldStyle.LabelData,
                    oldAuxes))
            .WithLabelCalculation(
                ReplaceTargetsInStack(
                    oldStyle.LabelCalculation,
                    oldAuxes))
            .WithDateFormat(
                ReplaceTargetsInStack(
                    oldStyle.DateFormat,
                    oldAuxes))
            .WithFontColor(
                ReplaceTargetsInStack(
                    oldStyle.FontColor,
                    oldAuxes))
            .WithFontSize(
                ReplaceTargetsInStack(
                    oldStyle.FontSize,
                    oldAuxes))
            .WithLabelFontFamily(
                ReplaceTargetsInStack(
                    oldStyle.LabelFontFamily,
                    oldAuxes))
            .WithFontWeight(
                ReplaceTargetsInStack(
                    oldStyle.FontWeight,
                    oldAuxes))
            .WithFontStyle(
                ReplaceTargetsInStack(
                    oldStyle.FontStyle,
                    oldAuxes))
            .WithFontUnderline(
                ReplaceTargetsInStack(
                    oldStyle.FontUnderline,
                    oldAuxes))
            ;

        return result;
    }

    /// <summary>
    /// The first tuple element is built from the fill colours and becomes the new fill. The second
    /// starts from the retargeted border colours and also receives fill customizations whose old
    /// target was an arrow target.
    /// </summary>
    private static (
        StaticCustomizationStack<IColorPointer> mutNonArrow,
        StaticCustomizationStack<IColorPointer> mutArrow) ReplaceColorTargets(
        StaticCustomizationStack<IColorPointer> fillColor,
        StaticCustomizationStack<IColorPointer> borderColor,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        var newArrow = ImmutableList<StaticCustomization<IColorPointer>>.Empty;
        var mutableNonArrowColors = ReplaceTargetsInStack(borderColor, oldAuxes);
        // Fill customizations with this exact colour (all channels zero) are not copied to shape
        // targets.
        var transparentBlack = ColorPointer.FromArgb(0, 0, 0, 0);

        foreach (var customization in fillColor.Customizations)
        {
            var newTargets = ReplaceTarget(customization.Target, oldAuxes);
            if (!newTargets.Any())
            {
                // Targets with no replacement, such as non-auxiliary targets or keys that are not
                // legacy shapes, keep the customization unchanged in the fill stack.
                newArrow = newArrow.Add(customization);
                continue;
            }

            foreach (var newTarget in newTargets)
            {
                var newCustomization = customization.WithTarget(newTarget);
                if (newCustomization.Target is AllAuxiliariesCustomizationTarget)
                {
                    // This is added before the transparency check, so a transparent fill on all
                    // auxiliaries still keeps its original all-auxiliaries entry. Because that old
                    // target also counts as an arrow target, a non-transparent one is additionally
                    // pushed to the border stack below.
                    newArrow = newArrow.Add(newCustomization);
                }

                // Don't add customization if old one was transparent.
                if (customization.Value
                        is ColorPointer pointer
                    && pointer.Equals(transparentBlack))
                {
                    continue;
                }

                // An all-shapes target lands in the fill stack. When it came from an
                // all-auxiliaries target, the arrow check below also pushes it to the border
                // stack, so it ends up in both.
                if (newCustomization.Target is AllAuxiliaryShapesCustomizationTarget)
                {
                    newArrow = newArrow.Add(newCustomization);
                }

                if (IsArrowTarget(customization.Target, oldAuxes))
                {
                    mutableNonArrowColors = mutableNonArrowColors.Push(newCustomization);
                }
                else
                {
                    newArrow = newArrow.Add(newCustomization);
                }
            }
        }

        return (
            new StaticCustomizationStack<IColorPointer>(newArrow.ToImmutableArray()),
            mutableNonArrowColors);
    }

    /// <summary>
    /// Iterator that maps one old target to zero, one or two new targets. Callers treat an empty
    /// result as "leave the customization alone", so unmatched targets pass through untouched.
    /// </summary>
    private static IEnumerable<IStaticCustomizationTarget> ReplaceTarget(
        IStaticCustomizationTarget oldTarget,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        switch (oldTarget)
        {
            case SingleAuxiliaryCustomizationTarget singleAuxTarget:
            {
                // A missing key makes oldAux null, which fails the type pattern and yields
                // nothing.
                var oldAux = oldAuxes.FirstOrDefault(x => x.Key == singleAuxTarget.AuxiliaryKey);
                if (oldAux is not (LegacyArrowModifierAuxiliary or LegacyRectangleModifierAuxiliary))
                {
                    yield break;
                }

                var newKey = new AuxiliaryShapeKey(singleAuxTarget.AuxiliaryKey.Id);
                yield return new SingleAuxiliaryShapeCustomizationTarget(
                    newKey);
                break;
            }

            case SingleAuxiliaryLabelCustomizationTarget singleAuxLabelTarget:
            {
                var oldAux = oldAuxes.FirstOrDefault(x => x.Key == singleAuxLabelTarget.AuxiliaryKey);
                if (oldAux is not (LegacyArrowModifierAuxiliary or LegacyRectangleModifierAuxiliary))
                {
                    yield break;
                }

                var newKey = new AuxiliaryShapeKey(singleAuxLabelTarget.AuxiliaryKey.Id);
                yield return new SingleAuxiliaryShapeLabelCustomizationTarget(
                    newKey);
                break;
            }

            // Arrow maps to Arrow shapes and Callout maps to Textbox shapes; any other auxiliary
            // type yields nothing and so keeps its original target.
            case AllAuxiliariesOfTypeCustomizationTarget allAuxTypeTarget:
            {
                if (allAuxTypeTarget.AuxiliaryType is AuxiliaryType.Arrow)
                {
                    yield return new AllAuxiliaryShapesOfTypeCustomizationTarget(
                        AuxiliaryShapeType.Arrow);
                }
                else if (allAuxTypeTarget.AuxiliaryType is AuxiliaryType.Callout)
                {
                    yield return new AllAuxiliaryShapesOfTypeCustomizationTarget(
                        AuxiliaryShapeType.Textbox);
                }

                break;
            }

            case AllAuxiliaryLabelsOfTypeCustomizationTarget allAuxTypeTarget:
            {
                if (allAuxTypeTarget.AuxiliaryType is AuxiliaryType.Arrow)
                {
                    yield return new AllAuxiliaryShapeLabelsOfTypeCustomizationTarget(
                        AuxiliaryShapeType.Arrow);
                }
                else if (allAuxTypeTarget.AuxiliaryType is AuxiliaryType.Callout)
                {
                    yield return new AllAuxiliaryShapeLabelsOfTypeCustomizationTarget(
                        AuxiliaryShapeType.Textbox);
                }

                break;
            }

            case AllAuxiliariesCustomizationTarget:
            {
                // Yields both the old target and the new all-shapes target, so the customization
                // keeps applying to the remaining auxiliaries and also reaches the new shapes.
                yield return oldTarget;
                yield return new AllAuxiliaryShapesCustomizationTarget();
                break;
            }

            case AllAuxiliaryLabelCustomizationTarget:
            {
                yield return oldTarget;
                yield return new AllAuxiliaryShapeLabelsCustomizationTarget();
                break;
            }

            case AllAuxiliaryShapesCustomizationTarget:
            {
                // Yielding the target itself makes it count as replaced, so callers copy it once
                // rather than treating it as unmatched.
                yield return oldTarget;
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds a stack in its original order, expanding each customization into one copy per
    /// replacement target. For example, [all auxiliaries: red] becomes [all auxiliaries: red, all
    /// shapes: red]. The attribute on T asks the .NET trimmer to preserve its constructors, fields
    /// and properties.
    /// </summary>
    private static StaticCustomizationStack<T> ReplaceTargetsInStack<
        [System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties)]
        T>(
        StaticCustomizationStack<T> oldStack,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        var newStack = ImmutableList<StaticCustomization<T>>.Empty;
        foreach (var oldCustomization in oldStack.Customizations)
        {
            // Any runs the iterator once to test for results, and the foreach below runs it again
            // to produce them.
            var newTargets = ReplaceTarget(oldCustomization.Target, oldAuxes);
            if (!newTargets.Any())
            {
                newStack = newStack.Add(oldCustomization);
                continue;
            }

            foreach (var newTarget in newTargets)
            {
                var newCustomization = oldCustomization.WithTarget(newTarget);
                newStack = newStack.Add(newCustomization);
            }
        }

        return StaticCustomizationStack.Create(
            newStack.ToImmutableArray());
    }

    /// <summary>
    /// Same regrouping as ReplaceColorTargets but without the transparency filter. Line thickness
    /// on arrow targets is pushed onto the border thickness stack, and the first element becomes
    /// the new line thickness.
    /// </summary>
    private static (
        StaticCustomizationStack<double> mutNonArrow,
        StaticCustomizationStack<double> mutArrow) ReplaceThicknessTargets(
        StaticCustomizationStack<double> lineThickness,
        StaticCustomizationStack<double> borderThickness,
        ImmutableArray<IModifierAuxiliary> oldAuxes)
    {
        var newArrow = ImmutableList<StaticCustomization<double>>.Empty;
        var mutableNonArrowThicknesses = ReplaceTargetsInStack(borderThickness, oldAuxes);

        foreach (var customization in lineThickness.Customizations)
        {
            var newTargets = ReplaceTarget(customization.Target, oldAuxes);
            if (!newTargets.Any())
            {
                newArrow = newArrow.Add(customization);
                continue;
            }

            foreach (var newTarget in newTargets)
            {
                var newCustomization = customization.WithTarget(newTarget);
                // An all-auxiliaries entry is kept in the line stack. Since that old target is
                // also an arrow target, it is pushed to the border stack as well.
                if (newCustomization.Target is AllAuxiliariesCustomizationTarget)
                {
                    newArrow = newArrow.Add(newCustomization);
                }

                if (newCustomization.Target is AllAuxiliaryShapesCustomizationTarget)
                {
                    newArrow = newArrow.Add(newCustomization);
                }

                // Arrow-targeted thicknesses are pushed onto the border stack, and all others stay
                // with line thickness.
                if (IsArrowTarget(customization.Target, oldAuxes))
                {
                    mutableNonArrowThicknesses = mutableNonArrowThicknesses.Push(newCustomization);
                }
                else
                {
                    newArrow = newArrow.Add(newCustomization);
                }
            }
        }

        return (
            new StaticCustomizationStack<double>(newArrow.ToImmutableArray()),
            mutableNonArrowThicknesses);
    }
}
