/*
 * Has no members beyond those ViewModelBase supplies, and is sealed.
 */
using Dratanor.Library.MVVM;


namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class EmptyDataServiceTrackerVM : ViewModelBase
	{
	}
}
