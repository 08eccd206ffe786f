/*
 * Modifier carrying a ValueSource; WithValueSource returns the provider that callers continue
 * with.
 */
namespace Dratanor.Oak.Core.Modification;

using Dratanor.Data.Infrastructure;

public interface IValueSourceProvider : IModifier
{
    ValueSource ValueSource { get; }

    IValueSourceProvider WithValueSource(ValueSource valueSource);
}
