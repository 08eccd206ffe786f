using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Describes a slide template and the index of a slide on that template. This is used to point a slide on the slide template.
/// </summary>
/// <param name="TemplateId">Id of the template.</param>
/// <param name="SlideIndex">Index of the slide.</param>
public record SlidePointerTemplateData(string TemplateId, int SlideIndex) {

	/// <summary>
	/// Member ids 0 and 1 identify the fields in stored data, so they must stay stable.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<SlidePointerTemplateData> {
		protected override void Configure() {
			SkipConstructor = true;
			// TemplateId is registered as nullable, so stored data may yield a null TemplateId.
			RegisterMember<string?>(
				fieldNumber: 0u,
				memberName: nameof(TemplateId)
			);
			RegisterMember<int>(
				fieldNumber: 1u,
				memberName: nameof(SlideIndex)
			);
		}
	}
}
