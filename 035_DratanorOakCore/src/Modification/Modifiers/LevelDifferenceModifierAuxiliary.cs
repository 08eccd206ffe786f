/*
 * Defines an immutable level difference indicator between two interaction targets, with a
 * placement that sets where it is drawn. Apply turns the indicator into a syntax node under the
 * plot and then adds its label nodes, carrying the returned package forward at each step. The With
 * methods and Invert return new instances rather than changing this one. Equality, inversion and
 * the nested serializer all work on the same four members: key, from, to and placement.
 */
using JetBrains.Annotations;
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	/// <summary>
	/// Level difference indicator between the <see cref="From"/> and <see cref="To"/> targets,
	/// drawn according to its <see cref="Placement"/>.
	/// </summary>
	public sealed class LevelDifferenceModifierAuxiliary
		: IModifierAuxiliary,
		  IInvertibleAuxiliary,
		  IEquatable<LevelDifferenceModifierAuxiliary>
	{
		public static LevelDifferenceModifierAuxiliary Create(ModifierAuxiliaryKey key, IInteractionTarget from, IInteractionTarget to)
		{
			// The shorthand factory always uses the Far standard placement; call the constructor
			// to choose another one.
			return new LevelDifferenceModifierAuxiliary(key, from, to, StandardLevelDifferencePlacement.Far);
		}

		public LevelDifferenceModifierAuxiliary(ModifierAuxiliaryKey key, IInteractionTarget from, IInteractionTarget to, ILevelDifferencePlacement placement)
		{
			Key = key;
			From = from;
			To = to;
			Placement = placement;
		}

		public AuxiliaryType AuxiliaryType => AuxiliaryType.LevelDifference;

		public string Description => "Level difference indicator";

		public IInteractionTarget From { get; }

		public ModifierAuxiliaryKey Key { get; }

		public ILevelDifferencePlacement Placement { get; }

		public IInteractionTarget To { get; }

		public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer producer, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
		{
			// Each InjectNode or InjectAuxiliaryLabelNodes call returns a new package, so every
			// result must be reassigned; if one were dropped, that node would be lost. The labels
			// are added after the annotation node, and their colour is not bound to the line
			// colour.
			var node = new SyntaxNode(new LevelDifferenceAuxiliaryAnnotation(producer, Key, From, To, plotAnnotation.ChartDirection, Placement));
			package = package.InjectNode(node, plotNodeSelector, InjectionMode.Append);

			package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, producer, plotStyle, Key, bindLabelColorToLineColor: false);
			return package;
		}

		/// <summary>
		/// The key is compared with ==, and the targets and placement are compared with their own
		/// Equals. Two indicators whose targets are swapped are therefore not equal.
		/// </summary>
		public bool Equals(LevelDifferenceModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return other is not null
				&& Key == other.Key
				&& From.Equals(other.From)
				&& To.Equals(other.To)
				&& Placement.Equals(other.Placement);
		}

		public override bool Equals(object? obj) => obj is LevelDifferenceModifierAuxiliary other && Equals(other);

		/// <summary>
		/// Placement is left out of the hash. Instances that are equal still hash alike, because
		/// they share Key, From and To, but instances that differ only in placement land in the
		/// same bucket.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Key, From, To);

		/// <summary>
		/// Swaps <see cref="From"/> and <see cref="To"/>, keeping the <see cref="Placement"/> as-is.
		/// </summary>
		public IInvertibleAuxiliary Invert() => new LevelDifferenceModifierAuxiliary(Key, To, From, Placement);

		/// <summary>
		/// Any auxiliary can be passed in, but only another level difference indicator with all
		/// four members equal counts as data-equal.
		/// </summary>
		public bool IsDataEqual(IModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return other is LevelDifferenceModifierAuxiliary o && Equals(o);
		}

		public LevelDifferenceModifierAuxiliary WithFrom(IInteractionTarget from) => new(Key, from, To, Placement);

		public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => new LevelDifferenceModifierAuxiliary(key, From, To, Placement);

		public LevelDifferenceModifierAuxiliary WithPlacement(ILevelDifferencePlacement placement) => new(Key, From, To, placement);

		public LevelDifferenceModifierAuxiliary WithTo(IInteractionTarget to) => new(Key, From, to, Placement);

		[UsedImplicitly]
		public sealed class Serializer : CompositeSerializer<LevelDifferenceModifierAuxiliary>
		{
			protected override void Configure()
			{
				// Each member is stored under a fixed index (Key 0, From 1, To 2, Placement 3), so
				// these pairings must stay stable for stored data to keep reading back.
				SkipConstructor = true;
				RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
				RegisterMember<IInteractionTarget>(1, nameof(From));
				RegisterMember<IInteractionTarget>(2, nameof(To));
				RegisterMember<ILevelDifferencePlacement>(3, nameof(Placement));
			}
		}
	}
}
