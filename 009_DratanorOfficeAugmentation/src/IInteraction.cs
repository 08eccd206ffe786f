using Dratanor.Events;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The host commands the user runs, for add-in code to follow.
	/// </summary>
	public interface IInteraction
	{
		IEvent<IInteraction, OfficeCommandEventArgs> OfficeCommandAfterAction { get; }

		IEvent<IInteraction, OfficeCommandEventArgs> OfficeCommandBeforeAction { get; }
	}
}
