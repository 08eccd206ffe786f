/*
 * Each call opens the hive's base key, opens or creates the named subkey, reads or writes one
 * value and disposes both keys, so nothing stays open between calls. The typed getters cast what
 * Get returns, and the typed setters pass the registry value kind on to Set.
 */
using Microsoft.Win32;

namespace Dratanor.Library.Registry {
	/// <summary>
	/// The Windows registry of this machine, in the view that matches the running process. A value
	/// or key that does not exist reads as null; writing null removes the value.
	/// </summary>
	public sealed class SystemRegistry : IRegistry {

		/// <summary>
		/// as gives null not only for a missing value but also for one stored with another type,
		/// such as a string.
		/// </summary>
		public int? GetDWord(RegistryHive hive, string key, string valueName) => Get(hive, key, valueName) as int?;

		public long? GetQWord(RegistryHive hive, string key, string valueName) => Get(hive, key, valueName) as long?;

		public string GetString(RegistryHive hive, string key, string valueName) => Get(hive, key, valueName) as string;

		public string[] GetSubKeyNames(RegistryHive hive, string key) {
			using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
			using var subKey = baseKey.OpenSubKey(key);
			// A missing key gives an empty array, not null.
			return subKey?.GetSubKeyNames() ?? new string[0];
		}

		public void SetDWord(RegistryHive hive, string key, string valueName, int? value) =>
			Set(hive, key, valueName, value, RegistryValueKind.DWord);

		public void SetQWord(RegistryHive hive, string key, string valueName, long? value) =>
			Set(hive, key, valueName, value, RegistryValueKind.QWord);

		public void SetString(RegistryHive hive, string key, string valueName, string value) =>
			Set(hive, key, valueName, value, RegistryValueKind.String);

		private static object Get(RegistryHive hive, string key, string valueName) {
			using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
			using var subKey = baseKey.OpenSubKey(key);
			// subKey is null when the key does not exist, and GetValue gives null for an absent
			// value name.
			return subKey?.GetValue(valueName);
		}

		private static void Set(RegistryHive hive, string key, string valueName, object value, RegistryValueKind kind) {
			using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
			// Removing opens the key writable only if it exists; false tells DeleteValue not to
			// throw when the value is absent, so removing twice is harmless.
			if (value == null) {
				using var existing = baseKey.OpenSubKey(key, true);
				existing?.DeleteValue(valueName, false);
				return;
			}

			// CreateSubKey makes any missing part of the path, or opens the key writable if it
			// already exists.
			using var subKey = baseKey.CreateSubKey(key);
			// The kind is given explicitly, so an int is stored as DWord, a long as QWord and a
			// string as String.
			subKey.SetValue(valueName, value, kind);
		}
	}
}
