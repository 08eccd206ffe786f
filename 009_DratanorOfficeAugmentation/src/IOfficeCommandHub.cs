using Dratanor.Events;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// Tells before and after each watched host command runs.
	/// </summary>
	public interface IOfficeCommandHub
	{
		IEvent<IOfficeCommandHub, OfficeCommandEventArgs> BeforeAction { get; }

		IEvent<IOfficeCommandHub, OfficeCommandEventArgs> AfterAction { get; }

		void AddCommand(IOfficeCommand command);
	}
}
