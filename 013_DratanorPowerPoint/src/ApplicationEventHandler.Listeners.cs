/*
 * Subscribes the class's handlers to nine host application events, and unsubscribes exactly the
 * same handlers, so after ListenersRemove the host holds no reference to them.
 */
namespace Dratanor.PowerPoint
{
	/// <summary>
	/// Attaches the handlers to the host application's events, and detaches the same handlers.
	/// </summary>
	internal sealed partial class ApplicationEventHandler
	{
		/// <summary>
		/// Calling this twice without ListenersRemove in between attaches each handler twice, since
		/// += adds another subscription each time, and each event then reaches its handler twice.
		/// </summary>
		private void ListenersAdd()
		{
			_com_application.ColorSchemeChanged += Application_ColorSchemeChanged;
			_com_application.NewPresentation += Application_NewPresentation;
			_com_application.PresentationBeforeSave += Application_PresentationBeforeSave;
			_com_application.PresentationCloseFinal += Application_PresentationCloseFinal;
			_com_application.PresentationNewSlide += Application_PresentationNewSlide;
			_com_application.PresentationOpen += Application_PresentationOpen;
			_com_application.WindowActivate += Application_WindowActivate;
			_com_application.WindowDeactivate += Application_WindowDeactivate;
			_com_application.WindowSelectionChange += Application_WindowSelectionChange;
		}

		/// <summary>
		/// Must name the same method groups as ListenersAdd; a handler added there but missing here
		/// stays attached.
		/// </summary>
		private void ListenersRemove()
		{
			_com_application.ColorSchemeChanged -= Application_ColorSchemeChanged;
			_com_application.NewPresentation -= Application_NewPresentation;
			_com_application.PresentationBeforeSave -= Application_PresentationBeforeSave;
			_com_application.PresentationCloseFinal -= Application_PresentationCloseFinal;
			_com_application.PresentationNewSlide -= Application_PresentationNewSlide;
			_com_application.PresentationOpen -= Application_PresentationOpen;
			_com_application.WindowActivate -= Application_WindowActivate;
			_com_application.WindowDeactivate -= Application_WindowDeactivate;
			_com_application.WindowSelectionChange -= Application_WindowSelectionChange;
		}
	}
}
