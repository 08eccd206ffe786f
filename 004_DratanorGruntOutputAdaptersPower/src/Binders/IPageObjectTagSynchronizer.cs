/*
 * Loads and saves a page object's resource data and its shape bounds, and publishes resource data
 * that was changed externally. LoadBounds can return null.
 */
using System;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageObjectTagSynchronizer : IDisposable
    {
        IObservable<PageObjectResourceData> ExternalChange { get; }

        Rectangle? LoadBounds();
        PageObjectResourceData Load();

        void SaveBounds(Rectangle bounds);
        void Save(PageObjectResourceData data);
    }
}
