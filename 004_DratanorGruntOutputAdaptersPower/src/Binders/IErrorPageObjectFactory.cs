/*
 * Builds an ErrorPageObject for a page object key and its shape from the exception that occurred
 * and the given localization info.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public interface IErrorPageObjectFactory
{
    ErrorPageObject CreateErrorPageObject(PageObjectKey pageObjectKey, IShape shape, Exception exception, LocalizationInfo localizationInfo);
}
