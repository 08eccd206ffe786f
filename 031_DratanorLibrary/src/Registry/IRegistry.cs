using Microsoft.Win32;

namespace Dratanor.Library.Registry {
	/// <summary>
	/// Every member addresses data by hive plus a subkey path relative to that hive; as in the
	/// examples below, the path does not begin with the hive name and uses backslashes.
	/// </summary>
	public interface IRegistry {

		/// <summary>
		///     Gets the value associated with the specified name in the specified registry key.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The name of the value to retrieve.</param>
		/// <returns>
		///     value as int? if the value is not found null
		///     Value in the registry if it is a REG_DWORD
		/// </returns>
		int? GetDWord(RegistryHive hive, string key, string valueName);

		/// <summary>
		///     Gets the value associated with the specified name in the specified registry key.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The name of the value to retrieve.</param>
		/// <returns>
		///     value as long? if the value is not found null
		///     Value in the registry if it is a REG_QWORD
		/// </returns>
		long? GetQWord(RegistryHive hive, string key, string valueName);

		/// <summary>
		///     Gets the value associated with the specified name in the specified registry key.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The name of the value to retrieve.</param>
		/// <returns>
		///     value as string or null if the path does not exist
		/// </returns>
		string GetString(RegistryHive hive, string key, string valueName);

		/// <summary>
		///     Retrieves an array of strings containing the names of the subkeys:
		///     for a base registry key; otherwise, returns null.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <returns>
		///     A Strings array: that contains the names of the subkeys for
		///     the specified RegistryKey; otherwise, null;
		/// </returns>
		string[] GetSubKeyNames(RegistryHive hive, string key);

		/// <summary>
		///     Adds the specified value and name to the specified registry key. If the key does not exist it is created.
		///     If the key does exist the old value(if present) is being overwritten.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The string value that describes the value of the specified name.</param>
		/// <param name="value">The value.</param>
		void SetDWord(RegistryHive hive, string key, string valueName, int? value);

		/// <summary>
		///     Adds the specified value and name to the specified registry key. If the key does not exist it is created.
		///     If the key does exist the old value(if present) is being overwritten.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The string value that describes the value of the specified name.</param>
		/// <param name="value">The value.</param>
		void SetQWord(RegistryHive hive, string key, string valueName, long? value);

		/// <summary>
		///     Adds the specified value and name to the specified registry key. If the key does not exist it is created.
		///     If the key does exist the old value(if present) is being overwritten.
		/// </summary>
		/// <param name="hive">registry hive based on Microsoft.Win32.RegistryHive enumeration</param>
		/// <param name="key">registry key, for example: 'Software\Vendor\Logging'</param>
		/// <param name="valueName">The string value that describes the value of the specified name.</param>
		/// <param name="value">The string value that describes the value of the specified name.</param>
		void SetString(RegistryHive hive, string key, string valueName, string value);
	}
}
