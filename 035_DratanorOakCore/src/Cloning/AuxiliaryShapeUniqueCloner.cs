/*
 * Clones auxiliary shapes so that each copy carries a unique key. GenerateKeyMap pairs a shape's
 * non-empty key with a freshly generated one. CloneWithKeyMap applies a supplied map to the
 * shape's own key and to the keys held by its relative interaction points. Only arrows, rectangles
 * and counters have their points remapped, and any other shape type passes through unchanged.
 */
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Cloning;

public sealed class AuxiliaryShapeUniqueCloner(IUniqueKeyGenerator<AuxiliaryShapeKey> keyGenerator)
	: IUniqueCloner<IAuxiliaryShape>
{
	private readonly IUniqueKeyGenerator<AuxiliaryShapeKey> _keyGenerator = keyGenerator
		?? throw new ArgumentNullException(nameof(keyGenerator));

	public IAuxiliaryShape CloneWithKeyMap(IAuxiliaryShape original, KeyMap keyMap)
	{
		// An empty key always gets a fresh key without consulting the map, while a non-empty key
		// missing from the map is kept as it is.
		if (original.Key.IsEmpty)
		{
			original = original.WithKey(_keyGenerator.GetNext());
		}
		else if (keyMap.TryGet(original.Key, out AuxiliaryShapeKey newKey))
		{
			original = original.WithKey(newKey);
		}

		return CloneAuxiliaryShape(original, keyMap);
	}

	private static IAuxiliaryShape CloneAuxiliaryShape(IAuxiliaryShape original, KeyMap keyMap)
	{
		return original switch
		{
			ArrowAuxiliaryShape arrow => arrow with
			{
				From = RemapInteractionPoint(arrow.From, keyMap),
				To = RemapInteractionPoint(arrow.To, keyMap)
			},
			RectangleAuxiliaryShape rectangle => rectangle with
			{
				Position = RemapInteractionPoint(rectangle.Position, keyMap)
			},
			CounterAuxiliaryShape counter => counter with
			{
				Center = RemapInteractionPoint(counter.Center, keyMap)
			},
			_ => original
		};
	}

	private static IAuxiliaryShapeInteractionPoint RemapInteractionPoint(IAuxiliaryShapeInteractionPoint point, KeyMap keyMap)
	{
		// Only relative points carry a shape key. A point is rewritten only when the map holds a
		// replacement for its key, so references to shapes outside the cloned set keep their old
		// keys.
		if (point is AuxiliaryShapeRelativeInteractionPoint relative &&
			keyMap.TryGet(relative.Key, out AuxiliaryShapeKey newKey))
		{
			return relative with { Key = newKey };
		}

		return point;
	}

	public KeyMap GenerateKeyMap(IAuxiliaryShape original)
	{
		AuxiliaryShapeKey originalKey = original.Key;
		// An empty key produces an empty map, and CloneWithKeyMap then assigns a fresh key itself.
		if (originalKey.IsEmpty)
		{
			return KeyMap.Empty;
		}

		return KeyMap.Create(originalKey, _keyGenerator.GetNext());
	}
}
