/*
 * Declares no members of its own, inheriting everything from ViewModelBase.
 */
using Dratanor.Library.MVVM;


namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class EmbeddedDataServiceTrackerVM : ViewModelBase
	{
	}
}
