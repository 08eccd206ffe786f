/*
 * Stores and loads serialized projects as customer data parts inside a presentation. Each save
 * writes two parts: the serialized project, and a metadata part holding the current version, the
 * file format version and the id of the content part. Reading starts from the metadata parts,
 * follows the content id, and then upgrades the loaded project with migration analyzers chosen by
 * version. Serialization goes through memory streams and a static XML IO factory, and
 * MigrateFromCustomXmlToCustomerData moves projects kept in older custom XML parts into customer
 * data.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization.MigrationAnalyzers;
using Dratanor.Serialization;
using System.Text;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Logging;
using Dratanor.Foundation;
using Dratanor.Oak.Core.References;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Version = System.Version;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.IO
{
    internal sealed class PowerPointFileHandler : IPowerPointFileHandler
    {
        public PowerPointFileHandler(
            IPresentation presentation,
            ISerializationService serializationService,
            Version currentVersion,
            IFileService fileService,
            IUniqueKeyGenerator<PageObjectKey> pageObjectUniqueKeyGenerator)
        {
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _currentVersion = currentVersion ?? throw new ArgumentNullException(nameof(currentVersion));

            // Somewhat inelegant input from FileService to support legacy (embedded) file formats...
            _migrationAnalyzers = ImmutableArray.Create<IMigrationAnalyzer>(
                new ChartModifiersMigrationAnalyzer(),
                new AuxiliaryIndexBasedMigrationAnalyzer(),
                new CompoundPathMigrationAnalyzer(fileService),
                new StackedChartMarginsMigrationAnalyzer(),
                new ChartObjectPlotDefinitionMigrationAnalyzer(),
                new EnsureKeyUniquenessAnalyzer(new Version(20, 19, 17, 0), pageObjectUniqueKeyGenerator),
                new ChartMarginsMigrationAnalyzer(),
                new ValueAxisKeyMigrationAnalyzer(),
                new WaterfallMarginsMigrationAnalyzer());

            // Sorted ascending by Barrier so older migrations run before newer ones; OrderBy is
            // stable, so analyzers with the same barrier keep the listed order.
            _migrationAnalyzers = _migrationAnalyzers.OrderBy(x => x.Barrier).ToImmutableArray();
        }

        /// <summary>
        /// Format version written into every new metadata part.
        /// </summary>
        private const int c_fileFormatVersion = 1;
        private static readonly IIOFactory s_ioFactory;
        private static readonly string s_serializationNamespace2;
        private static readonly string s_serializationNamespace;
        private readonly Version _currentVersion;
        private readonly IPresentation _presentation;
        private readonly ISerializationService _serializationService;
        private ImmutableArray<IMigrationAnalyzer> _migrationAnalyzers = ImmutableArray<IMigrationAnalyzer>.Empty;

        /// <summary>
        /// Runs once per type, so every instance shares the same IO factory and timestamp provider.
        /// </summary>
        static PowerPointFileHandler()
        {
            s_serializationNamespace2 = "http://schemas.example/Grunt/Presentation";
            s_serializationNamespace = "http://schemas.example/Grunt/Serialization";

            var timestampProvider = new SerializationTimestampProvider();
            s_ioFactory = new XmlSerializationWithNamespaceIOFactory(s_serializationNamespace2, timestampProvider);
        }

        /// <summary>
        /// Copies the node's XML into a rewound memory stream and deserializes the package from it
        /// with the shared IO factory.
        /// </summary>
        private SerializationPackage ReadFromNode(CustomXmlNode node)
        {
            SerializationPackage data;
            using (var stream = new MemoryStream())
            {
                WriteStringToStream(stream, node.Xml);

                data = _serializationService.Deserialize<SerializationPackage>(s_ioFactory, stream);
            }
            return data;
        }

        /// <summary>
        /// Rewinds first because serialization leaves the position at the end; disposing the reader
        /// also closes the stream.
        /// </summary>
        private static string ReadStringFromStream(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Applies an analyzer only when the data was saved at or before its barrier and the
        /// running version is past it. Example: data at 1.0, barrier 2.0 and current 3.0 applies
        /// it, while data at 2.5 or a current version of 2.0 skips it. Each applied analyzer
        /// receives the project returned by the previous one.
        /// </summary>
        private SerializationPackage RunAnalyzers(SerializationPackage data)
        {
            foreach (var analyzer in _migrationAnalyzers)
            {
                if (data.Version.CompareTo(analyzer.Barrier) <= 0 && _currentVersion.CompareTo(analyzer.Barrier) > 0)
                {
                    var newProject = analyzer.Analyze(data.Project);
                    data = data.WithProject(newProject);
                }
            }
            return data;
        }

        /// <summary>
        /// Adds a metadata part that points at the content part and returns the id of the new
        /// metadata part.
        /// </summary>
        private Guid SaveMetaDataToPresentation(Guid contentId)
        {
            var metaData = new PowerPointMetaData(_currentVersion, c_fileFormatVersion, contentId);

            var metaDataString = PowerPointMetaData.Write(metaData);
            var nodeId = _presentation.CustomerData.Add(metaDataString);
            return nodeId;
        }

        private Guid SaveProjectToPresentation(Project project)
        {
            // The package is stamped with the running version, which RunAnalyzers later compares
            // against barriers on load.
            var data = new SerializationPackage(project, _currentVersion);

            var projectString = SerializeData(data);

            var nodeId = _presentation.CustomerData.Add(projectString);

            return nodeId;
        }

        private string SerializeData(SerializationPackage data)
        {
            using (var stream = new MemoryStream())
            {
                _serializationService.Serialize(s_ioFactory, stream, data);

                return ReadStringFromStream(stream);
            }
        }

        /// <summary>
        /// leaveOpen is true so the memory stream outlives the writer and can be deserialized;
        /// flushing before the seek puts all text in the stream before it is rewound.
        /// </summary>
        private static void WriteStringToStream(Stream stream, string value)
        {
            using (var writer = new StreamWriter(stream, Encoding.UTF8, 1024, true))
            {
                writer.Write(value);
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Removes both parts of a save: the metadata node and the content node it refers to.
        /// </summary>
        public void DeleteNode(PowerPointMetaDataNode node)
        {
            _presentation.CustomerData.Delete(node.NodeId);
            _presentation.CustomerData.Delete(node.MetaData.ContentId);
        }

        /// <summary>
        /// Does nothing when no legacy content part exists. Otherwise only the first legacy part's
        /// XML is kept, with the old namespace string replaced by the new one. All legacy content
        /// parts are then deleted and the content is added as customer data.
        /// </summary>
        public void MigrateFromCustomXmlToCustomerData()
        {
            // Legacy Custom Xml
            var existingNodes = _presentation.CustomXml.Get(s_serializationNamespace);
            string content;
            if (existingNodes.Length > 0)
            {
                content = existingNodes[0].Xml;
                content = content.Replace(s_serializationNamespace, s_serializationNamespace2);
            }
            else
            {
                return;
            }

            // Delete legacy nodes
            foreach (var node in existingNodes)
            {
                _presentation.CustomXml.Delete(node.Id);
            }


            var contentNodeId = _presentation.CustomerData.Add(content);

            // Legacy XmlMeta Xml yield...
            var metaDataNodes = _presentation.CustomXml.Get(PowerPointMetaData.XmlNamespace);

            PowerPointMetaData metaData;
            // Legacy metadata keeps its version and format version but is repointed to the new
            // content id; without it, a fixed default version and format 0 are used.
            if (metaDataNodes.Length > 0)
            {
                metaData = PowerPointMetaData.Read(metaDataNodes[0].Xml);
                metaData = new PowerPointMetaData(metaData.Version, metaData.FormatVersion, contentNodeId);
            }
            else
            {
                metaData = new PowerPointMetaData(new Version(20, 19, 0), 0, contentNodeId);
            }

            var metaDataString = PowerPointMetaData.Write(metaData);
            _presentation.CustomerData.Add(metaDataString);

            // Dont delete LegacyMeta nodes, as Office will not be able to delete the newly created nodes later
        }

        /// <summary>
        /// Collects every customer data part in the metadata namespace; a part that fails to parse
        /// is logged and skipped so the rest still load.
        /// </summary>
        public ImmutableArray<PowerPointMetaDataNode> ReadMetaData()
        {
            var nodes = _presentation.CustomerData.Get();

            var savedInstances = ImmutableArray.CreateBuilder<PowerPointMetaDataNode>();

            foreach (var node in nodes)
            {
                if (node.NamespaceUri == PowerPointMetaData.XmlNamespace)
                {
                    try
                    {
                        var metaData = PowerPointMetaData.Read(node.Xml);
                        savedInstances.Add(new PowerPointMetaDataNode(metaData, node.Id));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex);
                    }
                }
            }

            return savedInstances.ToImmutable();
        }

        /// <summary>
        /// Throws InvalidOperationException when the content id names no part; a loaded package is
        /// always passed through RunAnalyzers before it is returned.
        /// </summary>
        public SerializationPackage ReadPackage(PowerPointMetaData metaData)
        {
            var maybeContentNode = _presentation.CustomerData.GetById(metaData.ContentId);
            if (!maybeContentNode.HasValue)
            {
                throw new InvalidOperationException($"Could not locate Content with id: {metaData.ContentId}");
            }


            var data = ReadFromNode(maybeContentNode.Value);

            data = RunAnalyzers(data);
            return data;
        }

        /// <summary>
        /// Content is written first because the metadata needs its id, and the returned id is that
        /// of the metadata part. The package's own version is not used, because
        /// SaveProjectToPresentation stamps the current one.
        /// </summary>
        public Guid WritePackage(SerializationPackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            var project = package.Project;

            var contentId = SaveProjectToPresentation(project);
            var metaDataId = SaveMetaDataToPresentation(contentId);
            return metaDataId;
        }
    }
}
