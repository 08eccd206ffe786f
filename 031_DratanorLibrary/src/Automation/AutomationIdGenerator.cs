/*
 * Joins the simple names of a view model type and a data context type with an underscore; the
 * two-type-argument overload forwards to the Type-based one.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Library.Automation {
	public static class AutomationIdGenerator {

		public static string Generate<TViewModel, TDataContext>()
			where TViewModel : IViewModel {

			return Generate<TViewModel>(typeof(TDataContext));
		}

		public static string Generate<TViewModel>(
			System.Type dataContextType)
			where TViewModel : IViewModel {

			var viewModelName = typeof(TViewModel).Name;
			var dataContextName = dataContextType.Name;
			// Type.Name omits the namespace, so a MainViewModel with a Person data context gives
			// "MainViewModel_Person".
			return viewModelName + "_" + dataContextName;
		}
	}
}
