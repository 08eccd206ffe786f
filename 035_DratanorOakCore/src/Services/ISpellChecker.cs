/*
 * Checks text for spelling errors in a language, either synchronously or async with cancellation,
 * and lists supported languages. Adding, ignoring or auto-correcting words changes the dictionary,
 * and DictionaryChanged exposes a bool observable for dictionary updates.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Services;

public interface ISpellChecker
{
    IObservable<bool> DictionaryChanged { get; }

    void Add(string text, string language);
    void AutoCorrect(string from, string to, string language);

    Task<FunctionalList<SpellingError>> CheckAsync(
        string text,
        string language,
        CancellationToken cancellationToken);

    FunctionalList<SpellingError> Check(string text, string language);
    IEnumerable<string> GetSupportedLanguages();
    void Ignore(string text, string language);
}
