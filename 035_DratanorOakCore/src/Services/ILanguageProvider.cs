/*
 * Reports the language of the document as a plain string.
 */
namespace Dratanor.Oak.Core.Services;

public interface ILanguageProvider
{
    string GetDocumentLanguage();
}
