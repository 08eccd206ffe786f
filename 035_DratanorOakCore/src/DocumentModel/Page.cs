/*
 * Models one page as an immutable value that holds its key, settings, ordered page objects, an
 * optional agenda master section and a visibility flag. Every Create overload ends in the
 * four-argument Create, which passes null for the agenda section. As a result, only
 * WithAgendaMasterSection can attach a section, and the other With methods carry it over. The
 * nested serializer maps each property to a numeric member id and fills defaults for ids that
 * older data lacks. Equality compares content, while hashing uses only the key.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel
{
    public sealed class Page : IEquatable<Page>
    {
        public static Page Create(PageKey key)
        {
            // The defaults are no objects, PageSettings.Empty and a visible page.
            return Create(key, ImmutableArray<IPageObject>.Empty, PageSettings.Empty, true);
        }

        public static Page Create(PageKey key, ImmutableArray<IPageObject> objects, PageSettings pageSettings,
            bool isVisible)
        {
            return new Page(key, objects, pageSettings, null, isVisible);
        }

        /// <summary>
        /// Lets callers list objects directly. For example, Create(key, settings, a, b) yields a
        /// visible page that holds the two objects in that order.
        /// </summary>
        public static Page Create(PageKey key, PageSettings settings, params ImmutableArray<IPageObject> pageObjects)
        {
            return Create(key, pageObjects, settings, true);
        }

        public static Page Create(PageKey key, params ImmutableArray<IPageObject> pageObjects)
        {
            return Create(key, pageObjects, PageSettings.Empty, true);
        }

        public sealed class Serializer : CompositeSerializer<Page>
        {
            protected override void Configure()
            {
                base.SkipConstructor = true;
                base.RegisterMember<PageKey>(0u, "Key");
                base.RegisterMember<PageSettings>(1u, "Settings");
                base.RegisterMember<ImmutableArray<IPageObject>>(2u, "Objects");
                // Id 3 is registered only as obsolete and maps to no property.
                base.RegisterObsolete(3u);
                base.RegisterMember<ResourceItemKey?>(4u, "AgendaMasterSection");
                base.RegisterMember<bool>(5u, "IsVisible");
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Data written before ids 4 and 5 existed gets no agenda section and a visible
                // page, which matches what Create produces.
                message.SetMigrationDefaultValue(4u, null);
                message.SetMigrationDefaultValue(5u, true);
            }
        }

        private Page(
            PageKey key, ImmutableArray<IPageObject> objects,
            PageSettings pageSettings, ResourceItemKey? agendaSection, bool isVisible)
        {
            Key = key;
            Settings = pageSettings;
            Objects = objects;
            AgendaMasterSection = agendaSection;
            IsVisible = isVisible;
        }

        public ResourceItemKey? AgendaMasterSection { get; }
        public PageKey Key { get; }
        public ImmutableArray<IPageObject> Objects { get; }
        public PageSettings Settings { get; }
        public bool IsVisible { get; }

        public bool Equals(Page? other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Settings are compared with IsDataEqual and objects with IsSequenceDataEqual, so two
            // separately built pages with the same content are equal. AgendaMasterSection uses
            // nullable Equals, under which two nulls match.
            return other != null && other.Key == Key &&
                   other.Settings.IsDataEqual(Settings) &&
                   other.AgendaMasterSection.Equals(AgendaMasterSection) &&
                   other.Objects.IsSequenceDataEqual(Objects) &&
                   other.IsVisible == IsVisible;
        }

        public override bool Equals(object? obj)
        {
            return obj is Page other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Only the key is hashed. This stays consistent with Equals because equal pages always
            // have equal keys, but pages that share a key fall into the same hash bucket.
            return HashCode.Combine(Key);
        }

        public override string ToString()
        {
            // For example, three objects and an agenda section give "Page with 3 object(s)[Agenda
            // Section] - Hash: [" followed by the key's Guid and "]". Without a section, the
            // bracketed marker is omitted.
            string arg = ((AgendaMasterSection != null) ? "[Agenda Section]" : string.Empty);
            return $"Page with {Objects.Length} object(s){arg} - Hash: [{Key}]";
        }

        public Page WithAgendaMasterSection(ResourceItemKey agendaMasterSection)
        {
            return new Page(Key, Objects, Settings, agendaMasterSection, IsVisible);
        }

        public Page WithKey(PageKey key)
        {
            return new Page(key, Objects, Settings, AgendaMasterSection, IsVisible);
        }

        public Page WithObjects(ImmutableArray<IPageObject> objects)
        {
            return new Page(Key, objects, Settings, AgendaMasterSection, IsVisible);
        }

        public Page WithSettings(PageSettings settings)
        {
            return new Page(Key, Objects, settings, AgendaMasterSection, IsVisible);
        }

        public Page WithVisibility(bool visibility)
        {
            return new Page(Key, Objects, Settings, AgendaMasterSection, visibility);
        }
    }
}
