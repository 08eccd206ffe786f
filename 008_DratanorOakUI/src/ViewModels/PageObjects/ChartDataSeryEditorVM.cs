/*
 * A row for one chart series that wraps an immutable data snapshot and exposes its name, colour,
 * visibility, axis side and settings choice for binding. User edits are not written into the
 * snapshot: visibility toggles, axis moves and settings choices are each baked as a command
 * against the page object. New snapshots arrive through Update, which recomputes the derived state
 * and raises change notifications for the view.
 */
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using DynamicData;
using DynamicData.Binding;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;



namespace Dratanor.Oak.UI.ViewModels.PageObjects
{

	public sealed class ChartDataSeryEditorVM : ViewModelBase
	{
		readonly IStatefulCommandHandlerContainer _commands;
		readonly PageObjectKey _pageObjectKey;
		/// <summary>
		/// Replaced wholesale by Update; every public property reads from the current snapshot.
		/// </summary>
		ChartDataSeryData _data;

		public ChartDataSeryEditorVM(ChartDataSeryData data, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
		{
			_data = data;
			_pageObjectKey = pageObjectKey;
			_commands = commands;
			PrimaryAxisCommand = new RelayCommand(OnPrimaryAxisCommand);
			SecondaryAxisCommand = new RelayCommand(OnSecondaryAxisCommand);
			// Derived state is computed once here so bindings have values before the first Update.
			UpdateProperties();
		}

		public SolidColorBrush Fill => new SolidColorBrush(_data.Color);

		public bool HasOptions { get; private set; }

		public int Index => _data.Index;

		public bool IsAssignedToNear { get; private set; }

		public bool IsHorizontal => _data.ChartDirection == ChartDirection.Horizontal;

		/// <summary>
		/// The getter reads the snapshot, while the setter only sends an include or exclude command
		/// for this series key; the value read back changes when a new snapshot arrives through
		/// Update.
		/// </summary>
		public bool IsVisible
		{
			get { return _data.Result.Series.IsVisible; }

			set
			{
				if (value)
					_commands.Bake(new ChartObjectIncludeSeriesCommand(_pageObjectKey, ImmutableArray.Create(_data.Result.Series.Key))).Execute();
				else
					_commands.Bake(new ChartObjectExcludeSeriesCommand(_pageObjectKey, ImmutableArray.Create(_data.Result.Series.Key))).Execute();
			}
		}

		public SeriesKey? Key => _data.Result.Key;

		public string Name => _data.Result.Name.ToPlainText();

		public ICommand PrimaryAxisCommand { get; }

		public ICommand SecondaryAxisCommand { get; }

		public ToolboxSelectPropertyEditVM<IPlotSeriesSettings> SettingsType { get; private set; }

		public bool SupportsMultipleAxis { get; private set; }

		/// <summary>
		/// Bar-with-line plots offer two choices, the default settings and a line; any other plot
		/// type offers only the series' current settings, so HasOptions is false there.
		/// </summary>
		ImmutableArray<OptionVM<IPlotSeriesSettings>> GetOptions()
		{
			IPlotDefinition pd = _data.PlotDefinitionResult.PlotDefinition;

			switch(pd)
			{
				case StackedBarWithLinePlotDefinition _:
					return ImmutableArray.Create(
						OptionVM.Create(DefaultPlotSeriesSettings.Create() as IPlotSeriesSettings, "Stacked"),
						OptionVM.Create(CombineAsLinePlotSeriesSettings.Create() as IPlotSeriesSettings, "Line"));

				case ClusteredBarWithLinePlotDefinition _:
					return ImmutableArray.Create(
						OptionVM.Create(DefaultPlotSeriesSettings.Create() as IPlotSeriesSettings, "Clustered"),
						OptionVM.Create(CombineAsLinePlotSeriesSettings.Create() as IPlotSeriesSettings, "Line"));

				default:
					return ImmutableArray.Create(OptionVM.Create(_data.Result.Series.Settings, "Default"));
			}
		}

		/// <summary>
		/// Does nothing when the series already sits on the near axis; otherwise moves it to Left
		/// on horizontal charts and to Top on other charts.
		/// </summary>
		void OnPrimaryAxisCommand()
		{
			if (UsesNearAxis())
				return;

			Position position = IsHorizontal ? Position.Left : Position.Top;
			_commands.Bake(new MoveSeriesToAxisWithPositionCommand(position, _data.Result.Key, _data.PlotDefinitionResult.PlotDefinition.Key, _pageObjectKey)).Execute();
		}

		/// <summary>
		/// Does nothing unless the series is on the near axis, so a series whose axis settings are
		/// not found is never moved to the far side by this command.
		/// </summary>
		void OnSecondaryAxisCommand()
		{
			if (!UsesNearAxis())
				return;

			Position position = IsHorizontal ? Position.Right : Position.Bottom;
			_commands.Bake(new MoveSeriesToAxisWithPositionCommand(position, _data.Result.Key, _data.PlotDefinitionResult.PlotDefinition.Key, _pageObjectKey)).Execute();
		}

		void OnSeriesTypeChanged(IPlotSeriesSettings setting)
		{
			_commands.Bake(new SetSeriesSettingsCommand(_data.Result.Key, setting, _data.PlotDefinitionResult.PlotDefinitionKey)).Execute();
		}

		/// <summary>
		/// Bar-with-line plots and plain line plots allow a second value axis; every other plot
		/// type reports false.
		/// </summary>
		bool PlotdefinitionSupportsMultipleAxis()
		{
			switch(_data.PlotDefinitionResult.PlotDefinition)
			{
				case StackedBarWithLinePlotDefinition _:
				case ClusteredBarWithLinePlotDefinition _:
				case LinePlotDefinition _:
					return true;
			}

			return false;
		}

		void UpdateProperties()
		{
			ImmutableArray<OptionVM<IPlotSeriesSettings>> options = GetOptions();

			HasOptions = options.Length > 1;

			SupportsMultipleAxis = PlotdefinitionSupportsMultipleAxis();

			IsAssignedToNear = UsesNearAxis();

			// Created once so the binding keeps the same object; later snapshots refresh its
			// options and selected value in place, and the user's choice goes through
			// OnSeriesTypeChanged.
			if (SettingsType == null)
				SettingsType = new ToolboxSelectPropertyEditVM<IPlotSeriesSettings>(_data.Result.Series.Settings, options) { SetValueCommand = new RelayCommand<IPlotSeriesSettings>(x => OnSeriesTypeChanged(x)) };
			else
			{
				SettingsType.UpdateOptions(options);
				SettingsType.UpdateValue(_data.Result.Series.Settings);
			}
		}

		/// <summary>
		/// Looks up the plot's value-axis settings whose key matches the series' value axis key. On
		/// a horizontal chart an axis at Left counts as near and one at Right does not; with no
		/// matching axis the result is false.
		/// </summary>
		bool UsesNearAxis()
		{
			Position primary = IsHorizontal ? Position.Left : Position.Top;
			var valueAxisSettings = _data.PlotDefinitionResult.PlotDefinition.ValueAxisSettings.Where(x => x.Key == _data.Result.Series.ValueAxisKey).FirstOrDefault();
			if (valueAxisSettings == null)
				return false;

			return valueAxisSettings.Position == primary;
		}

		/// <summary>
		/// Called for the same series key, so Key stays constant and gets no notification, while
		/// every derived property is raised so the view rereads the new snapshot.
		/// </summary>
		public void Update(ChartDataSeryData cs)
		{
			_data = cs;
			UpdateProperties();
			OnPropertyChanged(nameof(Index));
			OnPropertyChanged(nameof(Name));
			OnPropertyChanged(nameof(IsVisible));
			OnPropertyChanged(nameof(IsAssignedToNear));
			OnPropertyChanged(nameof(Fill));
			OnPropertyChanged(nameof(HasOptions));
			OnPropertyChanged(nameof(SupportsMultipleAxis));
			OnPropertyChanged(nameof(SettingsType));
			OnPropertyChanged(nameof(IsHorizontal));
		}
	}
}
