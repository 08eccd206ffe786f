namespace Dratanor.Oak.Core.DocumentModel;

using System;
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using static Dratanor.Oak.Core.Tables.Structure;
using Dratanor.Serialization.Composites;

/// <summary>
/// Represents a visual grid on a printformular.
/// </summary>
public sealed class TableObject :
	IModifiablePageObject,
	IDataDrivenPageObject,
	ITemplatablePageObject,
	IDesignPageObject,
	SyntaxStructure.ISyntaxNodeProducer,
	IEquatable<TableObject>
{
	/// <summary>
	/// Version given to every object built by Create; loaded objects instead get whatever Migrate
	/// reconstructs.
	/// </summary>
	public static readonly ObjectVersion CurrentVersion = ObjectVersion.Create(
		ObjectVersionFlag.PrioritizeTextAlignmentOverMargin,
		ObjectVersionFlag.ShorterBulletSpacing);

	public static TableObject Create(PageObjectKey key, LocalizationInfo localizationInfo)
	{
		return Create(key, localizationInfo, TableObjectKind.VisualGrid);
	}

	public static TableObject Create(
		PageObjectKey key,
		LocalizationInfo localizationInfo,
		TableObjectKind kind)
	{
		// A new table starts with no data source, design, modifiers, tags, template connection or
		// style, and uses the default structure.
		return new TableObject(
			key: key,
			dataSourceKey: DataServiceKey.Empty,
			kind: kind,
			design: DesignKey.Empty,
			position: EmptyPositionDefinition.Create(),
			modifiers: ModifierCollection.Empty,
			structure: Default,
			tagCollection: TagCollection.Create(),
			style: StaticTableObjectStyle.Empty,
			templateConnection: null,
			version: CurrentVersion,
			localizationInfo: localizationInfo,
			data: EmbeddedOverridableData.Empty);
	}

	private TableObject(
		PageObjectKey key,
		DataServiceKey dataSourceKey,
		TableObjectKind kind,
		DesignKey design,
		IPositionDefinition position,
		ModifierCollection modifiers,
		ITableStructure structure,
		TagCollection tagCollection,
		IStaticTableObjectStyle style,
		TemplateConnection? templateConnection,
		ObjectVersion version,
		LocalizationInfo localizationInfo,
		EmbeddedOverridableData data)
	{
		this.Key = key;
		this.DataSourceKey = dataSourceKey;
		this.Kind = kind;
		this.Design = design;
		this.Position = position;
		this.Modifiers = modifiers;
		this.Structure = structure;
		this.TagCollection = tagCollection
			?? throw new ArgumentNullException(nameof(tagCollection));
		this.Style = style
			?? throw new ArgumentNullException(nameof(style));
		this.TemplateConnection = templateConnection;
		this.Version = version;
		this.LocalizationInfo = localizationInfo;
		this.Data = data;
	}

	/// <summary>
	/// Gets the display name
	/// </summary>
	public string Name
		=> "Visual grid";

	/// <summary>
	/// Gets the icon
	/// </summary>
	public AbstractIcons Icon
		=> AbstractIcons.TableGrid;

	/// <summary>
	/// Gets the data source key.
	/// </summary>
	public DataServiceKey DataSourceKey
	{
		get;
	}

	/// <summary>
	/// Gets the key for the design to apply on the visual grid in the Dratanor Ecm web client.
	/// </summary>
	public DesignKey Design
	{
		get;
	}

	/// <summary>
	/// Gets the object's key.
	/// </summary>
	public PageObjectKey Key
	{
		get;
	}

	/// <summary>
	/// Gets the visual and behavioral kind of this table object.
	/// </summary>
	/// <remarks>
	/// This governs the visual grid's rendering, affecting its appearance
	/// and properties, and also determines things like behavior when dragged
	/// or what default style it gets.
	/// </remarks>
	public TableObjectKind Kind
	{
		get;
	}
	/// <summary>
	/// Gets the localization info.
	/// </summary>
	public LocalizationInfo LocalizationInfo
	{
		get;
	}

	/// <summary>
	/// Gets the collection of activation condition modifiers.
	/// </summary>
	public ModifierCollection Modifiers
	{
		get;
	}

	/// <summary>
	/// Gets the element's position definition.
	/// </summary>
	public IPositionDefinition Position
	{
		get;
	}

	/// <summary>
	/// Gets the visual grid structure.
	/// </summary>
	public ITableStructure Structure
	{
		get;
	}

	/// <summary>
	/// Gets the static style instance
	/// </summary>
	public IStaticTableObjectStyle Style
	{
		get;
	}

	/// <summary>
	/// Gets the collection of tags.
	/// </summary>
	public TagCollection TagCollection
	{
		get;
	}

	/// <summary>
	/// Gets the handle to parent template connection.
	/// </summary>
	public TemplateConnection? TemplateConnection
	{
		get;
	}

	/// <summary>
	/// Gets the object's version.
	/// </summary>
	public ObjectVersion Version
	{
		get;
	}

	/// <summary>
	/// Gets the data for this visual grid.
	/// </summary>
	public EmbeddedOverridableData Data
	{
		get;
	}

	public bool Equals(IPageObject? other)
	{
		return other is TableObject tableObject && this.Equals(tableObject);
	}

	/// <summary>
	/// Equality covers every member, including the version flags and template connection.
	/// </summary>
	public bool Equals(TableObject? other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// Composite members are compared by data rather than by reference, so two separately built
		// tables with the same content are equal.
		return other != null
			&& other.Key == this.Key
			&& other.DataSourceKey == this.DataSourceKey
			&& other.Design == this.Design
			&& other.Kind == this.Kind
			&& other.Position.Equals(this.Position)
			&& other.Modifiers.IsDataEqual(this.Modifiers)
			&& other.Structure.IsDataEqual(this.Structure)
			&& other.TagCollection.IsDataEqual(this.TagCollection)
			&& other.Style.IsDataEqual(this.Style)
			&& other.LocalizationInfo.Equals(this.LocalizationInfo)
			&& other.Version.Equals(this.Version)
			&& other.Data.IsDataEqual(this.Data)
			&& Equals(this.TemplateConnection, other.TemplateConnection);
	}

	public override bool Equals(object? obj)
	{
		return obj is TableObject tableObject
		       && this.Equals(tableObject);
	}

	public override int GetHashCode()
	{
		// Only the data source key and key are hashed, so objects that differ in any other member
		// can collide while equal objects always hash the same.
		var builder = new HashCode();
		builder.Add(this.DataSourceKey);
		builder.Add(this.Key);

		return builder.ToHashCode();
	}


	public bool IsDataEqual(IPageObject? other)
	{
		return this.Equals(other);
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		return $"{nameof(TableObject)}[{this.Key}]";
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided design key.
	/// </summary>
	/// <remarks>
	/// This updates the [design] property.
	/// </remarks>
	public IDesignPageObject WithDesign(DesignKey @new)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: @new,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided data source key.
	/// </summary>
	IDataDrivenPageObject IDataDrivenPageObject.WithDataSourceKey(DataServiceKey dataSourceKey)
	{
		return this.WithDataSourceKey(dataSourceKey);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided data source key.
	/// </summary>
	public TableObject WithDataSourceKey(DataServiceKey dataSourceKey)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: dataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided key.
	/// </summary>
	IPageObject IPageObject.WithKey(PageObjectKey key)
	{
		return this.WithKey(key);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided key.
	/// </summary>
	/// <remarks>
	/// This updates the [key] property.
	/// </remarks>
	public TableObject WithKey(PageObjectKey key)
	{
		return new TableObject(
			key: key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided position.
	/// </summary>
	IPageObject IPageObject.WithPosition(IPositionDefinition position)
	{
		return this.WithPosition(position);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided position.
	/// </summary>
	/// <remarks>
	/// This updates the [position] property.
	/// </remarks>
	public TableObject WithPosition(IPositionDefinition position)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided localization info.
	/// </summary>
	IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo localizationInfo)
	{
		return this.WithLocalizationInfo(localizationInfo);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the provided localization info.
	/// </summary>
	/// <remarks>
	/// This updates the [LocalizationInfo] property.
	/// </remarks>
	public TableObject WithLocalizationInfo(LocalizationInfo localizationInfo)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: localizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided modifier collection.
	/// </summary>
	IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection modifiers)
	{
		return this.WithModifiers(modifiers);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided modifier collection.
	/// </summary>
	/// <remarks>
	/// This updates the [modifiers] property.
	/// </remarks>
	public TableObject WithModifiers(ModifierCollection modifiers)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided modifiers.
	/// </summary>
	public TableObject WithModifiers(params ImmutableArray<IModifier> modifiers)
	{
		// Builds a fresh collection from the array; an empty array gives a table with no
		// activation conditions.
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: ModifierCollection.Create(modifiers),
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided style definition.
	/// </summary>
	/// <remarks>
	///This updates the [style] property.
	///</remarks>
	public TableObject WithStaticStyle(IStaticTableObjectStyle style)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided table definition.
	/// </summary>
	/// <remarks>
	///This updates the [structure] property.
	///</remarks>
	public TableObject WithStructure(ITableStructure structure)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	IDataDrivenPageObject IDataDrivenPageObject.WithData(EmbeddedOverridableData data)
	{
		return this.WithData(data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided data value.
	/// </summary>
	public TableObject WithData(EmbeddedOverridableData data)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided structure and data values.
	/// </summary>
	public TableObject WithTabularStructure(ITableStructure structure, EmbeddedOverridableData data)
	{
		// Replaces structure and data in one copy, so the two are never seen out of step.
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided tag collection.
	/// </summary>
	IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection tagCollection)
	{
		return this.WithTagCollection(tagCollection);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided tag collection.
	/// </summary>
	/// <remarks>
	/// This updates the [tag] property.
	/// </remarks>
	public TableObject WithTagCollection(TagCollection tagCollection)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: tagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the template connection.
	/// </summary>
	ITemplatablePageObject ITemplatablePageObject.WithTemplateConnection(TemplateConnection templateConnection)
	{
		return this.WithTemplateConnection(templateConnection);
	}

	/// <summary>
	/// Gets a clone of the current object updated with the template connection.
	/// </summary>
	/// <remarks>
	/// This updates the [template condition] property.
	/// </remarks>
	public TableObject WithTemplateConnection(TemplateConnection templateConnection)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: templateConnection,
			version: this.Version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	/// <summary>
	/// Gets a clone of 'this' updated with the provided version.
	/// </summary>
	public TableObject WithVersion(ObjectVersion version)
	{
		return new TableObject(
			key: this.Key,
			dataSourceKey: this.DataSourceKey,
			kind: this.Kind,
			design: this.Design,
			position: this.Position,
			modifiers: this.Modifiers,
			structure: this.Structure,
			tagCollection: this.TagCollection,
			style: this.Style,
			templateConnection: this.TemplateConnection,
			version: version,
			localizationInfo: this.LocalizationInfo,
			data: this.Data);
	}

	public sealed class Serializer : CompositeSerializer<TableObject>
	{
		protected override void Configure()
		{
			// Instances are built from registered members instead of through the private
			// constructor, so its null checks on tags and style do not run on load; ids 5 and 7
			// get defaults in Migrate for that reason.
			this.SkipConstructor = true;
			this.RegisterMember<PageObjectKey>(0u, nameof(Key));
			this.RegisterMember<DataServiceKey>(1u, nameof(DataSourceKey));
			this.RegisterMember<IPositionDefinition>(2u, nameof(Position));
			// Member ids are part of the saved format: existing ids must not be renumbered or
			// reused, and a new member needs a new id plus a default in Migrate.
			this.RegisterMigration<ImmutableArray<IModifier>>(3u);
			this.RegisterMember<ITableStructure>(4u, nameof(Structure));
			this.RegisterMember<TagCollection>(5u, nameof(TagCollection));
			this.RegisterMember<ModifierCollection>(6u, nameof(Modifiers));
			this.RegisterMember<IStaticTableObjectStyle>(7u, nameof(Style));
			this.RegisterMigration<int>(8u);
			this.RegisterMigration<Maybe<LocalizationInfo>>(9u);
			this.RegisterMember<LocalizationInfo>(10u, nameof(LocalizationInfo));
			this.RegisterMigration<TableObjectVersion>(11u);
			this.RegisterMember<ObjectVersion>(12u, nameof(Version));
			this.RegisterMember<TemplateConnection>(13u, nameof(TemplateConnection));
			this.RegisterMember<TableObjectKind>(14u, nameof(Kind));
			this.RegisterMember<DesignKey>(15u, nameof(Design));
			this.RegisterMember<EmbeddedOverridableData>(16u, nameof(Data));
		}

		/// <summary>
		/// Upgrades data saved in older layouts by filling the current members from retired ones,
		/// so ids 3, 8, 9 and 11 are only ever read here and never written back.
		/// </summary>
		protected override void Migrate(IMigrationMessage message)
		{
			message.SetMigrationDefaultValue(5, TagCollection.Create());
			message.SetMigrationDefaultValue(7, StaticTableObjectStyle.Empty);

			// modifiers
			const uint MemberMofifiers = 3u;
			const uint MemberCollection = 6u;

			const uint MemberData = 16u;

			// Modifiers first lived under id 3 as a bare array; when the collection member 6 is
			// absent, it is rebuilt from that array so older files keep their activation
			// conditions.
			if (!message.IsExplicitlySet(MemberCollection))
			{
				ModifierCollection collection = new(message.GetMemberValue<ImmutableArray<IModifier>>(MemberMofifiers));
				message.OverwriteValue(MemberCollection, collection);
			}

			// localization info
			if (!message.IsExplicitlySet(10))
			{
				if (!message.IsExplicitlySet(9))
				{
					// Neither member was saved, so the current culture is the only source
					// available; the same file can therefore load with different localization on
					// differently configured machines.
					message.OverwriteValue(10, LocalizationInfo.FromCulture(System.Globalization.CultureInfo.CurrentCulture));
				}
				else
				{
					var mi = message.GetMemberValue<Maybe<LocalizationInfo>>(9);

					// A stored but empty optional value is treated the same as a missing one, so
					// member 10 is never left unset.
					if (mi.HasValue)
					{
						message.OverwriteValue(10, mi.Value);
					}
					else
					{
						message.OverwriteValue(10, LocalizationInfo.FromCulture(System.Globalization.CultureInfo.CurrentCulture));
					}
				}
			}

			// object version
			if (!message.IsExplicitlySet(12))
			{
				// An object that saved no version of any kind starts with no flags enabled rather
				// than CurrentVersion, so older files keep their older rendering behaviour.
				ObjectVersion objectVersion = ObjectVersion.Empty;

				if (message.IsExplicitlySet(11))
				{
					// Each boolean on the old table version maps one to one onto the flag of the
					// same name; a false value leaves that flag off.
					TableObjectVersion tableVersion = message.GetMemberValue<TableObjectVersion>(11);

					if (tableVersion.PrioritizeTextAlignmentOverMargin)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.PrioritizeTextAlignmentOverMargin);
					}

					if (tableVersion.RenderSvg)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
					}

					if (tableVersion.ShorterBulletSpacing)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.ShorterBulletSpacing);
					}

					if (tableVersion.AddParagraphSpacing)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.AddParagraphSpacing);
					}
				}
				else if (message.IsExplicitlySet(8))
				{
					// The integer version was cumulative: 1 or more turns on text alignment
					// priority, 2 or more also turns on SVG rendering. For example 2 enables both
					// flags, while 0 or a negative value enables neither.
					int version = message.GetMemberValue<int>(8);

					if (version > 0)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.PrioritizeTextAlignmentOverMargin);
					}

					if (version > 1)
					{
						objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
					}
				}

				message.OverwriteValue(12, objectVersion);
			}

			// Members added later default to no template connection, the visual grid kind and an
			// empty design, matching what Create gives a new object.
			message.SetMigrationDefaultValue(13, null);
			message.SetMigrationDefaultValue(14, TableObjectKind.VisualGrid);
			message.SetMigrationDefaultValue(15, DesignKey.Empty);

			// Data is filled with UnmigratedEmpty rather than Empty when absent, which keeps
			// objects from older files distinguishable from newly created ones.
			if (!message.IsExplicitlySet(MemberData))
			{
				message.OverwriteValue(MemberData, EmbeddedOverridableData.UnmigratedEmpty);
			}
		}
	}
}
