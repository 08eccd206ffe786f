/*
 * Defines an immutable value line auxiliary whose value comes from a pluggable mode, which
 * supplies a data pointer. Apply first builds one annotation from that pointer, then takes one of
 * two routes depending on the plot kind. Non-radar plots get a single appended node. Radar plots
 * get a parent node with fill and marker child nodes, styled by exact node selectors. Label nodes
 * are added last on both routes. Data equality compares the key and the mode.
 */
using JetBrains.Annotations;
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	/// <summary>
	/// Value line: a reference line at a value supplied by <see cref="Mode"/>.
	/// </summary>
	public sealed class ValueLineModifierAuxiliary : IModifierAuxiliary
	{
		public ValueLineModifierAuxiliary(ModifierAuxiliaryKey key, IValueLineAuxiliaryMode mode)
		{
			Key = key;
			// A null mode is rejected here because Apply and IsDataEqual call into Mode without
			// any null check.
			Mode = mode ?? throw new ArgumentNullException(nameof(mode));
		}

		public AuxiliaryType AuxiliaryType => AuxiliaryType.ValueLine;

		public string Description => "Value line";

		public ModifierAuxiliaryKey Key { get; }

		public IValueLineAuxiliaryMode Mode { get; }

		public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
		{
			// The mode is asked for its data pointer once, and the same annotation serves both the
			// radar and non-radar routes.
			var annotation = new ValueLineAuxiliaryAnnotation(owner, Key, Mode.GetDataPointer(), plotAnnotation.ChartDirection);

			// Non-radar plots stop after the single annotation node and its labels; none of the
			// radar styling below is applied to them.
			if (plotAnnotation.PlotKind != PlotKind.Radar)
			{
				var node = new SyntaxNode(annotation);
				package = package.InjectNode(node, plotNodeSelector, InjectionMode.Append);

				package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, owner, plotStyle, Key, bindLabelColorToLineColor: false);
				return package;
			}

			// The fill and marker children are created before the parent, so that the exact
			// selectors made after injection can target these very node instances.
			var fillGraphics = new SyntaxNode(new AuxiliaryFillGraphicsAnnotation(owner));
			var markerGraphics = new SyntaxNode(new AuxiliaryMarkerGraphicsAnnotation(owner));

			var parentNode = new SyntaxNode(
				annotation,
				[
					fillGraphics,
					markerGraphics
				]);

			package = package.InjectNode(parentNode, plotNodeSelector, InjectionMode.Append);

			// These selectors match the specific node objects built above, so each property set
			// below touches only this line's nodes and not other auxiliaries on the plot.
			var parentNodeSelector = new ExactNodeSelector(parentNode);
			var fillGraphicsSelector = new ExactNodeSelector(fillGraphics);
			var markerGraphicsSelector = new ExactNodeSelector(markerGraphics);

			// One trace is shared by the three colour properties set from pointers below, and it
			// reports when a referenced colour cannot be resolved.
			INotificationTrace failWarningTrace = new NotificationTrace(owner, "Failed to get the color referenced");

			package = package.SetProperty<FillProperty, Color>(
				new ColorPropertyValue(RadarPlotDefinition.CreateValueLineDefaultFillPointer(), PropertyOrigin.Default),
				fillGraphicsSelector,
				failWarningTrace);

			package = package.SetProperty<FillProperty, Color>(
				new ColorPropertyValue(RadarPlotDefinition.CreateLinkedToAuxiliaryFillPointer(), PropertyOrigin.Default),
				parentNodeSelector,
				failWarningTrace);

			package = package.SetProperty<LineProperty, Line>(Line.MediumDash, parentNodeSelector, PropertyOrigin.Default);

			package = package.SetProperty<FillProperty, Color>(new ColorPropertyValue(RadarPlotDefinition.CreateLinkedToAuxiliaryLinePointer(), PropertyOrigin.Default),
				markerGraphicsSelector,
				failWarningTrace);

			package = package.SetProperty<MarkerKindProperty, MarkerKind>(
				MarkerKind.None,
				markerGraphicsSelector,
				PropertyOrigin.Default);

			package = package.SetProperty<WidthProperty, ModableLength>(
				ModableLength.Absolute(5),
				markerGraphicsSelector,
				PropertyOrigin.Default);

			package = package.SetProperty<HeightProperty, ModableLength>(
				ModableLength.Absolute(5),
				markerGraphicsSelector,
				PropertyOrigin.Default);

			package = PlotDefinitionResources.InjectAuxiliaryLabelNodes(package, owner, plotStyle, Key, bindLabelColorToLineColor: false);
			// On the radar route the labels are added after all styling, and as on the other route
			// their colour is not bound to the line colour.
			return package;
		}

		public bool IsDataEqual(IModifierAuxiliary? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Modes are compared with their own Equals. For a manual mode this means the same
			// literal value, so two lines pinned to the same number are data-equal.
			return other is ValueLineModifierAuxiliary o
				&& Key == o.Key
				&& Mode.Equals(o.Mode);
		}

		public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => new ValueLineModifierAuxiliary(key, Mode);

		public ValueLineModifierAuxiliary WithMode(IValueLineAuxiliaryMode mode) => new(Key, mode);

		/// <summary>
		/// Serializes a <see cref="ValueLineModifierAuxiliary"/> with its <see cref="IValueLineAuxiliaryMode"/>.
		/// </summary>
		[UsedImplicitly]
		public sealed class Serializer : CompositeSerializer<ValueLineModifierAuxiliary>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
				// The mode is stored through its interface type, so whichever mode type is held
				// must have a serializer of its own, such as the nested serializer of the manual
				// mode.
				RegisterMember<IValueLineAuxiliaryMode>(1, nameof(Mode));
			}
		}
	}
}
