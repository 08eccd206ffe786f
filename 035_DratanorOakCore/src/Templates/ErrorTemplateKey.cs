namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Key of a template that failed to load; it orders after the other kinds by name, as they do.
/// </summary>
public readonly record struct ErrorTemplateKey(Guid Id) : ITemplateKey
{
    public int CompareTo(ITemplateKey? other)
    {
        if (other is null)
        {
            return 0;
        }

        if (other is not ErrorTemplateKey errorTemplateKey)
        {
            return StringComparer.InvariantCultureIgnoreCase.Compare(nameof(ErrorTemplateKey), other.GetType().Name);
        }

        return Id.CompareTo(errorTemplateKey.Id);
    }

    public bool Equals(ITemplateKey? other) => other is ErrorTemplateKey key && Equals(key);
}
