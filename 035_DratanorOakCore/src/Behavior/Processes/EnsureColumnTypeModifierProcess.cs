/*
 * Adds a default styling modifier for one column dimension type to a single page object, unless
 * that object already has a modifier aimed at the type. Resolve walks the project's modifiable
 * page objects and changes only the one whose key matches. EnsureModifier searches that object's
 * flattened modifiers for an Include ColumnTypeFilter of the type. If none is found,
 * CreateModifier builds one by type: an icon modifier from lazily supplied criteria for Status, a
 * gauge with value-based fills for Progress, or a group that merges similar cells into bordered
 * rectangles for Category. Each built modifier skips header, subheader and footer rows and is
 * cloned before it is added.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Elements.Primitives;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	public class EnsureColumnTypeModifierProcess : IProcess<Project, Project>
	{
		/// <summary>
		/// Only CreateStatusModifier reads this, so the criteria are produced only when a Status
		/// column needs a new modifier.
		/// </summary>
		private readonly Lazy<ImmutableArray<ICalculatedValueCriteria>> _criterias;
		private readonly DimensionType _dimensionType;
		private readonly PageObjectKey _pageObjectKey;
		private readonly IUniqueCloner<IModifier> _uniqueCloner;

		public EnsureColumnTypeModifierProcess(
			PageObjectKey pageObjectKey,
			DimensionType dimensionType,
			IUniqueCloner<IModifier> uniqueCloner,
			Lazy<ImmutableArray<ICalculatedValueCriteria>> criterias)
		{
			this._pageObjectKey = pageObjectKey;
			this._dimensionType = dimensionType;
			// Only the cloner is null-checked; the key, type and criteria are stored as given.
			this._uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
			this._criterias = criterias;
		}

		/// <summary>
		/// Targets cells in columns of this type outside header, subheader and footer rows. It
		/// merges neighbouring similar values along columns and draws each as a rectangle with a
		/// white border and a margin of 1, sized to fit from a 40 by 40 start.
		/// </summary>
		private ModifierGroup CreateCategoryModifier()
		{
			return ModifierGroup.Default
				.WithName(ModableValue.Create("Category", NameSettingMode.Manual))
				.WithActiveDomains(FilterDomain.Cells)
				.Include(ColumnTypeFilter.Create(this._dimensionType))
				.Exclude(
					RowTypeFilter.Create(DimensionType.Header),
					RowTypeFilter.Create(DimensionType.Subheader),
					RowTypeFilter.Create(DimensionType.Footer))
				.WithModifiers([
					MergeCellModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.WithDirection(PrimaryMergeDirection.Columns)
						.WithMode(MergeMode.SimilarValues),
					ShapeModifier.Default
						.WithActiveDomains(FilterDomain.Cells)
						.WithShapeType(ShapeType.Rectangle)
						.WithBorderColor(
							ModableValue<IColorPointer>.Create(ColorPointer.FromColor(global::Grunt.Chromatics.Colors.White), SettingMode.Manual))
						.WithHeight(ModableValue.Create(40.0, SizeSettingMode.FitToSize))
						.WithWidth(ModableValue.Create(40.0, SizeSettingMode.FitToSize))
						.WithMargin(ModableValue.Create(new Thickness(1.0), SettingMode.Manual))
				]);
		}

		private IModifier CreateModifier()
		{
			// Dimension types other than these three throw, so Resolve reaches this throw for a
			// matching object that lacks a modifier of any other non-row type.
			return this._dimensionType switch
			{
				DimensionType.Status => this.CreateStatusModifier(),
				DimensionType.Progress => this.CreateProgressModifier(),
				DimensionType.Category => this.CreateCategoryModifier(),
				_ => throw new NotSupportedException($"{this._dimensionType.GetType()}"),
			};
		}

		private ModifierGroup CreateProgressModifier()
		{
			// Fill thresholds rise 0.2, 0.8, 1.0, then a catch-all condition. For example, a value
			// of 0.5 fails the first test and passes the second and third, while 1.0 or above
			// passes only the catch-all.
			return ModifierGroup.Default
				.WithName(ModableValue.Create("Progress", NameSettingMode.Manual))
				.WithActiveDomains(FilterDomain.Cells)
				.Include(ColumnTypeFilter.Create(this._dimensionType))
				.Exclude(
					RowTypeFilter.Create(DimensionType.Header),
					RowTypeFilter.Create(DimensionType.Subheader),
					RowTypeFilter.Create(DimensionType.Footer))
				.WithModifiers([
					GaugeModifier
						.Create(Chart.BarGaugeDefinition.Create()
							.WithLabelPlacement(Chart.BarGaugeLabelPlacementLeftAligned.Instance))
							.WithActiveDomains(FilterDomain.Cells),
					FillConditionalDiscreteModifier.Default
						.WithActiveDomains(FilterDomain.Graphics)
						.WithCalculatedValue(CalculatedValue<IColorPointer>.Create()
							.WithConditions([
								CalculatedValueCondition<IColorPointer>.Create(
									CalculatedValueConditionKey.CreateUnique(),
									ColorPointer.FromRgb(227, 52, 47),
									new CalculatedValueCriteriaNumber(NumberValueFilterOperator.LessThan, 0.2)),
								CalculatedValueCondition<IColorPointer>.Create(
									CalculatedValueConditionKey.CreateUnique(),
									ColorPointer.FromRgb(242, 208, 36),
									new CalculatedValueCriteriaNumber(NumberValueFilterOperator.LessThan, 0.8)),
								CalculatedValueCondition<IColorPointer>.Create(
									CalculatedValueConditionKey.CreateUnique(),
									ColorPointer.FromRgb(81, 216, 138),
									new CalculatedValueCriteriaNumber(NumberValueFilterOperator.LessThan, 1.0)),
								CalculatedValueCondition<IColorPointer>.Create(
									CalculatedValueConditionKey.CreateUnique(),
									ColorPointer.FromRgb(31, 157, 85),
									CalculatedValueCriteriaEverything.Instance)
							]))
				]);
		}

		private IconModifier CreateStatusModifier()
		{
			var criterias = this._criterias.Value;

			// Capacity is one slot per criterion plus the fallback, so the count equals the
			// capacity when MoveToImmutable runs, which that call requires.
			var conditions = ImmutableArray.CreateBuilder<CalculatedValueCondition<CalculatedValueIconContainer>>(criterias.Length + 1);

			foreach (var criteria in criterias)
			{
				IColorPointer color = CalculatedValueCriteria.SuggestColor(criteria);

				// Both branches use the same icon index. Only the setting mode differs: Manual for
				// criteria whose special meaning is Success, Inherit for all others.
				var icon = (CalculatedValueCriteria.GetSpecialMeaning(criteria) == CalculatedValueCriteria.SpecialMeaning.Success)
					? ModableValue.Create(IconKey.FromIndex(5), SettingMode.Manual)
					: ModableValue.Create(IconKey.FromIndex(5), SettingMode.Inherit);

				var container = new CalculatedValueIconContainer(
					icon,
					ModableValue<IColorPointer>.Create(color, SettingMode.Manual)
				);

				var condition = CalculatedValueCondition<CalculatedValueIconContainer>.Create(
					CalculatedValueConditionKey.CreateUnique(),
					container,
					criteria
				);

				conditions.Add(condition);
			}

			// Set color to #a0aec0
			var fallbackColor = ColorPointer.FromArgb(255, 160, 174, 192);

			var fallback = new CalculatedValueIconContainer(
				ModableValue.Create(IconKey.FromIndex(145), SettingMode.Manual),
				ModableValue<IColorPointer>.Create(fallbackColor, SettingMode.Manual)
			);

			// The fallback matches everything and carries its own icon and colour, so a value that
			// fits none of the supplied criteria still gets an icon.
			var fallbackCondition = CalculatedValueCondition<CalculatedValueIconContainer>.Create(
				CalculatedValueConditionKey.CreateUnique(),
				fallback,
				CalculatedValueCriteriaEverything.Instance
			);

			// The fallback is added after every criterion, so it sits last in the condition list.
			conditions.Add(fallbackCondition);

			return IconModifier.Default
				.WithActiveDomains(FilterDomain.Cells)
				.Include(ColumnTypeFilter.Create(this._dimensionType))
				.Exclude(
					RowTypeFilter.Create(DimensionType.Header),
					RowTypeFilter.Create(DimensionType.Subheader),
					RowTypeFilter.Create(DimensionType.Footer))
				.WithLayoutPlacementSettings(LayoutPlacementSettings.MiddleLeft)
				.WithCalculatedValue(
					new CalculatedValue<CalculatedValueIconContainer>(conditions.MoveToImmutable()));
		}

		private ModifierCollection EnsureModifier(ModifierCollection modifiers)
		{
			// A modifier counts as a match only through a ColumnTypeFilter in its Include list
			// with the same dimension type; exclusions and other filter kinds are ignored.
			static bool hasMatchingModifier(IModifier modifier, DimensionType dimensionType)
			{
				return modifier.ModifierCore.Include.Any(x => x is ColumnTypeFilter { DimensionType: var dimType } && dimType == dimensionType);
			}

			// Flattening lets a matching modifier nested inside a group also count, so running the
			// process twice adds the modifier only once.
			var hasPropertyModifier = modifiers.Flatten().Any(x => hasMatchingModifier(x, this._dimensionType));

			if (hasPropertyModifier)
			{
				return modifiers;
			}

			var modifier = this.CreateModifier();
			// The freshly built modifier is passed through the unique cloner before insertion, and
			// only the returned copy is stored.
			modifier = this._uniqueCloner.Clone(modifier);

			return modifiers.Add(modifier);
		}

		public Project Resolve(Project input)
		{
			// Header, subheader and footer are row types that every built modifier excludes, so
			// for these the project is returned untouched and CreateModifier is never reached.
			if (this._dimensionType is DimensionType.Header or DimensionType.Subheader or DimensionType.Footer)
			{
				return input;
			}

			return ProjectVisitorModule.VisitPageObject<IModifiablePageObject>(input, x =>
			{
				// Only the page object with the configured key is changed; every other visited
				// object is returned as is.
				if (x.Key != this._pageObjectKey)
				{
					return x;
				}
				var modifiers = this.EnsureModifier(x.Modifiers);

				return x.WithModifiers(modifiers);
			});
		}
	}
}
