/*
 * Creates a color swatch source, either without arguments or for a given page object key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Theming;

public interface IColorSwatchSourceFactory
{
	IColorSwatchSource Create();
	IColorSwatchSource Create(PageObjectKey pageObjectKey);
}
