/*
 * Carries a new file path, which must not be null, and the keys of the data services whose Excel
 * file path should be set to it.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeExcelDataServicePathsCommand
{
	public IFilePath NewFilePath { get; }
	public ImmutableArray<DataServiceKey> Keys { get; }

	public ChangeExcelDataServicePathsCommand(
		IFilePath newFilePath,
		ImmutableArray<DataServiceKey> keys)
	{
		NewFilePath = newFilePath ?? throw new ArgumentNullException(nameof(newFilePath));
		Keys = keys;
	}
}
