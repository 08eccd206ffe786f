namespace Dratanor.Oak.UI.Views
{
	using Dratanor.Oak.UI.Interfaces;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for InsertTemplateView.
	/// </summary>
	public partial class InsertTemplateView : UserControl
	{
		/// <summary>
		/// Builds the control from its XAML; the view model is supplied through DataContext by
		/// whoever hosts the dialog.
		/// </summary>
		public InsertTemplateView()
		{
			InitializeComponent();
		}
	}
}
