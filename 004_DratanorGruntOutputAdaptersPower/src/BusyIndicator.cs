/*
 * WPF control that exposes IsBusy and State as dependency properties for its template to bind to.
 * The static constructor registers both properties and overrides the default style key, so WPF
 * looks up the style keyed by BusyIndicator's type.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public sealed class BusyIndicator : Control
	{
		public static readonly DependencyProperty IsBusyProperty;
		public static readonly DependencyProperty StateProperty;

		static BusyIndicator()
		{
			// IsBusy defaults to false, so the control starts out idle until a binding or setter
			// changes it.
			IsBusyProperty = DependencyProperty.Register(
				"IsBusy", typeof(bool), typeof(BusyIndicator),
				new FrameworkPropertyMetadata(false));

			StateProperty = DependencyProperty.Register(
				"State", typeof(ProgressState), typeof(BusyIndicator),
				new FrameworkPropertyMetadata(propertyChangedCallback: null));

			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(BusyIndicator),
				new FrameworkPropertyMetadata(typeof(BusyIndicator)));
		}

		public bool IsBusy
		{
			get => (bool) GetValue(IsBusyProperty);
			set => SetValue(IsBusyProperty, value);
		}

		public ProgressState State
		{
			get => (ProgressState) GetValue(StateProperty);
			set => SetValue(StateProperty, value);
		}
	}
}
