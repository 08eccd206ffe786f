/*
 * Maps one syntax package to the next in a single Apply call.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;
public interface ISyntaxModifier
{
    ISyntaxPackage Apply(ISyntaxPackage package);
}
