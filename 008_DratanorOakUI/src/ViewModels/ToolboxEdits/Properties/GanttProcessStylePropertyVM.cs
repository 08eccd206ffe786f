/*
 * Lists the process styles available for a Gantt page object and applies the one the user picks.
 * Set captures the target and key in a command closure and subscribes to the page object's
 * results, replacing any earlier subscription. Each non-null result goes to Handle, which rebuilds
 * Options with captions and brushes. Handle also selects the option that matches the style shared
 * by the selected processes. When the UI assigns a different option to SelectedOption, the new
 * style is applied through SetGanttProcessStyleCommand. Dispose ends the current subscription.
 */
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Dratanor.Elements.Primitives;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Grunt.Chromatics;
using Grunt.Sources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Media;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

public sealed class GanttProcessStylePropertyVM : ViewModelBase, IInjectableViewModel, IDisposable
{
    private readonly IGanttStyleInspector _ganttStyleInspector;
    private readonly IResultInspector _resultInspector;
    private readonly IStatefulCommandHandlerContainer _statefulCommandHandlerContainer;
    /// <summary>
    /// Assigning a new subscription here disposes the previous one, so repeated Set calls never
    /// leave two handlers updating Options.
    /// </summary>
    private readonly SerialDisposable _subscription = new();
    private GanttProcessStyleOption? _selectedOption;
    /// <summary>
    /// Stays null until Set runs, so a selection made before then applies nothing.
    /// </summary>
    private Action<GanttProcessStyle>? _setSelectedCommand;

    public GanttProcessStylePropertyVM(
        IStatefulCommandHandlerContainer statefulCommandHandlerContainer,
        IGanttStyleInspector ganttStyleInspector,
        IResultInspector resultInspector)
    {
        _ganttStyleInspector = ganttStyleInspector;
        _resultInspector = resultInspector;
        _statefulCommandHandlerContainer = statefulCommandHandlerContainer;
    }

    public List<GanttProcessStyleOption>? Options { get; private set; }

    public GanttProcessStyleOption? SelectedOption
    {
        get => _selectedOption;
        set
        {
            // Handle can leave the selection at null when styles differ. A null written back by
            // the UI is ignored, which keeps the field unchanged and sends no command.
            if (value == null)
            {
                return;
            }

            // The style is applied only when the setter reports a change, so choosing the current
            // option again does not reissue the command.
            if (SetAndNotifyPropertyChanged(ref _selectedOption, value))
            {
                _setSelectedCommand?.Invoke(value.Style);
            }
        }
    }

    private SolidColorBrush BrushFromPointer(IColorPointer colorPointer, IColorSwatchSource colorSource)
    {
        var color = ColorFromPointer(colorPointer, colorSource);

        // Copies the color channel by channel into a WPF color, keeping alpha.
        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
    }

    private string CaptionFromFill(IColorPointer fillColor, IColorSwatchSource colorSource)
    {
        if (fillColor is PageColorPointer pointer)
        {
            // Inserts a space before the last digit of the base index, so 23 becomes "2 3" and 5
            // becomes " 5".
            var caption = pointer.BaseIndex.ToString();
            caption = caption.Insert(caption.Length - 1, " ");

            // Variation 0 shows only the base caption.
            if (pointer.VariationIndex == 0)
            {
                return caption;
            }

            // For other variations, the lightness adjustment is added as a percentage. For
            // example, -0.25 gives "2 3 | 25% Darker", and 0 or above reads "Lighter".
            var themeColor = colorSource.PageColors[pointer.BaseIndex, pointer.VariationIndex];
            var lighterOrDarker = themeColor.LightnessAdjustment >= 0 ? "Lighter" : "Darker";

            return $"{caption} | {Math.Abs(themeColor.LightnessAdjustment) * 100}% {lighterOrDarker}";
        }

        // Any fill that is not a page color is shown as RGB hex without alpha, so R=255, G=128,
        // B=0 gives "#FF8000".
        var color = ColorFromPointer(fillColor, colorSource);

        return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }

