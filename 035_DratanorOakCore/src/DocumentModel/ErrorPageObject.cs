/*
 * Models an immutable page object that shows an error notification at a position, with a fixed
 * warning icon and the name "Error". Instances come only from Create. Each With method returns a
 * copy with one field replaced. Equality treats positions as equal when IsCloseTo holds rather
 * than requiring exact equality.
 */
using Dratanor.Data.Localization;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class ErrorPageObject : IPageObject, IEquatable<ErrorPageObject>
{
    private ErrorPageObject(
        PageObjectKey key,
        IPositionDefinition position,
        IPageObjectNotification message,
        LocalizationInfo? localizationInfo)
    {
        Key = key;
        // Position and message must not be null, so Equals and GetHashCode can use them without
        // checks. Localization info may stay null.
        Position = position ?? throw new ArgumentNullException(nameof(position));
        Message = message ?? throw new ArgumentNullException(nameof(message));
        LocalizationInfo = localizationInfo;
    }

    public static ErrorPageObject Create(
        PageObjectKey key,
        IPositionDefinition position,
        IPageObjectNotification message,
        LocalizationInfo? localizationInfo)
    {
        return new ErrorPageObject(
            key,
            position,
            message,
            localizationInfo);
    }


    public AbstractIcons Icon => AbstractIcons.TriangleAlert;

    public PageObjectKey Key { get; }
    
    public LocalizationInfo? LocalizationInfo { get; }
    public IPageObjectNotification Message { get; }
    public string Name => "Error";
    
    public IPositionDefinition Position { get; }

    public bool Equals(ErrorPageObject? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The static Equals lets two null localization infos compare equal. Position is compared
        // with IsCloseTo, not Equals.
        return other is not null &&
               other.Key == Key &&
               Equals(other.LocalizationInfo, LocalizationInfo) &&
               other.Message.Equals(Message) &&
               other.Position.IsCloseTo(Position);
    }

    public bool Equals(IPageObject? other)
    {
        return other is ErrorPageObject pageObject && Equals(pageObject);
    }

    public override bool Equals(object? obj)
    {
        return obj is ErrorPageObject pageObject && Equals(pageObject);
    }

    /// <summary>
    /// Position is left out because Equals compares it with IsCloseTo, so objects that are equal
    /// hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(Key);
        hashCode.Add(LocalizationInfo);
        hashCode.Add(Message);

        return hashCode.ToHashCode();
    }

    /// <summary>
    /// Data equality is the same check as Equals, including the close-position comparison.
    /// </summary>
    public bool IsDataEqual(IPageObject? other)
    {
        return Equals(other);
    }

    /// <summary>
    /// The With methods pass fields straight to the constructor, so a null position or message
    /// still throws ArgumentNullException.
    /// </summary>
    public IPageObject WithKey(PageObjectKey key)
    {
        return new ErrorPageObject(key, Position, Message, LocalizationInfo);
    }

    public IPageObject WithLocalizationInfo(LocalizationInfo? localizationInfo)
    {
        return new ErrorPageObject(Key, Position, Message, localizationInfo);
    }

    public IPageObject WithPosition(IPositionDefinition position)
    {
        return new ErrorPageObject(Key, position, Message, LocalizationInfo);
    }
}
