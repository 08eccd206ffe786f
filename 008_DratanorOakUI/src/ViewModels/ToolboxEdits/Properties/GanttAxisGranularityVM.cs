/*
 * Gathers nineteen toggles for a Gantt chart's date axis into one view model. Days, weeks, months,
 * quarters and years each get a show, a separator and a shade toggle, and there are also weekend
 * show and shade toggles and the automatic shade and separator toggles. Set builds every child
 * through the factory for one page object key, creates the close command from the caller's action,
 * and puts all the children into one disposable group. That group is released by the next Set call
 * or by Dispose, so each child lives from its Set until one of those happens.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;
using System;
using System.Reactive.Disposables;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class GanttAxisGranularityVM : ViewModelBase, IInjectableViewModel, IViewable, IDisposable
	{
		private readonly IViewModelFactory _viewModelFactory;
		/// <summary>
		/// Holds the group made by the latest Set call. Assigning a new group disposes the previous
		/// one, and after Dispose any group assigned later is disposed straight away.
		/// </summary>
		private readonly SerialDisposable _subscription = new SerialDisposable();

		public GanttAxisGranularityVM(IViewModelFactory viewModelFactory)
		{
			_viewModelFactory = viewModelFactory;
		}

		/// <summary>
		/// This and every child property below stay null until Set assigns them.
		/// </summary>
		public ICommand CloseCommand { get; private set; }
		public GanttAxisGranularityDaysSeparatorToggleVM DaysSeparatorProperty { get; private set; }
		public GanttAxisGranularityDaysShadeToggleVM DaysShadeProperty { get; private set; }
		public GanttAxisGranularityDaysToggleVM DaysToggleProperty { get; private set; }
		public GanttAxisGranularityMonthsSeparatorToggleVM MonthsSeparatorProperty { get; private set; }
		public GanttAxisGranularityMonthsShadeToggleVM MonthsShadeProperty { get; private set; }
		public GanttAxisGranularityMonthsToggleVM MonthsToggleProperty { get; private set; }
		public GanttAxisGranularityQuartersSeparatorToggleVM QuartersSeparatorProperty { get; private set; }
		public GanttAxisGranularityQuartersShadeToggleVM QuartersShadeProperty { get; private set; }
		public GanttAxisGranularityQuartersToggleVM QuartersToggleProperty { get; private set; }
		public GanttAxisGranularitySeparatorAutoToggleVM SeparatorAutoProperty { get; private set; }
		public GanttAxisGranularityShadeAutoToggleVM ShadeAutoProperty { get; private set; }
		public GanttAxisWeekendShadeToggleVM WeekendShadeProperty { get; private set; }
		public GanttAxisWeekendToggleVM WeekendToggleProperty { get; private set; }
		public GanttAxisGranularityWeeksSeparatorToggleVM WeeksSeparatorProperty { get; private set; }
		public GanttAxisGranularityWeeksShadeToggleVM WeeksShadeProperty { get; private set; }
		public GanttAxisGranularityWeeksToggleVM WeeksToggleProperty { get; private set; }
		public GanttAxisGranularityYearsSeparatorToggleVM YearsSeparatorProperty { get; private set; }
		public GanttAxisGranularityYearsShadeToggleVM YearsShadeProperty { get; private set; }
		public GanttAxisGranularityYearToggleVM YearToggleProperty { get; private set; }

		/// <summary>
		/// Disposes the current group of children. Before any Set call the group is empty, so this
		/// only marks the holder as disposed.
		/// </summary>
		public void Dispose()
		{
			_subscription.Dispose();
		}

		/// <summary>
		/// The factory creates each child, and the initializer passed to Create gives it the same
		/// key, so all nineteen act on one chart. The properties are replaced one by one, and the
		/// previous children are only disposed when the new group is assigned at the end.
		/// </summary>
		public void Set(PageObjectKey pageObjectKey, Action onClose)
		{
			DaysToggleProperty = _viewModelFactory.Create<GanttAxisGranularityDaysToggleVM>(x => x.Set(pageObjectKey));
			DaysSeparatorProperty = _viewModelFactory.Create<GanttAxisGranularityDaysSeparatorToggleVM>(x => x.Set(pageObjectKey));
			DaysShadeProperty = _viewModelFactory.Create<GanttAxisGranularityDaysShadeToggleVM>(x => x.Set(pageObjectKey));
			WeeksToggleProperty = _viewModelFactory.Create<GanttAxisGranularityWeeksToggleVM>(x => x.Set(pageObjectKey));
			WeeksSeparatorProperty = _viewModelFactory.Create<GanttAxisGranularityWeeksSeparatorToggleVM>(x => x.Set(pageObjectKey));
			WeeksShadeProperty = _viewModelFactory.Create<GanttAxisGranularityWeeksShadeToggleVM>(x => x.Set(pageObjectKey));
			MonthsToggleProperty = _viewModelFactory.Create<GanttAxisGranularityMonthsToggleVM>(x => x.Set(pageObjectKey));
			MonthsSeparatorProperty = _viewModelFactory.Create<GanttAxisGranularityMonthsSeparatorToggleVM>(x => x.Set(pageObjectKey));
			MonthsShadeProperty = _viewModelFactory.Create<GanttAxisGranularityMonthsShadeToggleVM>(x => x.Set(pageObjectKey));
			QuartersToggleProperty = _viewModelFactory.Create<GanttAxisGranularityQuartersToggleVM>(x => x.Set(pageObjectKey));
			QuartersSeparatorProperty = _viewModelFactory.Create<GanttAxisGranularityQuartersSeparatorToggleVM>(x => x.Set(pageObjectKey));
			QuartersShadeProperty = _viewModelFactory.Create<GanttAxisGranularityQuartersShadeToggleVM>(x => x.Set(pageObjectKey));
			YearToggleProperty = _viewModelFactory.Create<GanttAxisGranularityYearToggleVM>(x => x.Set(pageObjectKey));
			YearsSeparatorProperty = _viewModelFactory.Create<GanttAxisGranularityYearsSeparatorToggleVM>(x => x.Set(pageObjectKey));
			YearsShadeProperty = _viewModelFactory.Create<GanttAxisGranularityYearsShadeToggleVM>(x => x.Set(pageObjectKey));
			WeekendToggleProperty = _viewModelFactory.Create<GanttAxisWeekendToggleVM>(x => x.Set(pageObjectKey));
			WeekendShadeProperty = _viewModelFactory.Create<GanttAxisWeekendShadeToggleVM>(x => x.Set(pageObjectKey));
			ShadeAutoProperty = _viewModelFactory.Create<GanttAxisGranularityShadeAutoToggleVM>(x => x.Set(pageObjectKey));
			SeparatorAutoProperty = _viewModelFactory.Create<GanttAxisGranularitySeparatorAutoToggleVM>(x => x.Set(pageObjectKey));

			CloseCommand = new RelayCommand(onClose);
			// Every child created above must be listed here, or it is not disposed with the group.
			// A child added to Set needs adding to this list as well.
			_subscription.Disposable = StableCompositeDisposable.Create(
				DaysToggleProperty,
				DaysSeparatorProperty,
				DaysShadeProperty,
				WeeksToggleProperty,
				WeeksSeparatorProperty,
				WeeksShadeProperty,
				MonthsToggleProperty,
				MonthsSeparatorProperty,
				MonthsShadeProperty,
				QuartersToggleProperty,
				QuartersSeparatorProperty,
				QuartersShadeProperty,
				YearToggleProperty,
				YearsSeparatorProperty,
				YearsShadeProperty,
				WeekendToggleProperty,
				WeekendShadeProperty,
				ShadeAutoProperty,
				SeparatorAutoProperty
			);
		}
	}
}
