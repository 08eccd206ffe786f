/*
 * Edits one plot's value-axis settings. It subscribes to a value-axis observer, copies each
 * incoming result into a set of child property editors, and turns user edits back into commands.
 * Each observer result is first stored in a behavior subject; Handle then refreshes the min/max
 * warnings and fills the editors. For static-style plot definitions, axis, gridline and label
 * visibility are resolved from the syntax package; for other plots they are read straight from the
 * settings. Most edits go through the ValueAxisSettings setter, which bakes and executes a
 * ChangeValueAxisCommand, while visibility toggles on static-style plots send line-thickness or
 * label commands instead. Refreshes write the backing field directly, so incoming results are not
 * echoed back as commands.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Receives results for as long as the observer subscription lives, so an instance must be
    /// disposed to stop updating and issuing commands.
    /// </summary>
    public sealed class ValueAxisPlotPropertyEditVM : ViewModelBase, IViewableWithMetaData, IDisposable, IEnvironmentTriggerProvider
    {
        /// <summary>
        /// Thickness sent when a hidden axis or gridline is turned on for a static-style plot;
        /// turning it off sends 0.0. UpdateValue reads any resolved thickness close to 0.0 as
        /// hidden, so this value must stay clearly above zero.
        /// </summary>
        const double c_minimumLineThickness = 0.25;

        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Holds the latest observer result and starts as null. The show toggles read its Value and
        /// do nothing until a first result has arrived. The environment trigger also listens to it.
        /// </summary>
        private readonly BehaviorSubject<IValueAxisObserverResult> _results;
        private readonly IDisposable _subscription;

        private EventSource<IViewableWithMetaData, System.EventArgs> _metaDataChanged;
        private ViewModelBase _positionProperty;
        /// <summary>
        /// Last settings applied, either from an observer result or from an edit. The Calculate
        /// methods compare against its modes, and the command handlers take its Key for their
        /// customization targets.
        /// </summary>
        private ValueAxisSettings _valueAxisSettings;
        /// <summary>
        /// Source list of min/max notifications. Warnings is a projection of it, so updating this
        /// list refreshes the displayed warnings.
        /// </summary>
        private ImmutableObservableCollection<IPageObjectPlotDefinitionNotification> _warnings;

        public ValueAxisPlotPropertyEditVM(IValueAxisObserver valueAxisObserver, IStatefulCommandHandlerContainer commands)
        {
            // The observer is dereferenced right below, so it must not be null; commands is not
            // checked but is used by almost every edit path.
            KindAssert.True(valueAxisObserver != null);
            _results = new BehaviorSubject<IValueAxisObserverResult>(value: null);

            _commands = commands;
            _plotDefinitionKey = valueAxisObserver.PlotDefinitionKey;
            _resultInspector = valueAxisObserver.ResultInspector;
            // Do pushes each result into _results before Handle runs. Within Handle and the editor
            // callbacks it may set off, _results.Value is therefore already the result being
            // processed.
            _subscription = valueAxisObserver.Do(_results).Subscribe(Handle);

            // The factory reads ValueAxisSettings when it is invoked, not now, so the
            // number-format editor opens with the settings current at that moment.
            OpenNumberFormatCommandParameter = () => new NumberFormatValueAxisEditorVM(valueAxisObserver, ValueAxisSettings.NumberFormatSettings, ValueAxisSettings.Key, commands);

            ClippingAxisProperty = new ClippingAxisPropertyEditVM(commands);

            EnvironmentTrigger = new EnvironmentTrigger(
                commands.ValidationErrors,
                commands.ValidationWarnings,
                commands.RenderingIssues,
                _results,
                (errors, warnings, issues, result) =>
                {
                    // The condition holds only once a result exists and none of the validation
                    // warnings has Error severity; errors and rendering issues are passed in but
                    // not consulted.
                    return result != null && warnings.Any(w => w.Severity == PageObjectNotificationSeverity.Error) == false;
                });

            // Groups the two min/max notification types. It is given to both the max and min
            // decorators so each shows only those notifications.
            var minMaxPlotSettingsNotification = new PageObjectNotificationCategory(typeof(MinMaxPlotSettingsNotification), typeof(MinMaxSettingsNotification));
            _warnings = new ImmutableObservableCollection<IPageObjectPlotDefinitionNotification>();

            Warnings = new WpfObservableCollection<FloatingEditorWarningVM>(_warnings.Selector(x => new FloatingEditorWarningVM(x.Description, x.Severity), ListChangedEventBehavior.FailFast));
            // Max editor with a warning display around it. Before a change is stored,
            // CalculateNewMax may replace the value, so switching to Manual keeps the computed
            // maximum rather than the editor's 0.0.
            ValueAxisMaxProperty = new WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>>(new DefaultPropertyEditVM<ModableValue<double, AxisValueMode>>(new ModableValuePropertyEditVM<double, AxisValueMode>(ModableValue.Create<double>(0.0, SettingMode.Manual)) { ButtonLabel = "Max" })
            {
                Commands = commands,
                OnValueChanging = v => ValueAxisSettings = ValueAxisSettings.WithMaxValue(CalculateNewMax(v)),
            });
            ValueAxisMaxProperty.UpdateWarnings<ValueAxisPlotPropertyEditVM, FloatingEditorWarningVM>(_warnings, Warnings, minMaxPlotSettingsNotification);

            // Min counterpart of the max editor, seeded through CalculateNewMin.
            ValueAxisMinProperty = new WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>>(new DefaultPropertyEditVM<ModableValue<double, AxisValueMode>>(new ModableValuePropertyEditVM<double, AxisValueMode>(ModableValue.Create<double>(0.0, SettingMode.Manual)) { ButtonLabel = "Min" })
            {
                Commands = commands,
                OnValueChanging = v => ValueAxisSettings = ValueAxisSettings.WithMinValue(CalculateNewMin(v)),
            });
            ValueAxisMinProperty.UpdateWarnings<ValueAxisPlotPropertyEditVM, FloatingEditorWarningVM>(_warnings, Warnings, minMaxPlotSettingsNotification);

            // Major tick editor; a switch to Manual is seeded by CalculateNewMajorValue.
            // OnShowAxisChanged also rewrites this value whenever axis visibility changes.
            ValueAxisMajorProperty = new PropertyModeEditVM<double>()
            {
                ButtonLabel = "Major",
                Commands = commands,
                OnValueChanging = v => ValueAxisSettings = ValueAxisSettings.WithMajorValue(CalculateNewMajorValue(v)),
            };

            // The three visibility editors go through handlers that pick between customization
            // commands and plain settings changes, depending on the kind of plot definition.
            ShowValueAxisProperty = new DefaultPropertyEditVM<bool>(value: false)
            {
                OnValueChanged = OnShowAxisChanged,
            };

            ShowGridlinesProperty = new DefaultPropertyEditVM<bool>(value: false)
            {
                OnValueChanged = OnShowGridlinesChanged,
            };

            ShowMajorLabelsProperty = new DefaultPropertyEditVM<ILabelPlacement>(value: LabelPlacementNone.Instance)
            {
                OnValueChanged = OnShowMajorLabelsChanged,
            };

            ClippingVisibilityProperty = new DefaultPropertyEditVM<ClippingVisibility>(value: ClippingVisibility.None)
            {
                OnValueChanged = x => ValueAxisSettings = ValueAxisSettings.WithClipping(x),
            };

            LabelColorProperty = new PropertyModeEditVM<IColorPointer>()
            {
                ButtonLabel = "Font Color",
                Commands = commands,
                OnValueChanging = x => ValueAxisSettings = ValueAxisSettings.WithLabelColor(x),
            };

            // The initial position editor offers Left/Right and starts at Left.
            // UpdatePositionProperty swaps it for an Above/Below editor when a result reports such
            // a position. The cast to Position is valid because the nested enum shares Position's
            // numeric values.
            var horizontalPositioning = new EnumPropertyEditVM<HorizontalPosition>(HorizontalPosition.Left);
            var defaultVerticalPositioning = new DefaultPropertyEditVM<HorizontalPosition>(horizontalPositioning)
            {
                SetValueCommand = new RelayCommand<HorizontalPosition>(x => ValueAxisSettings = ValueAxisSettings.WithPosition((Position)x))
            };
            PositionProperty = defaultVerticalPositioning;

            TickmarkPositionProperty = new DefaultPropertyEditVM<TickmarkPosition>(TickmarkPosition.Outside)
            {
                OnValueChanged = x => ValueAxisSettings = ValueAxisSettings.WithTickMarkPosition(x),
            };

            LineColorProperty = new LinkedColorPropertyModeEditVM(commands)
            {
                OnValueChanging = x => ValueAxisSettings = ValueAxisSettings.WithLineColor(x)
            };

            // Set after the clipping editor exists, so clipping axis edits are folded into the
            // settings like the other editors.
            ClippingAxisProperty.OnValueChanged = x => ValueAxisSettings = ValueAxisSettings.WithClippingAxisSettings(x);

            MetaData = valueAxisObserver.MetaData;
        }

        /// <summary>
        /// A manual major value is seeded only when the stored mode is not Manual and the new value
        /// is Manual. In that case the largest MajorTick among the plot's arranged data becomes the
        /// manual value, or 0.0 if there is no data. For example, ticks 5 and 10 give Manual(10).
        /// In every other case the value passes through unchanged.
        /// </summary>
        private ModableValue<double> CalculateNewMajorValue(ModableValue<double> value)
        {
            if (_valueAxisSettings.MajorValue.Mode != SettingMode.Manual && value.Mode == SettingMode.Manual)
            {
                return ModableValue<double>.Manual(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => x.ValueAxis.MajorTick).DefaultIfEmpty(0.0).Max());
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Seeds a manual max the same way. Switching from a non-manual mode to Manual with
        /// arranged maxima 80 and 120 yields Manual 120, so the axis keeps its current extent; with
        /// no arranged data it yields 0.0.
        /// </summary>
        private ModableValue<double, AxisValueMode> CalculateNewMax(ModableValue<double, AxisValueMode> value)
        {
            if (_valueAxisSettings.MaxValue.Mode != AxisValueMode.Manual && value.Mode == AxisValueMode.Manual)
            {
                return ModableValue<double, AxisValueMode>.Create(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => x.ValueAxis.MaxValue).DefaultIfEmpty(0.0).Max(), AxisValueMode.Manual);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Mirror of CalculateNewMax using the smallest arranged MinValue: minima -5 and 0 give
        /// Manual -5.
        /// </summary>
        private ModableValue<double, AxisValueMode> CalculateNewMin(ModableValue<double, AxisValueMode> value)
        {
            if (_valueAxisSettings.MinValue.Mode != AxisValueMode.Manual && value.Mode == AxisValueMode.Manual)
            {
                return ModableValue<double, AxisValueMode>.Create(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => x.ValueAxis.MinValue).DefaultIfEmpty(0.0).Min(), AxisValueMode.Manual);
            }
            else
            {
                return value;
            }
        }

        private void Handle(IValueAxisObserverResult result)
        {
            // A null result is ignored, leaving the editors and warnings as they were.
            if (result == null)
            {
                return;
            }

            UpdateWarnings(result.Warnings);
            // Static-style plot definitions keep visibility in the syntax package, which only a
            // modifiable page-object result provides. Any other page-object result for such a plot
            // throws NotSupportedException. Other plot definitions are read entirely from the
            // settings.
            if (result.PlotDefinition is IStaticStylePlotDefinition)
            {
                if (result.PageObjectResult is IModifiablePageObjectResult modifiablePackage)
                {
                    UpdateValue(result.ValueAxis, modifiablePackage.Package);
                }
                else
                {
                    throw new NotSupportedException("A IStaticStylePlotDefinition must be contained within a IModifiablePageObject");
                }
            }
            else
            {
                UpdateValueLegacy(result.ValueAxis);
            }
        }

        /// <summary>
        /// For static-style plots, visibility is a line thickness on this axis's customization
        /// target; for other plots it is the ShowAxis flag. Either way the major value then becomes
        /// Automatic when the axis is shown, or Manual 0.0 when it is hidden. That settings change
        /// bakes its own ChangeValueAxisCommand.
        /// </summary>
        private void OnShowAxisChanged(bool value)
        {
            var observerResult = _results.Value;
            if (observerResult == null)
            {
                return;
            }
            if (observerResult.PlotDefinition is IStaticStylePlotDefinition plotDefinition)
            {
                var command = new SetSeriesLineThicknessCommand(
                    lineThickness: value ? c_minimumLineThickness : 0.0,
                    customizationTarget: new SingleValueAxisCustomizationTarget(_valueAxisSettings.Key),
                    plotDefinitionKey: _plotDefinitionKey);
                _commands.Bake(command).Execute();
            }
            else
            {
                ValueAxisSettings = ValueAxisSettings.WithShowAxis(value);
            }

            if (value)
            {
                ValueAxisSettings = ValueAxisSettings.WithMajorValue(ModableValue.Create(0.0, SettingMode.Automatic));
            }
            else
            {
                ValueAxisSettings = ValueAxisSettings.WithMajorValue(ModableValue.Create(0.0, SettingMode.Manual));
            }
        }

        /// <summary>
        /// Works like OnShowAxisChanged but targets the plot's value-axis gridlines and leaves the
        /// major value untouched.
        /// </summary>
        private void OnShowGridlinesChanged(bool value)
        {
            var observerResult = _results.Value;
            if (observerResult == null)
            {
                return;
            }
            if (observerResult.PlotDefinition is IStaticStylePlotDefinition plotDefinition)
            {
                var command = new SetSeriesLineThicknessCommand(
                    lineThickness: value ? c_minimumLineThickness : 0.0,
                    customizationTarget: new ValueAxisGridlinesCustomizationTarget(),
                    plotDefinitionKey: plotDefinition.Key);
                _commands.Bake(command).Execute();
            }
            else
            {
                ValueAxisSettings = ValueAxisSettings.WithShowGridlines(value);
            }
        }

        /// <summary>
        /// For static-style plots, the visibility command goes first; a placement command follows
        /// only when a visible placement was chosen, so choosing None sends no placement. On other
        /// plots only All counts as showing major labels, so choosing Endpoints stores false.
        /// </summary>
        private void OnShowMajorLabelsChanged(ILabelPlacement value)
        {
            var observerResult = _results.Value;
            if (observerResult == null)
            {
                return;
            }
            if (observerResult.PlotDefinition is IStaticStylePlotDefinition plotDefinition)
            {
                var commandVisiblity = new SetLabelVisibilityCommand(
                    visible: value != LabelPlacementNone.Instance,
                    customizationTarget: new ValueAxisLabelCustomizationTarget(_valueAxisSettings.Key),
                    plotDefinitionKey: plotDefinition.Key);
                _commands.Bake(commandVisiblity).Execute();

                if (value != LabelPlacementNone.Instance)
                {
                    var commandPlacement = new SetLabelPlacementCommand(
                        placement: value,
                        customizationTarget: new ValueAxisLabelCustomizationTarget(_valueAxisSettings.Key),
                        plotDefinitionKey: plotDefinition.Key);
                    _commands.Bake(commandPlacement).Execute();
                }
            }
            else
            {
                ValueAxisSettings = ValueAxisSettings.WithShowMajorLabels(value == AxisLabelPlacementOutside.All);
            }
        }

        /// <summary>
        /// Left/Right update the existing horizontal editor, or build one if the current editor is
        /// vertical; Above/Below do the same with a vertical editor. Any other Position leaves the
        /// editor as it is. Replacing the editor goes through the PositionProperty setter, which
        /// raises a change notification.
        /// </summary>
        private void UpdatePositionProperty(Position position)
        {
            switch (position)
            {
                case Position.Left:
                case Position.Right:
                    var verticalPositioning = PositionProperty as DefaultPropertyEditVM<HorizontalPosition>;
                    if (verticalPositioning != null)
                    {
                        verticalPositioning.UpdateValue((HorizontalPosition)position);
                    }
                    else
                    {
                        var horizontalPositioning = new EnumPropertyEditVM<HorizontalPosition>((HorizontalPosition)position);
                        var defaultVerticalPositioning = new DefaultPropertyEditVM<HorizontalPosition>(horizontalPositioning)
                        {
                            SetValueCommand = new RelayCommand<HorizontalPosition>(x => ValueAxisSettings = ValueAxisSettings.WithPosition((Position)x))
                        };
                        PositionProperty = defaultVerticalPositioning;
                    }
                    break;
                case Position.Above:
                case Position.Below:
                    var horizontalPositionProperty = PositionProperty as DefaultPropertyEditVM<VerticalPosition>;
                    if (horizontalPositionProperty != null)
                    {
                        horizontalPositionProperty.UpdateValue((VerticalPosition)position);
                    }
                    else
                    {
                        var verticalPositioningProperty = new EnumPropertyEditVM<VerticalPosition>((VerticalPosition)position);
                        var defaultHorizontalPositioning = new DefaultPropertyEditVM<VerticalPosition>(verticalPositioningProperty)
                        {
                            SetValueCommand = new RelayCommand<VerticalPosition>(x => ValueAxisSettings = ValueAxisSettings.WithPosition((Position)x))
                        };
                        PositionProperty = defaultHorizontalPositioning;
                    }
                    break;
            }
        }
        /// <summary>
        /// Fills the editors from the settings alone. Label placement is derived as follows: a
        /// hidden axis gives None whatever ShowMajorLabels says; a visible axis with major labels
        /// gives All; otherwise Endpoints.
        /// </summary>
        private void UpdateValueLegacy(ValueAxisSettings value)
        {
            var showValueAxis = value.ShowAxis;
            ILabelPlacement labelPlacementOutside;
            if (value.ShowAxis == false)
            {
                labelPlacementOutside = LabelPlacementNone.Instance;
            }
            else if (value.ShowMajorLabels == true)
            {
                labelPlacementOutside = AxisLabelPlacementOutside.All;
            }
            else
            {
                labelPlacementOutside = AxisLabelPlacementOutside.Endpoints;
            }

            ValueAxisMinProperty.UpdateValue(value.MinValue);
            ValueAxisMajorProperty.UpdateValue(value.MajorValue);
            ValueAxisMaxProperty.UpdateValue(value.MaxValue);
            ShowValueAxisProperty.UpdateValue(showValueAxis);
            ShowGridlinesProperty.UpdateValue(value.ShowGridlines);
            ClippingVisibilityProperty.UpdateValue(value.Clipping);
            ShowMajorLabelsProperty.UpdateValue(labelPlacementOutside);
            LabelColorProperty.UpdateValue(value.LabelColor);
            UpdatePositionProperty(value.Position);
            TickmarkPositionProperty.UpdateValue(value.TickPosition);
            LineColorProperty.UpdateValue(value.LineColor);
            ClippingAxisProperty.UpdateValue(value.ClippingSettings);

            // Assigned to the field, not the property, so the refresh neither bakes a
            // ChangeValueAxisCommand nor raises change notifications.
            _valueAxisSettings = value;
        }

        private void UpdateValue(ValueAxisSettings value, ISyntaxPackageResult package)
        {
            // Axis visibility is derived from the resolved line thickness: a thickness close to
            // 0.0 means hidden, and a missing node also counts as hidden. The lookup uses the
            // incoming settings' key, because _valueAxisSettings is replaced only at the end of
            // this method.
            var showValueAxis = package.FindBySelector(new ValueAxisSelector(value.Key))
                .Select(x => package.ResolveValue<double, LineThicknessProperty>(x))
                .DefaultIfEmpty(0.0)
                .First().Pipe(x => x.IsCloseTo(0.0) == false);

            // Gridline visibility uses the same thickness rule, but is looked up by plot
            // definition key rather than axis key.
            var showGridlines = package.FindBySelector(new GridlinePlotDefinitionSelector(_plotDefinitionKey))
                .Select(x => package.ResolveValue<double, LineThicknessProperty>(x))
                .DefaultIfEmpty(0.0)
                .First().Pipe(x => x.IsCloseTo(0.0) == false);

            // Label placement comes from the first ValueAxisLabelAnnotation on this axis's label
            // nodes; if there is none, it is None.
            var labelPlacementOutside = package.FindBySelector(new ValueAxisLabelSelector(value.Key))
                .Select(x => x.Current.Annotation)
                .OfType<ValueAxisLabelAnnotation>()
                .Select(x => x.LabelPlacement)
                .DefaultIfEmpty(LabelPlacementNone.Instance)
                .First();

            // Visibility comes from the package; the remaining editors are filled from the
            // settings, just as in the legacy path.
            ShowValueAxisProperty.UpdateValue(showValueAxis);
            ShowGridlinesProperty.UpdateValue(showGridlines);
            ShowMajorLabelsProperty.UpdateValue(labelPlacementOutside);
            ValueAxisMinProperty.UpdateValue(value.MinValue);
            ValueAxisMajorProperty.UpdateValue(value.MajorValue);
            ValueAxisMaxProperty.UpdateValue(value.MaxValue);
            ClippingVisibilityProperty.UpdateValue(value.Clipping);
            LabelColorProperty.UpdateValue(value.LabelColor);
            UpdatePositionProperty(value.Position);
            TickmarkPositionProperty.UpdateValue(value.TickPosition);
            LineColorProperty.UpdateValue(value.LineColor);
            ClippingAxisProperty.UpdateValue(value.ClippingSettings);

            // As in the legacy path, the field is written last and directly, so no command is
            // produced.
            _valueAxisSettings = value;
        }

        /// <summary>
        /// Keeps only the min/max notifications. The filter is lazy and is enumerated twice: once
        /// to update the displayed list and once to build the decorators' array.
        /// </summary>
        void UpdateWarnings(ImmutableArray<IPageObjectPlotDefinitionNotification> warnings)
        {
            var relevantNotifications = warnings.Where(x => x is MinMaxPlotSettingsNotification || x is MinMaxSettingsNotification);
            _warnings.UpdateItems(relevantNotifications);
            var expectedNotifications = relevantNotifications.Cast<IPageObjectNotification>().ToImmutableArray();

            ValueAxisMaxProperty.SetWarnings(expectedNotifications);
            ValueAxisMinProperty.SetWarnings(expectedNotifications);
        }
        /// <summary>
        /// Stops further observer results and releases the environment trigger; the child editors
        /// are not disposed here.
        /// </summary>
        public void Dispose()
        {
            _subscription.Dispose();
            EnvironmentTrigger.Dispose();
        }
        public ClippingAxisPropertyEditVM ClippingAxisProperty { get; }
        public DefaultPropertyEditVM<ClippingVisibility> ClippingVisibilityProperty { get; }
        public IEnvironmentTrigger EnvironmentTrigger { get; }
        /// <summary>
        /// Change notifications for this property are raised only from the ValueAxisSettings
        /// setter.
        /// </summary>
        public bool IsClippingEnabled => _valueAxisSettings.Clipping != ClippingVisibility.None;
        public PropertyModeEditVM<IColorPointer> LabelColorProperty { get; }
        public LinkedColorPropertyModeEditVM LineColorProperty { get; }

        public IUIMetaData MetaData { get; }

        public UIOperationContentCreator OpenNumberFormatCommandParameter { get; }
        public ICommand OpenNumberFormatCommand { get; }
        public ViewModelBase PositionProperty
        {
            get { return _positionProperty; }
            private set { SetAndNotifyPropertyChanged(ref _positionProperty, value); }
        }
        public DefaultPropertyEditVM<bool> ShowGridlinesProperty { get; }
        public DefaultPropertyEditVM<ILabelPlacement> ShowMajorLabelsProperty { get; }
        public DefaultPropertyEditVM<bool> ShowValueAxisProperty { get; }
        public DefaultPropertyEditVM<TickmarkPosition> TickmarkPositionProperty { get; }
        public PropertyModeEditVM<double> ValueAxisMajorProperty { get; }
        public WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>> ValueAxisMaxProperty { get; }
        public WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>> ValueAxisMinProperty { get; }
        public ValueAxisSettings ValueAxisSettings
        {
            get { return _valueAxisSettings; }
            set
            {
                // SetAndNotifyPropertyChanged reports whether the value changed. Only then is a
                // ChangeValueAxisCommand baked and executed and IsClippingEnabled notified, so
                // assigning an equal value sends nothing.
                if (SetAndNotifyPropertyChanged(ref _valueAxisSettings, value))
                {
                    var command = new ChangeValueAxisCommand(value);
                    _commands.Bake(command).Execute();
                    OnPropertyChanged(nameof(IsClippingEnabled));
                }
            }
        }
        public WpfObservableCollection<FloatingEditorWarningVM> Warnings { get; }

        public IEvent<IViewableWithMetaData, System.EventArgs> MetaDataChanged { get { return _metaDataChanged.Get(); } }

        /// <summary>
        /// Both enums reuse Position's numeric values, so casts between them and Position keep the
        /// same member in either direction.
        /// </summary>
        internal enum HorizontalPosition { Left = (int)Position.Left, Right = (int)Position.Right }
        internal enum VerticalPosition { Above = (int)Position.Above, Below = (int)Position.Below }
    }
}
