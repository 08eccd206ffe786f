using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// What a tagged shape holds: its page object key, its tag synchronizer, and either the data
    /// loaded from its tags or the exception that loading threw.
    /// </summary>
    public sealed class PageObjectInfo
    {
        public PageObjectInfo(PageObjectKey pageObjectKey, IShape shape, IPageObjectTagSynchronizer synchronizer,
            PageObjectResourceData data, Exception exception)
        {
            PageObjectKey = pageObjectKey;
            Shape = shape;
            Synchronizer = synchronizer;
            Data = data;
            Exception = exception;
        }

        public PageObjectResourceData Data { get; }

        public Exception Exception { get; }

        public PageObjectKey PageObjectKey { get; }

        public IShape Shape { get; }

        public IPageObjectTagSynchronizer Synchronizer { get; }
    }
}
