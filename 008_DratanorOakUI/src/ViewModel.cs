using System;

using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;



namespace Dratanor.Oak.UI
{
	/// <summary>
	/// Base class for ViewModels that need the UI manager.
	/// </summary>
	public class ViewModel : ViewModelBase
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards, since the constructor rejects a
		/// null manager.
		/// </summary>
		private readonly IUIManager _uiManager;
		public ViewModel(IUIManager uiManager)
		{
			if (uiManager == null)
				throw new ArgumentNullException("uiManager");

			this._uiManager = uiManager;
		}
	}
}
