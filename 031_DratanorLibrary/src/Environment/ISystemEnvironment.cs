/*
 * Maps a System.Environment.SpecialFolder value to its folder path string.
 */
using static System.Environment;

namespace Dratanor.Library.Environment;

public interface ISystemEnvironment
{
	string GetFolderPath(SpecialFolder specialFolder);
}
