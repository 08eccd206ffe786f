/*
 * Saves a template source crate under the given name.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSaving
{
	void Save(string name, ITemplateSourceCrate crate);
}