    private string CaptionFromLine(Line line)
    {
        if (line.IsSolid)
        {
            return "Solid";
        }

        // Only two-entry dash patterns get a name, for example {2, 3} gives "Dash". Other lengths
        // and unlisted pairs fall through to "Custom".
        if (line.Definition.Length == 2)
        {
            var definition = line.Definition;

            if (definition[0] == 1 && definition[1] == 1)
            {
                return "Round Dot";
            }

            if (definition[0] == 1 && definition[1] == 3)
            {
                return "Dot";
            }

            if (definition[0] == 2 && definition[1] == 3)
            {
                return "Dash";
            }

            if (definition[0] == 4 && definition[1] == 3)
            {
                return "Medium dash";
            }

            if (definition[0] == 6 && definition[1] == 3)
            {
                return "Long dash";
            }
        }

        return "Custom";
    }

    private global::Grunt.Chromatics.Color ColorFromPointer(IColorPointer colorPointer, IColorSwatchSource colorSource)
    {
        if (colorPointer is ColorPointer color)
        {
            return color.ToColor();
        }

        if (colorPointer is PageColorPointer pageColor)
        {
            return colorSource.PageColors[pageColor.BaseIndex, pageColor.VariationIndex].Color;
        }

        // Pointer types other than the two handled above render as transparent.
        return global::Grunt.Chromatics.Colors.Transparent;
    }

    private GanttProcessStyleOption CreateOption(GanttProcessStyle style, IColorSwatchSource colorSource)
    {
        // The caption joins the line name and the fill name, for example "Dash | #FF8000".
        return new GanttProcessStyleOption(style)
        {
            Caption = $"{CaptionFromLine(style.Line)} | {CaptionFromFill(style.FillColor, colorSource)}",
            Fill = BrushFromPointer(style.FillColor, colorSource),
            Border = BrushFromPointer(style.BorderColor, colorSource),
        };
    }

    private void Handle(
        IModifiablePageObjectResult modifiablePageObjectResult,
        ISyntaxNodeSelector selector,
        IColorSwatchSource colorSource)
    {
        var pageObjectKey = modifiablePageObjectResult.PageObject.Key;
        // The option list is rebuilt on every result, so each style shown reflects the current
        // color source.
        var options = _ganttStyleInspector.GetAllProcessStyles(pageObjectKey).Select(x => CreateOption(x, colorSource)).ToList();

        Options = options;

        // A selection of processes with different styles shows none of them as selected.
        var selectedStyles = _ganttStyleInspector.GetProcessStylesFromSelector(pageObjectKey, selector).Distinct().ToList();
        // Distinct makes several processes that share one style count as a single style. No match
        // also yields null.
        var selectedStyle = selectedStyles.Count == 1 ? selectedStyles[0] : null;

        // The backing field is written directly, bypassing the setter, so a refresh never
        // reapplies a style.
        _selectedOption = options.Where(x => x.Style == selectedStyle).FirstOrDefault();

        // Options is raised before SelectedOption so the list exists before the view looks up the
        // selection.
        OnPropertyChanged(nameof(Options));
        OnPropertyChanged(nameof(SelectedOption));
    }

    private void SetStyle(GanttProcessStyle style, IStaticCustomizationTarget target, PageObjectKey pageObjectKey) =>
        _statefulCommandHandlerContainer
            .Bake(new SetGanttProcessStyleCommand(style, target, pageObjectKey))
            .Execute();

    public void Dispose() => _subscription.Dispose();

    public void Set(
        IStaticCustomizationTarget target,
        PageObjectKey pageObjectKey,
        IColorSwatchSource colorSource)
    {
        var selector = target.GetSelector();

        // The closure keeps the target and key from this call, so later selections apply to them
        // even after Set is called again with other values.
        _setSelectedCommand = (GanttProcessStyle style) => SetStyle(style, target, pageObjectKey);

        _subscription.Disposable = _resultInspector
            .ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
            .Where(x => x != null)
            .Subscribe(x => Handle(x, selector, colorSource));
    }

    /// <summary>
    /// Pairs a style with its display caption and brushes. The settable properties let CreateOption
    /// fill them with an object initializer.
    /// </summary>
    public record GanttProcessStyleOption(GanttProcessStyle Style)
    {
        public string? Caption { get; set; }
        public SolidColorBrush? Fill { get; set; }
        public SolidColorBrush? Border { get; set; }
    }
}
