/*
 * Offers the name of every PlotType value. Picking one parses the name back to a PlotType and
 * executes CreateChartObject with it, when that command is set. It then raises RequestClose, so
 * the host can close the view whether or not a command was assigned.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	public partial class ShowChartPlotTypesControl : IViewableWithMetaData, ICloseRequester
	{
		private EventSource<IViewableWithMetaData, System.EventArgs> _metaDataChanged;
		private EventSource<ICloseRequester, System.EventArgs> _requestClose;

		#region Public constructors

		public ShowChartPlotTypesControl()
		{
			InitializeComponent();
			PlotTypes = System.Enum.GetNames(typeof(PlotType));
		}

		#endregion


		#region Public properties

		public ICommand CreateChartObject { get; set; }

		/// <summary>
		/// A new metadata object with a fixed title and icon is built on each read.
		/// </summary>
		public IUIMetaData MetaData => new ManualMetaData("Chart plot types", AbstractIcons.SpecializedChart);

		public IEvent<IViewableWithMetaData, System.EventArgs> MetaDataChanged => _metaDataChanged.Get();

		/// <summary>
		/// Gets an array that contains all plot types.
		/// </summary>
		public string[] PlotTypes { get; }

		public IEvent<ICloseRequester, System.EventArgs> RequestClose => _requestClose.Get();

		#endregion


		#region Public methods

		/// <summary>
		/// Enum.Parse throws ArgumentException for a name that is not a PlotType member, before any
		/// command runs or close is requested.
		/// </summary>
		public void CreateChartPlotType(string selectedPlotType)
		{
			PlotType plotType = (PlotType)System.Enum.Parse(typeof(PlotType), selectedPlotType);
			CreateChartObject?.Execute(plotType);
			_requestClose.Raise(this, System.EventArgs.Empty);
		}

		#endregion


		#region Private methods

		private void PlotTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only the first added item is used. A change that only removes a selection adds
			// nothing, so it does nothing.
			if (e.AddedItems.Count > 0)
			{
				string selectedPlotType = e.AddedItems[0].ToString();
				CreateChartPlotType(selectedPlotType);
			}
		}

		#endregion
	}
}
