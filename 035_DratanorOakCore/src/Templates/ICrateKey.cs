namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Key of a crate of templates: a local folder or file, a cloud source, the built-in slides.
/// </summary>
public interface ICrateKey
{
}
