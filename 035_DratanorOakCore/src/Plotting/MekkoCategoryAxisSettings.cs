using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Plotting
{
    /// <summary>
    /// Represents the settings of a mekko-category-axis.
    /// </summary>
    public sealed class MekkoCategoryAxisSettings : ICategoryAxisSettings, IDataEquatable<ICategoryAxisSettings>
    {
        /// <summary>
        /// Gray (80, 80, 80) that Create uses as the default for both the label color and the line
        /// color.
        /// </summary>
        public static readonly Color s_color = Color.FromRgb(80, 80, 80);

        internal static Color DefaultColor => s_color;

        /// <summary>
        /// Creates a new <see cref="MekkoCategoryAxisSettings"/> instance with default values.
        /// </summary>
        /// <param name="placement">The placement of the category axis.</param>
        /// <returns>The new instance.</returns>
        public static MekkoCategoryAxisSettings Create(AxisPlacement placement = AxisPlacement.Origo)
            => new
            (
                showAxis: true,
                gridLines: GridLines.Invisible,
                tickmarkPosition: TickmarkPosition.None,
                showLabels: true,
                labelColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(s_color)),
                lineColor: ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromColor(s_color), LinkedColorMode.Inherit),
                placement: placement
            );

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="showAxis">Whether to show the axis.</param>
        /// <param name="gridLines">The gridlines.</param>
        /// <param name="tickmarkPosition">The position of tickmarks.</param>
        /// <param name="showLabels">Whether to show labels.</param>
        /// <param name="labelColor">The color of labels.</param>
        /// <param name="lineColor">The color of axis lines.</param>
        /// <param name="placement">The placement of the category axis.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="gridLines"/> is null.</exception>
        public MekkoCategoryAxisSettings(bool showAxis, GridLines gridLines, TickmarkPosition tickmarkPosition,
            bool showLabels, ModableValue<IColorPointer> labelColor, ModableValue<IColorPointer,
            LinkedColorMode> lineColor, AxisPlacement placement)
        {
            ShowAxis = showAxis;
            // GridLines is the only argument checked for null. Every With method builds through
            // this constructor, so WithGridLines(null) throws ArgumentNullException.
            GridLines = gridLines ?? throw new ArgumentNullException(nameof(gridLines));
            TickmarkPosition = tickmarkPosition;
            ShowLabels = showLabels;
            LabelColor = labelColor;
            LineColor = lineColor;
            Placement = placement;
        }

        /// <summary>
        /// Whether to show the axis.
        /// </summary>
        public bool ShowAxis { get; }

        /// <summary>
        /// The gridlines.
        /// </summary>
        public GridLines GridLines { get; }

        /// <summary>
        /// The position of tickmarks.
        /// </summary>
        public TickmarkPosition TickmarkPosition { get; }

        /// <summary>
        /// Whether to show labels.
        /// </summary>
        public bool ShowLabels { get; }

        /// <summary>
        /// The color of labels.
        /// </summary>
        public ModableValue<IColorPointer> LabelColor { get; }

        /// <summary>
        /// The color of axis lines.
        /// </summary>
        public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

        /// <summary>
        /// The placement of the category axis.
        /// </summary>
        public AxisPlacement Placement { get; }

        /// <inheritdoc />
        public bool IsDataEqual(ICategoryAxisSettings other)
        {
            // The same instance is equal without comparing members.
            if (ReferenceEquals(this, other))
                return true;

            // Null and any other ICategoryAxisSettings implementation are never equal.
            if (other is not MekkoCategoryAxisSettings settings)
                return false;

            // Grid lines and both colors compare by data equality, and the flags, tickmark
            // position and placement compare by value.
            return
                ShowAxis == settings.ShowAxis &&
                GridLines.IsDataEqual(settings.GridLines) &&
                TickmarkPosition == settings.TickmarkPosition &&
                ShowLabels == settings.ShowLabels &&
                LabelColor.IsDataEqual(settings.LabelColor) &&
                LineColor.IsDataEqual(settings.LineColor) &&
                Placement == settings.Placement;
        }

        /// <summary>
        /// Creates a new instance with the supplied gridlines.
        /// </summary>
        /// <param name="gridLines">The gridlines.</param>
        /// <returns>The new instance.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="gridLines"/> is null.</exception>
        public MekkoCategoryAxisSettings WithGridLines(GridLines gridLines)
            => new(ShowAxis, gridLines, TickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

        /// <summary>
        /// Creates a new instance with the supplied label color.
        /// </summary>
        /// <param name="labelColor">The label color.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithLabelColor(ModableValue<IColorPointer> labelColor)
            => new(ShowAxis, GridLines, TickmarkPosition, ShowLabels, labelColor, LineColor, Placement);

        /// <summary>
        /// Creates a new instance with the supplied line color.
        /// </summary>
        /// <param name="lineColor">The line color.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor)
            => new(ShowAxis, GridLines, TickmarkPosition, ShowLabels, LabelColor, lineColor, Placement);

        /// <summary>
        /// Creates a new instance with the supplied axis placement.
        /// </summary>
        /// <param name="placement">The axis placement.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithPlacement(AxisPlacement placement)
            => new(ShowAxis, GridLines, TickmarkPosition, ShowLabels, LabelColor, LineColor, placement);

        /// <summary>
        /// Creates a new instance with the supplied showAxis value.
        /// </summary>
        /// <param name="showAxis">Whether to show the axis.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithShowAxis(bool showAxis)
            => new(showAxis, GridLines, TickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

        /// <summary>
        /// Creates a new instance with the supplied showLabels value.
        /// </summary>
        /// <param name="showLabels">Whether to show labels.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithShowLabels(bool showLabels)
            => new(ShowAxis, GridLines, TickmarkPosition, showLabels, LabelColor, LineColor, Placement);

        /// <summary>
        /// Creates a new instance with the supplied tickmark position.
        /// </summary>
        /// <param name="tickmarkPosition">The position of tickmarks.</param>
        /// <returns>The new instance.</returns>
        public MekkoCategoryAxisSettings WithTickmarkPosition(TickmarkPosition tickmarkPosition)
            => new(ShowAxis, GridLines, tickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

        /// <summary>
        /// These explicit members forward to the typed With methods, so callers through
        /// ICategoryAxisSettings still get a MekkoCategoryAxisSettings back.
        /// </summary>
        ICategoryAxisSettings ICategoryAxisSettings.WithLabelColor(ModableValue<IColorPointer> labelColor)
            => WithLabelColor(labelColor);

        ICategoryAxisSettings ICategoryAxisSettings.WithLineColor(ModableValue<IColorPointer,
            LinkedColorMode> lineColor)
            => WithLineColor(lineColor);

        ICategoryAxisSettings ICategoryAxisSettings.WithPlacement(AxisPlacement placement)
            => WithPlacement(placement);

        ICategoryAxisSettings ICategoryAxisSettings.WithShowAxis(bool showAxis)
            => WithShowAxis(showAxis);

        ICategoryAxisSettings ICategoryAxisSettings.WithShowLabels(bool showLabels)
            => WithShowLabels(showLabels);

        ICategoryAxisSettings ICategoryAxisSettings.WithTickmarkPosition(TickmarkPosition tickmarkPosition)
            => WithTickmarkPosition(tickmarkPosition);

        /// <summary>
        /// Saved data refers to members by the ids 0 to 6. Reassigning or reusing an id would make
        /// existing data read into the wrong member.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<MekkoCategoryAxisSettings>
        {
            protected override void Configure()
            {
                // The constructor does not run when reading, so its null check on GridLines does
                // not apply; values come only from the registered members.
                this.SkipConstructor = true;
                this.RegisterMember<bool>(0, nameof(ShowAxis));
                this.RegisterMember<GridLines>(1, nameof(GridLines));
                this.RegisterMember<TickmarkPosition>(2, nameof(TickmarkPosition));
                this.RegisterMember<bool>(3, nameof(ShowLabels));
                this.RegisterMember<AxisPlacement>(4, nameof(Placement));
                this.RegisterMember<ModableValue<IColorPointer>>(5, nameof(LabelColor));
                this.RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(6, nameof(LineColor));
            }
        }
    }
}
