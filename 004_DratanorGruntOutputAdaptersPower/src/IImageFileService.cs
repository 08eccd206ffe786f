/*
 * Returns a file path for an artifact's image, creating the file when needed; path artifacts also
 * take a border pen and an offset.
 */
using Dratanor.Elements.Artifacts;
using System;
using System.Drawing;
using Dratanor.Library.Geometry;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IImageFileService : IDisposable
    {
        string GetOrCreateFile(MultiPathArtifact artifact);
        string GetOrCreateFile(PathArtifact artifact, Pen border, Vector offset);
    }
}
