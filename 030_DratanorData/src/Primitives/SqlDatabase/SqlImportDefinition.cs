/*
 * Immutable description of a SQL import: connection string, connection name, query text, and
 * whether headers come as the first row. Each With-method builds a fresh copy with one field
 * replaced. Equality and hashing cover all four fields, and the nested serializer stores them as
 * fields 0 to 3 in that order.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.SqlDatabase;

public sealed class SqlImportDefinition : ISqlImportDefinition, System.IEquatable<SqlImportDefinition>
{
	/// <summary>
	/// All three text parts may be null, and nothing is checked here.
	/// </summary>
	public SqlImportDefinition( string? connectionString, string? connectionName, string? query, bool includeHeadersAsFirstRow = false )
	{
		ConnectionString = connectionString;
		ConnectionName = connectionName;
		Query = query;
		IncludeHeadersAsFirstRow = includeHeadersAsFirstRow;
	}

	public string? ConnectionString { get; }
	public string? ConnectionName { get; }

	public string? Query { get; }

	public bool IncludeHeadersAsFirstRow { get; }

	/// <summary>
	/// A new instance is built even when the value is unchanged.
	/// </summary>
	public ISqlImportDefinition WithConnectionString(string? connectionString)
		=> new SqlImportDefinition(connectionString, ConnectionName, Query, IncludeHeadersAsFirstRow);

	public ISqlImportDefinition WithQuery( string? query )
		=> new SqlImportDefinition( ConnectionString, ConnectionName, query, IncludeHeadersAsFirstRow );

	public ISqlImportDefinition WithIncludeHeadersAsFirstRow( bool includeHeadersAsFirstRow )
		=> new SqlImportDefinition( ConnectionString, ConnectionName, Query, includeHeadersAsFirstRow );

	public ISqlImportDefinition WithConnectionName(string? connectionName)
		=> new SqlImportDefinition(ConnectionString, connectionName, Query, IncludeHeadersAsFirstRow );

	/// <summary>
	/// Any ISqlImportDefinition that is not this class becomes null through the cast and so
	/// compares unequal.
	/// </summary>
	public bool IsDataEqual( ISqlImportDefinition? other )
		=> Equals( other as SqlImportDefinition );

	public bool Equals( SqlImportDefinition? other )
	{
		if( other is null )
		{
			return false;
		}

		// String comparison is ordinal and case-sensitive, and two null values count as equal.
		return ConnectionString == other.ConnectionString 
			&& ConnectionName == other.ConnectionName
			&& Query == other.Query 
			&& IncludeHeadersAsFirstRow == other.IncludeHeadersAsFirstRow;
	}

	/// <inheritdoc/>
	public override bool Equals( object? obj )
		=> Equals( obj as SqlImportDefinition );

	/// <inheritdoc/>
	public override int GetHashCode()
		=> System.HashCode.Combine( ConnectionString, ConnectionName, Query, IncludeHeadersAsFirstRow );

	public sealed class Serializer : CompositeSerializer<SqlImportDefinition>
	{
		protected override void Configure()
		{
			this.SkipConstructor = true;
			RegisterMember<string?>( 0, nameof( ConnectionString ) );
			RegisterMember<string?>( 1, nameof( ConnectionName ) );
			RegisterMember<string?>( 2, nameof( Query ) );
			RegisterMember<bool>( 3, nameof( IncludeHeadersAsFirstRow ) );
		}
	}
}
