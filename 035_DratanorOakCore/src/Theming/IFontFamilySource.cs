/*
 * Supplies the body and heading font family keys.
 */
namespace Dratanor.Oak.Core.Theming;

public interface IFontFamilySource
{
	FontFamilyKey Body { get; }
	FontFamilyKey Heading { get; }
}
