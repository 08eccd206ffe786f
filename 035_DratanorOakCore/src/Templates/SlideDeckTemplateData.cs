/*
 * Wraps a deck's slide connections in a record and pairs it with a composite serializer that sets
 * SkipConstructor and registers Slides as member 0.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

public sealed record SlideDeckTemplateData(FunctionalList<TemplateConnection> Slides)
{
    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<SlideDeckTemplateData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<FunctionalList<TemplateConnection>>(0, nameof(Slides));
        }
    }
}
