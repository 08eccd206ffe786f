using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Configures connection to a template.
/// </summary>
/// <param name="CollectionId">Id of the template collections.</param>
///  <param name="TemplateId">Id of the template within collection.</param>
/// <param name="Version">Version of the template.</param>
/// <param name="KeepData">Expected to be true if the page uses the data of the template.</param>
public record TemplateConnection(string CollectionId, string TemplateId, string Version, bool KeepData) {

	public sealed class Serializer : CompositeSerializer<TemplateConnection> {
		/// <summary>
		/// Data written before member 3 existed reads KeepData as false.
		/// </summary>
		protected override void Migrate(IMigrationMessage message) {
			message.SetMigrationDefaultValue(3u, false);
		}

		protected override void Configure() {
			SkipConstructor = true;
			RegisterMember<string>(
				fieldNumber: 0u,
				memberName: nameof(CollectionId)
			);
			RegisterMember<string>(
				fieldNumber: 1u,
				memberName: nameof(TemplateId)
			);
			RegisterMember<string>(
				fieldNumber: 2u,
				memberName: nameof(Version)
			);
			// Member 3 was added after the first three, and Migrate supplies its default.
			RegisterMember<bool>(
				fieldNumber: 3u,
				memberName: nameof(KeepData)
			);
		}
	}
}
