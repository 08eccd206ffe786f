/*
 * Defines commands and handlers that change the static styling of table page objects and plot
 * definitions. Each handler turns its command into a process and passes it to ctx.Run. Table
 * changes are wrapped in ChangePageObjectProcess<TableObject>, and plot definition changes in
 * ChangePlotDefinitionProcess. Handlers that edit table graphics first read the current table
 * result through IResultInspector and compute a new graphics style from it. They return without
 * running anything when the table is not found or the style would not change. The other handlers
 * build their process directly from the command values and never read the current state.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Sizes maps each cell structure key to the size it should get, and an empty dictionary makes the
/// handler return without any change.
/// </summary>
public sealed record SetStaticGraphicsSizeCommand(
    PageObjectKey TableObjectKey,
    ImmutableDictionary<CellStructureKey, StaticGraphicsSize> Sizes);

[VisualizeProgress]
[TrackMetric("7E430BDA-1F7B-42BE-AD7E-E2ABDB5518AE")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsSizeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticGraphicsSizeCommandHandler(IResultInspector resultInspector)
    : ICommandHandler<SetStaticGraphicsSizeCommand, ICommandContext>
{
    /// <summary>
    /// All sizes are applied in one SetSizes call on the current graphics style, and the result
    /// runs as a single process that replaces the whole graphics style.
    /// </summary>
    public void Execute(SetStaticGraphicsSizeCommand command, ICommandContext ctx)
    {
        var tableRes = resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        // The handler does nothing when the table result can't be found for the key or when there
        // are no sizes to apply.
        if (tableRes == null || command.Sizes.IsEmpty) return;

        var style = tableRes.TableObject.Style.Graphics;
        var newGraphics = style.SetSizes(command.Sizes);
        // If the new style equals the current one, no process is run, so a command that sets sizes
        // to their present values does nothing.
        if (style.Equals(newGraphics)) return;

        // The process receives the complete new graphics style built from the one read above, not
        // only the changed sizes.
        ctx.Run(new ChangePageObjectProcess<TableObject>(
            command.TableObjectKey,
            new SetTableObjectStaticGraphicsProcess(newGraphics)));
    }
}

[VisualizeProgress]
[TrackMetric("F6893755-60F6-4FA2-8CF8-78B8EDB7C367")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetHorizontalAlignmentCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticHorizontalAlignmentCommandHandler : ICommandHandler<SetHorizontalAlignmentCommand, ICommandContext>
{
    /// <summary>
    /// Nothing is looked up or compared here, so the process runs even when the value already
    /// matches the current alignment.
    /// </summary>
    public void Execute(SetHorizontalAlignmentCommand command, ICommandContext ctx)
    {
        var key = command.TableObjectKey;
        var target = command.Target;
        var process = new SetTableObjectStaticHorizontalAlignmentProcess(command.Value, target);

        ctx.Run(new ChangePageObjectProcess<TableObject>(key, process));
    }
}

[VisualizeProgress]
[TrackMetric("c565623c-9514-4bc0-8662-390a92f28c55")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetItalicCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticItalicCommandHandler : ICommandHandler<SetItalicCommand, ICommandContext>
{
    /// <summary>
    /// Like the alignment handler, this builds the process straight from Value and Target and runs
    /// it without checking the current font style.
    /// </summary>
    public void Execute(SetItalicCommand command, ICommandContext ctx)
    {
        var key = command.TableObjectKey;
        var target = command.Target;
        var process = new SetTableObjectStaticFontItalicProcess(command.Value, target);

        ctx.Run(new ChangePageObjectProcess<TableObject>(key, process));
    }
}

/// <summary>
/// Color and Target are checked for null at construction, so a handler can rely on both being set,
/// while PlotDefinitionKey is stored as given.
/// </summary>
public sealed class SetStaticLineColorCommand
{
    public SetStaticLineColorCommand(IColorPointer color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
    {
        Color = color ?? throw new ArgumentNullException(nameof(color));
        Target = target ?? throw new ArgumentNullException(nameof(target));
        PlotDefinitionKey = plotDefinitionKey;
    }

    public IColorPointer Color { get; }
    public PlotDefinitionKey PlotDefinitionKey { get; }
    public IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("5e79b249-eab6-4b63-9f80-0788986e861e")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticLineColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticLineColorCommandHandler : ICommandHandler<SetStaticLineColorCommand, ICommandContext>
{
    /// <summary>
    /// The color and target go into SetStaticFillColorProcess, which runs inside a
    /// ChangePlotDefinitionProcess for the command's plot definition key, with no comparison
    /// against the current color.
    /// </summary>
    public void Execute(SetStaticLineColorCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new SetStaticFillColorProcess(command.Color, command.Target)));
    }
}

[VisualizeProgress]
[TrackMetric("ACE5A1D6-36D2-4070-AE9B-C86CF1754862")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetParagraphSpacingCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticParagraphSpacingCommandHandler : ICommandHandler<SetParagraphSpacingCommand, ICommandContext>
{
    public void Execute(SetParagraphSpacingCommand command, ICommandContext ctx)
    {
        // This command carries its table key as Key, and the process is built from Value and
        // Target without reading the current table.
        var process = new SetTableObjectStaticParagraphSpacingProcess(command.Value, command.Target);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.Key, process));
    }
}

/// <summary>
/// The same Icon is applied to every cell whose key is in CellKeys.
/// </summary>
public sealed record SetStaticRatingGaugeIconCommand(
    PageObjectKey TableObjectKey,
    ImmutableHashSet<CellStructureKey> CellKeys,
    IconKey Icon);

[VisualizeProgress]
[TrackMetric("1FC826E6-5A29-461F-A271-AF98EF1F9268")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticRatingGaugeIconCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticRatingGaugeIconCommandHandler(
    IResultInspector resultInspector
) : ICommandHandler<SetStaticRatingGaugeIconCommand, ICommandContext>
{
    /// <summary>
    /// The inspector is checked for null when the handler is constructed, so a missing dependency
    /// fails then rather than on the first Execute.
    /// </summary>
    private readonly IResultInspector _resultInspector = resultInspector
        ?? throw new ArgumentNullException(nameof(resultInspector));

    public void Execute(SetStaticRatingGaugeIconCommand command, ICommandContext ctx)
    {
        var tableRes = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        // Only a missing table stops the handler here, and an empty CellKeys set is not checked
        // separately.
        if (tableRes == null) return;

        var style = tableRes.TableObject.Style.Graphics;
        var newGraphics = style.SetRatingGaugeIcon(command.CellKeys, command.Icon);
        // Whether an empty CellKeys set runs a process depends on whether SetRatingGaugeIcon
        // returns a style equal to the current one.
        if (style.Equals(newGraphics)) return;

        ctx.Run(new ChangePageObjectProcess<TableObject>(
            command.TableObjectKey,
            new SetTableObjectStaticGraphicsProcess(newGraphics)));
    }
}

/// <summary>
/// IconCount is a plain int with no range check in the record or its handler.
/// </summary>
public sealed record SetStaticRatingGaugeIconCountCommand(
    PageObjectKey TableObjectKey,
    ImmutableHashSet<CellStructureKey> CellKeys,
    int IconCount);

[VisualizeProgress]
[TrackMetric("6DFA4DF5-C7CB-4207-AB9C-84BBD1C94EBF")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticRatingGaugeIconCountCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticRatingGaugeIconCountCommandHandler(
    IResultInspector resultInspector
) : ICommandHandler<SetStaticRatingGaugeIconCountCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector = resultInspector
        ?? throw new ArgumentNullException(nameof(resultInspector));

    public void Execute(SetStaticRatingGaugeIconCountCommand command, ICommandContext ctx)
    {
        var tableRes = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        if (tableRes == null) return;

        var style = tableRes.TableObject.Style.Graphics;
        // The count is passed to SetRatingGaugeIconCount unchanged, so any limits on it are left
        // to that method.
        var newGraphics = style.SetRatingGaugeIconCount(command.CellKeys, command.IconCount);
        if (style.Equals(newGraphics)) return;

        ctx.Run(new ChangePageObjectProcess<TableObject>(
            command.TableObjectKey,
            new SetTableObjectStaticGraphicsProcess(newGraphics)));
    }
}

/// <summary>
/// TableObjectKey is stored as given, while Target and Color are checked for null before any
/// handler can receive the command.
/// </summary>
public sealed class SetStaticSecondaryFillColorCommand
{
    public SetStaticSecondaryFillColorCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, IColorPointer color)
    {
        TableObjectKey = tableObjectKey;
        Target = target ?? throw new ArgumentNullException(nameof(target));
        Color = color ?? throw new ArgumentNullException(nameof(color));
    }

    public IColorPointer Color { get; }
    public PageObjectKey TableObjectKey { get; }
    public IStaticCustomizationTarget Target { get; }
}
