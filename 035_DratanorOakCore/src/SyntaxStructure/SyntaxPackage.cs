/*
 * Holds a syntax tree together with its property assignments, calculations, notifications, ambient
 * context and a stack depth, as an immutable value that each edit replaces rather than changes.
 * Tree edits (clear, inject, transform) first resolve the calculations against the current tree.
 * They then hand the tree a lazy property resolver, so selectors see properties and calculation
 * results as they stood before the edit. Property, calculation and notification edits go to their
 * own collection, and the private With helpers copy the struct only when a different collection
 * instance comes back. ToResult freezes the package into a SyntaxPackageResult for reading.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Equality, hashing, ToString and Deconstruct are written out by hand in the shape a positional
/// record would have, and cover all six members including StackIndex.
/// </summary>
public readonly struct SyntaxPackage : ISyntaxPackage, IEquatable<SyntaxPackage>
{
    /// <summary>
    /// Stores the arguments without checking them; null checks exist only in the With helpers and
    /// in the SyntaxPackageResult built by ToResult.
    /// </summary>
    public SyntaxPackage(ISyntaxTree SyntaxTree, ISyntaxPropertyCollection Properties, ISyntaxCalculationCollection Calculations, IPageObjectNotificationCollection Notifications, ISyntaxAmbientContext AmbientContext, int StackIndex = 0)
    {
        this.SyntaxTree = SyntaxTree;
        this.Properties = Properties;
        this.Calculations = Calculations;
        this.Notifications = Notifications;
        this.AmbientContext = AmbientContext;
        this.StackIndex = StackIndex;
    }

    #region Properties

    public ISyntaxTree SyntaxTree { get; init; }

    public ISyntaxPropertyCollection Properties { get; init; }

    public ISyntaxCalculationCollection Calculations { get; init; }

    public IPageObjectNotificationCollection Notifications { get; init; }

    public ISyntaxAmbientContext AmbientContext { get; init; }

    /// <summary>
    /// Depth counter raised only by BumpStackIndex; with-expressions carry it into every copy, but
    /// ToResult does not pass it on.
    /// </summary>
    public int StackIndex { get; init; }

    #endregion

    /// <summary>
    /// Starts a package with fresh property, calculation and notification collections and
    /// StackIndex 0; only the tree and ambient context come from the caller.
    /// </summary>
    public static SyntaxPackage Create(ISyntaxTree syntaxTree, ISyntaxAmbientContext ambientContext)
    {
        return new SyntaxPackage(syntaxTree,
            SyntaxPropertyCollection.Create(),
            new SyntaxCalculationCollection(),
            new PageObjectModifierNotificationCollection(),
            ambientContext);
    }

    #region With

    /// <summary>
    /// Pattern shared by the four With helpers: reject null, then compare by reference, since != on
    /// interface-typed operands is reference inequality. A copy is made only when a different
    /// instance came back; otherwise the current package is returned.
    /// </summary>
    private SyntaxPackage WithCalculations(ISyntaxCalculationCollection calculations)
    {
        if (calculations == null)
            throw new ArgumentNullException(nameof(calculations));

        if (calculations != Calculations)
            return this with { Calculations = calculations };

        return this;
    }

    private SyntaxPackage WithNotifications(IPageObjectNotificationCollection notifications)
    {
        if (notifications == null)
            throw new ArgumentNullException(nameof(notifications));

        if (notifications != Notifications)
            return this with { Notifications = notifications };

        return this;
    }

    private SyntaxPackage WithProperties(ISyntaxPropertyCollection properties)
    {
        if (properties == null)
            throw new ArgumentNullException(nameof(properties));

        if (properties != Properties)
            return this with { Properties = properties };

        return this;
    }

    private SyntaxPackage WithSyntaxTree(ISyntaxTree syntaxTree)
    {
        if (syntaxTree == null)
            throw new ArgumentNullException(nameof(syntaxTree));

        if (syntaxTree != SyntaxTree)
            return this with { SyntaxTree = syntaxTree };

        return this;
    }

    #endregion

    #region ISyntaxPackage

    /// <summary>
    /// Returns a copy with StackIndex raised by increment, e.g. 2 with the default increment gives
    /// 3; zero is accepted and yields an equal package, and negatives throw.
    /// </summary>
    public ISyntaxPackage BumpStackIndex(int increment = 1)
    {
        if (increment < 0)
            throw new ArgumentOutOfRangeException(nameof(increment), "increment must be positive");

        return this with { StackIndex = StackIndex + increment };
    }

    /// <summary>
    /// Calculations are resolved against the tree before clearing, so the resolver handed to the
    /// tree reflects the pre-edit state; the cleared tree then replaces the current one through
    /// WithSyntaxTree.
    /// </summary>
    public ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector)
    {
        var propertyResolver = new SyntaxPropertyResolverLazy(
            Properties,
            AmbientContext,
            Calculations.Resolve(SyntaxTree, AmbientContext));

        var syntaxTree = SyntaxTree.ClearChildren(selector, AmbientContext, propertyResolver);

        return WithSyntaxTree(syntaxTree);
    }

    public ISyntaxAmbientContext GetContext()
    {
        return AmbientContext;
    }

    /// <summary>
    /// Explicit interface members forward to the public overloads that return SyntaxPackage, so
    /// callers holding the struct type keep a struct while interface callers receive it boxed.
    /// </summary>
    ISyntaxPackage ISyntaxPackage.InjectNode(SyntaxNode node, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        return InjectNode(node, selector, mode);
    }

    /// <summary>
    /// Same resolve-then-edit order as ClearChildren; mode is passed through to the tree unchanged.
    /// </summary>
    public SyntaxPackage InjectNode(SyntaxNode node, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        var propertyResolver = new SyntaxPropertyResolverLazy(Properties, AmbientContext, Calculations.Resolve(SyntaxTree, AmbientContext));
        var syntaxTree = SyntaxTree.InjectNode(
            node,
            selector,
            AmbientContext,
            mode,
            propertyResolver);

        return WithSyntaxTree(syntaxTree);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    ISyntaxPackage ISyntaxPackage.InjectNodes(scoped ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        return InjectNodes(nodes, selector, mode);
    }

    /// <summary>
    /// The scoped span cannot escape this call, so the nodes are consumed while InjectNodes runs;
    /// the order of resolving and editing matches InjectNode.
    /// </summary>
    public SyntaxPackage InjectNodes(scoped ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector, Modification.InjectionMode mode)
    {
        var propertyResolver = new SyntaxPropertyResolverLazy(Properties, AmbientContext, Calculations.Resolve(SyntaxTree, AmbientContext));
        var syntaxTree = SyntaxTree.InjectNodes(
            nodes,
            selector,
            AmbientContext,
            mode,
            propertyResolver);

        return WithSyntaxTree(syntaxTree);
    }

    /// <summary>
    /// Only records the calculation with its selector; within this type, Resolve is invoked only by
    /// the tree edits and by ToResult.
    /// </summary>
    public ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector)
    {
        var calculations = Calculations.SetCalculation(calculation, selector);
        return WithCalculations(calculations);
    }

    /// <summary>
    /// The notification collection returns a collection that replaces the current one when it is a
    /// new instance.
    /// </summary>
    public ISyntaxPackage SetNotification(IPageObjectNotification notification)
    {
        var notifications = Notifications.ReportNotification(notification);
        return WithNotifications(notifications);
    }

    ISyntaxPackage ISyntaxPackage.SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace)
    {
        return SetProperty<TProperty, TValue>(value, selector, notificationTrace);
    }

    /// <summary>
    /// Validates against the ambient context first. On failure the property is left unset and a
    /// notification built from notificationTrace is reported instead, so a package comes back
    /// either way and callers must inspect the notifications to detect the rejection.
    /// </summary>
    public SyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace)
        where TProperty : ISyntaxProperty<TValue>
    {
        if (!value.Validate(AmbientContext))
            return WithNotifications(Notifications.ReportNotification(notificationTrace.CreateNotification()));

        var properties = Properties.SetProperty<TProperty, TValue>(value, selector);
        return WithProperties(properties);
    }

    ISyntaxPackage ISyntaxPackage.SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
    {
        return SetProperty<TProperty, TValue>(value, selector);
    }

    /// <summary>
    /// Stores the value without validating it and without reporting any notification.
    /// </summary>
    public SyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        var properties = Properties.SetProperty<TProperty, TValue>(value, selector);
        return WithProperties(properties);
    }

    /// <summary>
    /// Calculations are resolved against the tree as it is at this moment, so a calculation set
    /// before a later tree edit still sees the edited tree; StackIndex is not part of the result.
    /// </summary>
    public ISyntaxPackageResult ToResult()
    {
        var calculations = Calculations.Resolve(SyntaxTree, AmbientContext);
        var notifications = Notifications.ToResult();
        return new SyntaxPackageResult(SyntaxTree, Properties, calculations, notifications, AmbientContext);
    }

    /// <summary>
    /// Same resolve-then-edit order as ClearChildren, with transformer and selector passed to the
    /// tree.
    /// </summary>
    public ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector)
    {
        var propertyResolver = new SyntaxPropertyResolverLazy(Properties, AmbientContext, Calculations.Resolve(SyntaxTree, AmbientContext));
        var syntaxTree = SyntaxTree.Transform(transformer, selector, AmbientContext, propertyResolver);
        return WithSyntaxTree(syntaxTree);
    }

    #endregion

    /// <summary>
    /// Wraps a raw value and its origin into a PropertyValue over a TraceableValue and stores it
    /// through the unvalidated overload; it returns the struct, unlike the extension methods.
    /// </summary>
    public SyntaxPackage SetProperty<TProperty, TValue>(
        TValue value,
        ISyntaxNodeSelector selector,
        PropertyOrigin origin)
        where TProperty : ISyntaxProperty<TValue>
    {
        var propertyValue = new PropertyValue<TValue>(
            new TraceableValue<TValue>(
                value,
                origin: origin));

        return SetProperty<TProperty, TValue>(propertyValue, selector);
    }

    /// <summary>
    /// Produces, for example, "SyntaxPackage { SyntaxTree = ..., Properties = ..., ..., StackIndex
    /// = 0 }", with each member written by its own ToString.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("SyntaxPackage");
        builder.Append(" { ");
        // PrintMembers always returns true, so the space before the closing brace is always
        // written.
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("SyntaxTree = ");
        builder.Append(SyntaxTree);
        builder.Append(", Properties = ");
        builder.Append(Properties);
        builder.Append(", Calculations = ");
        builder.Append(Calculations);
        builder.Append(", Notifications = ");
        builder.Append(Notifications);
        builder.Append(", AmbientContext = ");
        builder.Append(AmbientContext);
        builder.Append(", StackIndex = ");
        builder.Append(StackIndex);
        return true;
    }

    public static bool operator !=(SyntaxPackage left, SyntaxPackage right)
    {
        return !(left == right);
    }
    public static bool operator ==(SyntaxPackage left, SyntaxPackage right)
    {
        return left.Equals(right);
    }

    /// <summary>
    /// Folds each member's default-comparer hash into the running value in declaration order over
    /// the same members Equals compares, so equal packages hash equally.
    /// </summary>
    public override int GetHashCode()
    {
        int hashCode = EqualityComparer<ISyntaxTree>.Default.GetHashCode(SyntaxTree);
        hashCode = hashCode * -1521134295 + EqualityComparer<ISyntaxPropertyCollection>.Default.GetHashCode(Properties);
        hashCode = hashCode * -1521134295 + EqualityComparer<ISyntaxCalculationCollection>.Default.GetHashCode(Calculations);
        hashCode = hashCode * -1521134295 + EqualityComparer<IPageObjectNotificationCollection>.Default.GetHashCode(Notifications);
        hashCode = hashCode * -1521134295 + EqualityComparer<ISyntaxAmbientContext>.Default.GetHashCode(AmbientContext);
        hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(StackIndex);
        return hashCode;
    }

    public override bool Equals(object? obj)
    {
        return obj is SyntaxPackage package && Equals(package);
    }

    /// <summary>
    /// Compares every member with its default comparer; two packages that differ only in StackIndex
    /// are unequal.
    /// </summary>
    public bool Equals(SyntaxPackage other)
    {
        return EqualityComparer<ISyntaxTree>.Default.Equals(SyntaxTree, other.SyntaxTree) &&
               EqualityComparer<ISyntaxPropertyCollection>.Default.Equals(Properties, other.Properties) &&
               EqualityComparer<ISyntaxCalculationCollection>.Default.Equals(Calculations, other.Calculations) &&
               EqualityComparer<IPageObjectNotificationCollection>.Default.Equals(Notifications, other.Notifications) &&
               EqualityComparer<ISyntaxAmbientContext>.Default.Equals(AmbientContext, other.AmbientContext) &&
               EqualityComparer<int>.Default.Equals(StackIndex, other.StackIndex);
    }

    /// <summary>
    /// Out parameters follow the constructor's order, so positional deconstruction mirrors
    /// construction.
    /// </summary>
    public void Deconstruct(out ISyntaxTree SyntaxTree, out ISyntaxPropertyCollection Properties, out ISyntaxCalculationCollection Calculations, out IPageObjectNotificationCollection Notifications, out ISyntaxAmbientContext AmbientContext, out int StackIndex)
    {
        SyntaxTree = this.SyntaxTree;
        Properties = this.Properties;
        Calculations = this.Calculations;
        Notifications = this.Notifications;
        AmbientContext = this.AmbientContext;
        StackIndex = this.StackIndex;
    }
}
