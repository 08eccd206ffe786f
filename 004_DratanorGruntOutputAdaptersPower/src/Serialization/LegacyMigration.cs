using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Moves the project of a presentation saved by the older persistence into the present one. The older add-in kept
    /// the whole project as one serialization package in the presentation's custom XML (later in its customer data,
    /// under a metadata node naming the package's node), while the shapes carried only their page object's key; now
    /// each shape carries its page object, data service and resources in its own tags. A shape that names a page object
    /// of a package and carries no page object of its own gets it written into its tags; then the package's nodes are
    /// removed. The package's older-version analyzers are not run (they are written against an older project model).
    /// </summary>
    public sealed class LegacyMigration : ILegacyMigration
    {
        internal const string LegacyNamespace = "http://schemas.example/Grunt/Serialization";
        internal const string PackageNamespace = "http://schemas.example/Grunt/Presentation";
        private const string PageObjectKeyTag = "GRUNT-PAGEOBJECT";
        private const string PageObjectTag = "GRUNT-X-PAGEOBJECT";

        private readonly IPageObjectResourceDataFactory _resourceDataFactory;
        private readonly ISerializationService _serializationService;
        private readonly IPageObjectTagSynchronizerFactory _tagSynchronizerFactory;

        public LegacyMigration(
            ISerializationService serializationService,
            IPageObjectTagSynchronizerFactory tagSynchronizerFactory,
            IPageObjectResourceDataFactory resourceDataFactory)
        {
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _tagSynchronizerFactory = tagSynchronizerFactory ?? throw new ArgumentNullException(nameof(tagSynchronizerFactory));
            _resourceDataFactory = resourceDataFactory ?? throw new ArgumentNullException(nameof(resourceDataFactory));
        }

        public void MigrateFromLegacy(IPresentation presentation)
        {
            foreach (var (xml, remove) in LegacyPackages(presentation).ToList())
            {
                var project = Read(xml).Project;
                foreach (var shape in presentation.Slides.SelectMany(slide => slide.Shapes))
                {
                    var key = shape.Tags.GetValueByName(PageObjectKeyTag);
                    if (string.IsNullOrEmpty(key) || !string.IsNullOrEmpty(shape.Tags.GetValueByName(PageObjectTag)))
                        continue;

                    var pageObjectKey = PageObjectKey.FromSerializedString(key);
                    if (!project.FindPageObject(pageObjectKey).HasValue)
                        continue;

                    using var synchronizer = _tagSynchronizerFactory.Create(shape.Tags);
                    synchronizer.Save(_resourceDataFactory.Create(project, pageObjectKey));
                }

                remove();
            }
        }

        /// <summary>
        /// The packages of the presentation, each with what removes its nodes: those in the custom XML (the oldest
        /// form, under the older namespace) and those in the customer data that a metadata node names.
        /// </summary>
        private static IEnumerable<(string Xml, Action Remove)> LegacyPackages(IPresentation presentation)
        {
            foreach (var node in presentation.CustomXml.Get(LegacyNamespace))
                yield return (node.Xml.Replace(LegacyNamespace, PackageNamespace), () => presentation.CustomXml.Delete(node.Id));

            var customerData = presentation.CustomerData.Get();
            foreach (var metaNode in customerData.Where(x => x.NamespaceUri == PowerPointMetaData.XmlNamespace))
            {
                var contentId = PowerPointMetaData.Read(metaNode.Xml).ContentId;
                var content = customerData.FirstOrDefault(x => Guid.TryParse(x.Id, out var id) && id == contentId);
                if (content is null)
                    continue;

                yield return (content.Xml, () =>
                {
                    presentation.CustomerData.Delete(content.Id);
                    presentation.CustomerData.Delete(metaNode.Id);
                });
            }
        }

        private SerializationPackage Read(string xml)
        {
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
            return _serializationService.Deserialize<SerializationPackage>(
                new XmlSerializationWithNamespaceIOFactory(PackageNamespace, new SerializationTimestampProvider()), stream);
        }
    }
}
