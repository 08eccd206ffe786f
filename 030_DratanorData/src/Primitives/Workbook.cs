/*
 * Models a workbook by file path and visibility flag, with equality over both, hashing and
 * ordering over the path alone, and a serializer mapping members to numbered slots.
 */
using Dratanor.Library.Serializable.Storage;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

public sealed class Workbook : IEquatable<Workbook>, IComparable<Workbook>
{
	private readonly IFilePath _filePath;

	public Workbook(IFilePath filePath, bool visible)
	{
		// Comparison, hashing and ToString all dereference the path, so null is rejected here.
		_filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
		Visible = visible;
	}

	public IFilePath FilePath => _filePath;

	public bool Visible { get; }

	#region IComparable<Workbook> Members

	public int CompareTo(Workbook? other)
	{
		if (other is null)
		{
			return 1;
		}

		if (ReferenceEquals(this, other))
		{
			return 0;
		}

		// Ordinal comparison of path strings; a same-path pair differing in Visible compares as 0.
		return string.Compare(_filePath.ToString(), other._filePath.ToString(), StringComparison.Ordinal);
	}

	#endregion

	#region IEquatable<Workbook> Members

	public bool Equals(Workbook? other)
	{
		if (other is null)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		return _filePath.Equals(other._filePath)
			&& Visible == other.Visible;
	}

	#endregion

	public override bool Equals(object? obj)
	{
		return obj is Workbook o && Equals(o);
	}

	public override int GetHashCode()
	{
		// Hashing only the path stays consistent with Equals, since equal workbooks share a path.
		return _filePath.GetHashCode();
	}

	public override string ToString()
	{
		return $"Workbook: {_filePath}";
	}

	public Workbook WithFilePath(IFilePath filePath)
	{
		return new Workbook(filePath, Visible);
	}

	public sealed class Serializer : CompositeSerializer<Workbook>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			RegisterObsolete(0);
			RegisterMember<bool>(1, nameof(Visible));
			RegisterMember<IFilePath>(2, "_filePath");
		}
	}
}
