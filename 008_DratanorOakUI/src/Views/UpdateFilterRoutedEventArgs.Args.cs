using System.Windows;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.Views
{
	/// <summary>
	/// Routed event data of a template source asking the gallery to change its filter.
	/// </summary>
	public sealed class UpdateFilterRoutedEventArgs : RoutedEventArgs
	{
		public UpdateFilterRoutedEventArgs(RoutedEvent routedEvent, object source, ITemplateFilterAdjustment adjustment) : base(routedEvent, source)
		{
			Adjustment = adjustment;
		}

		public ITemplateFilterAdjustment Adjustment { get; }
	}
}
