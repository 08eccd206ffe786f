/*
 * Wraps another IPowerPointFileHandler and passes reads and deletes straight through, adding a
 * local backup when writing fails. If the inner WritePackage throws, the package is serialized to
 * an XML file in an AutoRecovery folder under the user content folder, and the original exception
 * is then rethrown. TryAutoRecovery reads such a file back, but only when the presentation holds
 * no saved metadata. Backup and recovery errors are logged and never replace the outcome of the
 * inner handler.
 */
using System;
using System.IO;
using System.Collections.Immutable;
using System.Xml;
using System.Xml.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.ReflectXml;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.ReflectConverters;
using Dratanor.Logging;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.IO
{
    public class BackupFileHandler : IPowerPointFileHandler
    {
        private readonly IEnvironment _environment;
        private readonly IPowerPointFileHandler _inner;
        private readonly IPresentation _presentation;
        private readonly XReflector _reflector;

        public BackupFileHandler(
            IPowerPointFileHandler inner,
            IPresentation presentation, IEnvironment environment)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));

            // The same reflector writes and reads backup files, so both directions use this one
            // set of converters.
            _reflector = new XReflector(
                new ColorConverter(),
                new KeyConverter(),
                new SharedColorSchemeConverter(),
                new ModifierCollectionConverter(),
                new TagCollectionConverter());
        }

        /// <summary>
        /// Creates the AutoRecovery folder if needed and throws InvalidOperationException when the
        /// environment has no user content folder. Example: a key whose string is K gives the path
        /// AutoRecovery/K-backup.gpb inside the user content folder.
        /// </summary>
        private string GenerateAutoRecoveryPath(ProjectKey projectKey)
        {
            var maybeUserContentFolder = _environment.GetUserContentFolder();
            if (!maybeUserContentFolder.HasValue)
            {
                throw new InvalidOperationException("Can not generate AutoRecoveryPath without UserContentFolder");
            }

            var keyString = projectKey.ToString();
            var userContentPath = maybeUserContentFolder.Value;

            var autoRecoveryFolder = Path.Combine(userContentPath, "AutoRecovery");
            if (!Directory.Exists(autoRecoveryFolder))
            {
                Directory.CreateDirectory(autoRecoveryFolder);
            }

            var path = Path.Combine(autoRecoveryFolder, $"{keyString}-backup.gpb");

            return path;
        }

        private string SaveBackup(SerializationPackage package)
        {
            var path = GenerateAutoRecoveryPath(package.Project.Key);

            // No XML declaration and one-space indenting; XmlWriter.Create replaces any earlier
            // backup at the same path.
            var settings = new XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                Indent = true,
                IndentChars = " ",
            };

            using (var writer = XmlWriter.Create(path, settings))
            {
                var element = _reflector.Serialize(package);
                element.WriteTo(writer);
            }

            return path;
        }

        public void DeleteNode(PowerPointMetaDataNode node)
        {
            _inner.DeleteNode(node);
        }

        public ImmutableArray<PowerPointMetaDataNode> ReadMetaData()
        {
            return _inner.ReadMetaData();
        }

        public SerializationPackage ReadPackage(PowerPointMetaData metaData)
        {
            return _inner.ReadPackage(metaData);
        }

        public bool TryAutoRecovery(out SerializationPackage package)
        {
            // Only used on first load
            if (_inner.ReadMetaData().Length > 0)
            {
                package = null;
                return false;
            }

            // Any failure, such as a missing user content folder or unreadable XML, is logged and
            // reported as no recovery.
            try
            {
                var projectKey = ProjectKey.Empty;

                var path = GenerateAutoRecoveryPath(projectKey);
                if (File.Exists(path))
                {
                    package = _reflector.Deserialize<SerializationPackage>(XElement.Load(path));
                    return true;
                }

                package = null;
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                package = null;
                return false;
            }
        }

        /// <summary>
        /// A backup failure is only logged; the bare throw rethrows the inner handler's exception
        /// with its original stack trace.
        /// </summary>
        public Guid WritePackage(SerializationPackage package)
        {
            try
            {
                return _inner.WritePackage(package);
            }
            catch
            {
                try
                {
                    SaveBackup(package);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                throw;
            }
        }
    }
}
