using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Reads the page object a shape's tags hold. A shape without the page object key tag holds
    /// none (null); a shape whose data fails to load still yields its key, with the exception.
    /// </summary>
    public sealed class ShapePageObjectInfoFactory : IShapePageObjectInfoFactory
    {
        private readonly IPageObjectTagSynchronizerFactory _tagSynchronizerFactory;

        public ShapePageObjectInfoFactory(IPageObjectTagSynchronizerFactory tagSynchronizerFactory)
        {
            _tagSynchronizerFactory = tagSynchronizerFactory;
        }

        public PageObjectInfo Create(IShape shape)
        {
            var serializedKey = shape.Tags.GetValueByName(PowerPointTagKeys.PageObjectKey);
            if (string.IsNullOrEmpty(serializedKey))
            {
                return null;
            }

            var pageObjectKey = PageObjectKey.FromSerializedString(serializedKey);
            var synchronizer = _tagSynchronizerFactory.Create(shape.Tags);
            try
            {
                return new PageObjectInfo(pageObjectKey, shape, synchronizer, synchronizer.Load(), null);
            }
            catch (Exception exception)
            {
                return new PageObjectInfo(pageObjectKey, shape, synchronizer, null, exception);
            }
        }
    }
}
