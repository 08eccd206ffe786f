/*
 * Targets the title label of one value axis. The ValueAxisKey alone drives equality and the hash.
 * GetSelector finds axis title label annotations tied to that axis, IsSubsetOf lists the broader
 * label and title targets that contain it, and the nested Serializer stores the key.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class ValueAxisTitleLabelCustomizationTarget(Modifiers.ValueAxisKey valueAxisKey) : IStaticCustomizationTarget
{
    public Modifiers.ValueAxisKey ValueAxisKey { get; } = valueAxisKey;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        if (other is not ValueAxisTitleLabelCustomizationTarget casted) return false;
        return ValueAxisKey.Equals(casted.ValueAxisKey);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    public override int GetHashCode() => -558930714 + EqualityComparer<Modifiers.ValueAxisKey>.Default.GetHashCode(ValueAxisKey);

    /// <summary>
    /// Both conditions must hold on the same node: it carries an AxisTitleLabelAnnotation, and it
    /// matches ChildOfSelector over the ValueAxisSelector for this key, which ties the title to
    /// that one axis.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => new AllSelector([
        new AnnotationTypeSelector<AxisTitleLabelAnnotation>(),
        new ChildOfSelector(new ValueAxisSelector(ValueAxisKey))]);

    /// <summary>
    /// All labels, all axis titles and all value axis titles cover every instance, and a same-class
    /// target covers it only with the same key. Anything else, including the value axis label
    /// target, returns false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllLabelsCustomizationTarget => true,
        AllAxisTitleCustomizationTarget => true,
        AllValueAxisTitleLabelCustomizationTarget => true,
        ValueAxisTitleLabelCustomizationTarget casted => casted.ValueAxisKey == ValueAxisKey,
        _ => false,
    };
    public sealed class Serializer : CompositeSerializer<ValueAxisTitleLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Modifiers.ValueAxisKey>(0, "ValueAxisKey");
        }
    }
}
