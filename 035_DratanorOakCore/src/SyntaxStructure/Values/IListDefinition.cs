/*
 * Describes list formatting: whether it is none, its level, the bullet style, and an optional
 * bullet color and size.
 */
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public interface IListDefinition
{
    bool IsNone { get; }
    int Level { get; }
    BulletStyle Style { get; }
    Color? BulletColor { get; }
    double? BulletSize { get; }
}
