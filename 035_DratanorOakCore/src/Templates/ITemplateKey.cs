namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Key of one template; keys of different kinds order by kind.
/// </summary>
public interface ITemplateKey : IComparable<ITemplateKey>, IEquatable<ITemplateKey>
{
}
