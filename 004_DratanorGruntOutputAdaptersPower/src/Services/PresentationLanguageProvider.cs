using System;
using System.Globalization;
using Dratanor.Oak.Core.Services;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    /// <summary>
    /// The language of the window's presentation, as the name of the culture of its default language id ("nb-NO" for
    /// 1044); null when the presentation names no language the system knows, so that new objects keep the language of
    /// their culture.
    /// </summary>
    public sealed class PresentationLanguageProvider : ILanguageProvider
    {
        private readonly IDocumentWindow _documentWindow;

        public PresentationLanguageProvider(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public string GetDocumentLanguage()
        {
            var languageId = (int)_documentWindow.Presentation.DefaultLanguageID;
            if (languageId <= 0)
                return null;

            try
            {
                return CultureInfo.GetCultureInfo(languageId).Name;
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }
    }
}
