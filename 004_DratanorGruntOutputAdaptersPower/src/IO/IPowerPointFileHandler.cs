/*
 * Reads and deletes PowerPoint metadata nodes, reads a serialization package described by
 * metadata, and writes a package, returning a Guid.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.IO
{
	using System;
	using System.Collections.Immutable;
	using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;

	public interface IPowerPointFileHandler
	{
		void DeleteNode(PowerPointMetaDataNode node);

		ImmutableArray<PowerPointMetaDataNode> ReadMetaData();

		SerializationPackage ReadPackage(PowerPointMetaData metaData);

		Guid WritePackage(SerializationPackage package);
	}
}
