/*
 * An immutable inline that holds a true/false value together with a text style. Equals and
 * GetHashCode compare the value and the whole style. IsDataEqual compares only what the
 * ContentConfig flags select. The nested serializer stores the value and the style as members 0
 * and 1.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.MigrationTypes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

public sealed class BooleanRun : IInline, ITextContentV1
{
    public BooleanRun(bool state, TextStyle textStyle)
    {
        this.State = state;
        // A null style throws ArgumentNullException, so TextStyle is never null on objects built
        // here and later calls on it need no null check.
        TextStyle = textStyle ?? throw new ArgumentNullException(nameof(textStyle));
    }

    public bool State { get; }

    public TextStyle TextStyle { get; }

    public bool Equals(BooleanRun? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other is not null &&
               State == other.State &&
               TextStyle.Equals(other.TextStyle);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as BooleanRun);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(State, TextStyle);
    }

    public bool IsDataEqual(BooleanRun? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The value is checked when either Value or RenderedValue is set. With neither flag, a
        // true run and a false run with matching styles count as data-equal.
        if (config.HasFlag(ContentConfig.Value))
        {
            if (!State.Equals(other.State))
            {
                return false;
            }
        }

        if (config.HasFlag(ContentConfig.RenderedValue))
        {
            if (!State.Equals(other.State))
            {
                return false;
            }
        }

        return TextStyle.IsDataEqual(other.TextStyle, config);
    }

    /// <summary>
    /// Any other inline kind, or null, yields false before the typed overload runs.
    /// </summary>
    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        return other is BooleanRun run && IsDataEqual(run, config);
    }

    public string ToPlainText()
    {
        return State.ToString();
    }

    public IInline WithTextStyle(TextStyle textStyle)
    {
        return new BooleanRun(State, textStyle);
    }

    public sealed class Serializer : CompositeSerializer<BooleanRun>
    {
        [SuppressMessage("Reliability", "CA2012:Use ValueTasks correctly", Justification = "Configuration is safe")]
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(State));
            RegisterMember<TextStyle>(1, nameof(TextStyle));
        }
    }
}
