/*
 * Carries a content change forwarded by a library: the old and new text, the entry that changed
 * and the library holding it. DataLibrary builds it from DateEntryUpdatedEventArgs, and all four
 * values must be non-null.
 */
using System;

namespace Dratanor.Data.EventArguments
{
	public class EntryAlteredEventArgs : EventArgs
	{
		public EntryAlteredEventArgs(string oldContent, string newContent, DataEntry sender, IDataLibrary library)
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

			if (library == null) {
				throw new ArgumentNullException(nameof(library));
			}

			OldContent = oldContent;
			NewContent = newContent;
			Sender = sender;
			Library = library;
		}

		public IDataLibrary Library { get; }
		public string NewContent { get; }
		public string OldContent { get; }
		public DataEntry Sender { get; }
	}
}
