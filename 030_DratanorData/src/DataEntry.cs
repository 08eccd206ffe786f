/*
 * Holds one piece of string content with a unique key, and raises ContentUpdated with the old and
 * new text whenever Update actually changes it; a nested serializer stores the content and the
 * key.
 */
using System;
using Dratanor.Data.EventArguments;
using Dratanor.Events;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data
{
	public class DataEntry
	{
		#region Fields

		private readonly Key _key;
		private EventSource<DataEntry, DateEntryUpdatedEventArgs> _contentUpdated;

		#endregion

		#region Constructors

		public DataEntry(string content)
		{
			if (content == null) {
				throw new ArgumentNullException(nameof(content));
			}

			Content = content;
			_key = Key.CreateUnique();
		}

		#endregion

		#region Properties

		public string Content { get; private set; }
		public Key Key { get { return _key; } }
		public IEvent<DataEntry, DateEntryUpdatedEventArgs> ContentUpdated { get { return _contentUpdated.Get(); } }

		#endregion

		#region Methods

		public void Update(string content)
		{
			if (content == null) {
				throw new ArgumentNullException(nameof(content));
			}

			// Ordinal comparison is case-sensitive: updating "abc" to "abc" returns with no event,
			// while updating "abc" to "ABC" raises one.
			if (string.Compare(content, Content, StringComparison.Ordinal) == 0) {
				return;
			}

			// The old text is captured before it is overwritten so the event can carry both
			// values.
			var oldContent = Content;
			Content = content;

			_contentUpdated.Raise(this, new DateEntryUpdatedEventArgs(oldContent, Content, this));
		}

		#endregion

		#region Serializer

		public sealed class Serializer : CompositeSerializer<DataEntry>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember<string>(0, "Content");
				// Members are bound by name, so renaming Content or _key requires changing these
				// strings.
				RegisterMember<Key>(1, "_key");
			}
		}

		#endregion
	}
}
