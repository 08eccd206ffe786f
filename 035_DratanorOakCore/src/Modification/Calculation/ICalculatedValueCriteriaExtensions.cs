using System;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.OptionProviders;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// Extension methods to extend <c>CreateCondition</c> to be able to create default values.
/// </summary>
/// <remarks>
/// Additional <see cref="ICalculatedValueCriteria"/> extensions can be applied by providing similar extension methods and extend this with the proper signature.
/// </remarks>
public static class ICalculatedValueCriteriaExtensions
{
	/// <summary>
	/// Creates a new <see cref="CalculatedValueCondition{TValue}"/>, with default value, based on the <typeparamref name="TValue"/>.
	/// </summary>
	/// <typeparam name="TValue">The type of value the condition is returning.</typeparam>
	/// <param name="criteria">The specified <see cref="ICalculatedValueCriteria"/>.</param>
	/// <returns>A new <see cref="CalculatedValueCondition{TValue}"/>.</returns>
	/// <exception cref="NotSupportedException"><typeparamref name="TValue"/> is not acceptable.</exception>
	public static CalculatedValueCondition<TValue> CreateCondition<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(
		this ICalculatedValueCriteria criteria)
	{
		// Delegates with varying off, so sequenceIndex 0 is never used and the fixed inherited
		// defaults apply.
		return CreateCondition<TValue>(criteria, false, 0);
	}

	/// <summary>
	/// Creates a new <see cref="CalculatedValueCondition{TValue}"/>, with default value, based on the <typeparamref name="TValue"/>.
	/// </summary>
	/// <typeparam name="TValue">The type of value the condition is returning.</typeparam>
	/// <param name="criteria">The specified <see cref="ICalculatedValueCriteria"/>.</param>
	/// <param name="variedValues">Should a new value be suggested for the value.</param>
	/// <param name="sequenceIndex">The sequence index for the new value when varying values is true."/></param>
	/// <returns>A new <see cref="CalculatedValueCondition{TValue}"/>.</returns>
	/// <exception cref="NotSupportedException"><typeparamref name="TValue"/> is not acceptable.</exception>
	public static CalculatedValueCondition<TValue> CreateCondition<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(
		this ICalculatedValueCriteria criteria,
		bool variedValues, int sequenceIndex)
	{
		// NOTE: not sure this will be the way things evolve, not sure this is good long term, but for now the only expectation is that you immediately can change the value to something you want.
		//		Previously I've considered having static instances of conditions to be accepted as default, that would mean you do not have to write as much, for instance:
		//			context.Value = CalculateCondition.OtherDefault in a color implementation
		//		too complicate IoC, so for now we just chose the sensible and definietly supported default value based on the TValue's type.
		//		Meaning that an implementation that does not expect to support a TValue of X does not have to validate the value if it can trust that all default TValues are acceptable.
		//
		// Additionally: How we chose default values could be defined via delegate: Func<TValue> Method(ICalculatedValueCriteria context) that could be registered, that would
		//		mean that one could use different defaults then the basic ones.
		TValue defaultValue;
		// Types are matched exactly, so a subclass or interface other than those listed here falls
		// through to NotSupportedException.
		if(typeof(TValue) == typeof(CalculatedValueIconContainer))
		{
			// When varying, both icon and colour are marked Manual so the suggestion takes effect;
			// otherwise both are Inherit with icon index 0 and gray as placeholders.
			if (variedValues)
				defaultValue = (TValue)(object)new CalculatedValueIconContainer(
					ModableValue.Create(CalculatedValueCriteria.SuggestIcon(criteria), SettingMode.Manual),
					ModableValue.Create(CalculatedValueCriteria.SuggestColorSequential(criteria, sequenceIndex), SettingMode.Manual));

			else defaultValue = (TValue)(object)new CalculatedValueIconContainer(
					ModableValue.Create(IconKey.FromIndex(0), SettingMode.Inherit),
					ModableValue<IColorPointer>.Create(ColorPointer.FromColor(Colors.Gray), SettingMode.Inherit));
		}
		else if (typeof(TValue) == typeof(IColorPointer))
			defaultValue = variedValues ? (TValue)(object)CalculatedValueCriteria.SuggestColorSequential(criteria, sequenceIndex) : (TValue)(object)ColorPointer.FromColor(Colors.Gray);

		else if (typeof(TValue) == typeof(CalculatedValueImageContainer))
			defaultValue = (TValue)(object)new CalculatedValueImageContainer(ResourceItemKey.Empty);

		else if (typeof(TValue) == typeof(CalculatedValueStyleContainer))
			defaultValue = (TValue)(object)CalculatedValueStyleContainer.Create();

		else
			throw new NotSupportedException("Value type is not supported");


		// Every call gets a fresh unique key, so two conditions made from the same criteria never
		// share an identity.
		return CalculatedValueCondition<TValue>.Create(
			Modifiers.CalculatedValueConditionKey.CreateUnique(),
			defaultValue,
			criteria);
	}
}
