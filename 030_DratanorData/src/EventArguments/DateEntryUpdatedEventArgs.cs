/*
 * Carries a DataEntry's content before and after an update, together with the entry itself; every
 * value is required, so a null argument throws ArgumentNullException.
 */
using System;
namespace Dratanor.Data.EventArguments
{
	public class DateEntryUpdatedEventArgs : EventArgs
	{
		public DateEntryUpdatedEventArgs(string oldContent, string newContent, DataEntry sender)
		{
			if (oldContent == null) {
				throw new ArgumentNullException(nameof(oldContent));
			}

			if (newContent == null) {
				throw new ArgumentNullException(nameof(newContent));
			}

			if (sender == null) {
				throw new ArgumentNullException(nameof(sender));
			}

			OldContent = oldContent;
			NewContent = newContent;
			Sender = sender;
		}

		public string NewContent { get; }
		public string OldContent { get; }
		public DataEntry Sender { get; }
	}
}
