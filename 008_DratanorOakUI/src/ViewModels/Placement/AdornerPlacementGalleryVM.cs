/*
 * Exposes a fixed set of layout placement presets as bindable properties, plus one command for
 * picking one of them. Executing SelectTemplate with a preset passes it to whichever command the
 * owner assigned to TemplateSelected, then raises RequestClose so the host can close the gallery.
 * The metadata title and icon are fixed at construction.
 */
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels.Placement
{
	public class AdornerPlacementGalleryVM : ViewModelBase, IViewableWithMetaData, Dratanor.Oak.UI.Interfaces.ICloseRequester
	{
		private Dratanor.Events.EventSource<IViewableWithMetaData, System.EventArgs> _metaDataChanged;
		private Dratanor.Events.EventSource<Dratanor.Oak.UI.Interfaces.ICloseRequester, System.EventArgs> _requestClose;
		public AdornerPlacementGalleryVM()
		{
			MetaData = new ManualMetaData("Select template", AbstractIcons.Alert);
			// The command parameter is the chosen LayoutPlacementSettings, which the view takes
			// from one of the preset properties below.
			SelectTemplate = new RelayCommand<LayoutPlacementSettings>(OnSelectTemplate);
		}
		public LayoutPlacementSettings BottomCenter => LayoutPlacementSettings.BottomCenter;

		public LayoutPlacementSettings BottomEdgeCenter => LayoutPlacementSettings.BottomEdgeCenter;

		public LayoutPlacementSettings BottomLeftEdge => LayoutPlacementSettings.BottomLeftEdge;

		public LayoutPlacementSettings BottomLeft => LayoutPlacementSettings.BottomLeft;

		public LayoutPlacementSettings BottomRightEdge => LayoutPlacementSettings.BottomRightEdge;

		public LayoutPlacementSettings BottomRight => LayoutPlacementSettings.BottomRight;

		/// <summary>
		/// Default is the only preset whose name differs from the setting it returns: it yields
		/// ReplaceMiddleCenter.
		/// </summary>
		public LayoutPlacementSettings Default => LayoutPlacementSettings.ReplaceMiddleCenter;

		public IUIMetaData MetaData { get; }

		public LayoutPlacementSettings MiddleLeftEdge => LayoutPlacementSettings.MiddleLeftEdge;

		public LayoutPlacementSettings MiddleLeft => LayoutPlacementSettings.MiddleLeft;

		public LayoutPlacementSettings MiddleRightEdge => LayoutPlacementSettings.MiddleRightEdge;

		public LayoutPlacementSettings MiddleRight => LayoutPlacementSettings.MiddleRight;
		public ICommand SelectTemplate { get; }

		/// <summary>
		/// Assigned by the owner after construction. If it is left null, a selection only closes
		/// the gallery and the preset is dropped.
		/// </summary>
		public ICommand TemplateSelected { get; set; }

		public LayoutPlacementSettings TopCenter => LayoutPlacementSettings.TopCenter;

		public LayoutPlacementSettings TopEdgeCenter => LayoutPlacementSettings.TopEdgeCenter;

		public LayoutPlacementSettings TopLeftEdge => LayoutPlacementSettings.TopLeftEdge;

		public LayoutPlacementSettings TopLeft => LayoutPlacementSettings.TopLeft;

		public LayoutPlacementSettings TopRightEdge => LayoutPlacementSettings.TopRightEdge;

		public LayoutPlacementSettings TopRight => LayoutPlacementSettings.TopRight;
		/// <summary>
		/// Callers can subscribe through Get, but only this class holds the source and can raise
		/// it.
		/// </summary>
		public IEvent<IViewableWithMetaData, System.EventArgs> MetaDataChanged => this._metaDataChanged.Get();
		public IEvent<Dratanor.Oak.UI.Interfaces.ICloseRequester, System.EventArgs> RequestClose => this._requestClose.Get();
		/// <summary>
		/// The selection is forwarded first and the close request comes after, so the receiver
		/// handles the preset before listeners on RequestClose react.
		/// </summary>
		private void OnSelectTemplate(LayoutPlacementSettings container)
		{
			TemplateSelected?.Execute(container);
			_requestClose.Raise(this, System.EventArgs.Empty);
		}
	}
}
