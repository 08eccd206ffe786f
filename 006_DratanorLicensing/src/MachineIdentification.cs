/*
 * Reads hardware properties through WMI and turns them into a fingerprint string, keeping the raw
 * values next to it. Each generator passes a table of (WMI class, property) pairs to GatherData,
 * joins the values it finds with newlines, hashes that text and writes the hash as uppercase hex.
 * Versions 1 to 3 use MD5 over ASCII, falling back to SHA-256 over UTF-8; version 4 always uses
 * SHA-256 over UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace Dratanor.Licensing
{

	public class MachineIdentification
	{
		/// <summary>
		/// Lazy in its default thread-safety mode runs each generator at most once, even under
		/// concurrent first access, so the WMI queries are not repeated.
		/// </summary>
		private static readonly Lazy<MachineIdentification> s_version1 = new Lazy<MachineIdentification>(GenerateMachineIdentification1);
		private static readonly Lazy<MachineIdentification> s_version2 = new Lazy<MachineIdentification>(GenerateMachineIdentification2);
		private static readonly Lazy<MachineIdentification> s_version3 = new Lazy<MachineIdentification>(GenerateMachineIdentification3);
		private static readonly Lazy<MachineIdentification> s_version4 = new Lazy<MachineIdentification>(GenerateMachineIdentification4);

		public static MachineIdentification Version1 { get { return s_version1.Value; } }
		public static MachineIdentification Version2 { get { return s_version2.Value; } }
		public static MachineIdentification Version3 { get { return s_version3.Value; } }
		public static MachineIdentification Version4 { get { return s_version4.Value; } }

		/// <summary>
		/// The fingerprint is computed before construction, so later changes to the MetaValues
		/// dictionary do not alter it.
		/// </summary>
		private MachineIdentification(string fingerprint, Dictionary<string, string> metaValues)
		{
			Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
			MetaValues = metaValues ?? throw new ArgumentNullException(nameof(metaValues));
		}

		public string Fingerprint { get; }
		public Dictionary<string, string> MetaValues { get; }

		/// <summary>
		/// Writes each byte as two uppercase hex digits, so 0x0A becomes "0A". A 16-byte MD5 hash
		/// yields 32 characters and a 32-byte SHA-256 hash yields 64.
		/// </summary>
		private static string FormatHash(byte[] input)
		{
			var sb = new StringBuilder();
			for (var i = 0; i < input.Length; i++)
			{
				sb.AppendFormat("{0:X2}", input[i]);
			}
			return sb.ToString();
		}

		private static Dictionary<string, string> GatherData(string[,] check)
		{
			// For the pair ("Win32_BIOS", "SerialNumber") this becomes "SELECT SerialNumber FROM
			// Win32_BIOS".
			var query = "SELECT {1} FROM {0}";
			var data = new Dictionary<string, string>();

			for (int i = 0; i < check.GetLength(0); i++)
			{
				try
				{
					var searcher = new ManagementObjectSearcher(string.Format(query, check[i, 0], check[i, 1]));
					// Only the first returned instance is used; any further instances, such as
					// extra processors, are ignored.
					foreach (var mo in searcher.Get())
					{
						// A null or non-string value records nothing, so that pair is left out of
						// both the hashed text and MetaValues.
						var value = mo[check[i, 1]] as String;
						if (value == null)
							break;

						// Keys take the form "Class_Property". A pair listed twice makes Add
						// throw, which the catch below logs and skips.
						data.Add(check[i, 0] + "_" + check[i, 1], value);
						break;
					}
				}
				catch (Exception ex)
				{
					// A failed query is logged and the loop goes on, so the fingerprint is built
					// from whatever values could be read. It changes if a property becomes
					// unreadable.
					Logging.Logger.Log(new InvalidOperationException("Failed data gather on " + check[i, 0] + "_" + check[i, 1], ex));
				}
			}

			return data;
		}

		/// <summary>
		/// Editing any of these lists changes the fingerprint this version yields for the same
		/// machine.
		/// </summary>
		private static MachineIdentification GenerateMachineIdentification1()
		{
			return GenerateMachineIdentificationLegacy(new string[,] { { "Win32_Processor", "UniqueId" }
																			, { "Win32_Processor", "ProcessorId" }
																			, { "Win32_Processor", "Name" }
																			, { "Win32_Processor", "Manufacturer" }
																			, { "Win32_BIOS", "Manufacturer" }
																			, { "Win32_BIOS", "SMBIOSBIOSVersion" }
																			, { "Win32_BIOS", "IdentificationCode" }
																			, { "Win32_BIOS", "SerialNumber" }
																			, { "Win32_BIOS", "ReleaseDate" }
																			, { "Win32_BIOS", "Version" }
																			, { "Win32_BaseBoard", "Model" }
																			, { "Win32_BaseBoard", "Manufacturer" }
																			, { "Win32_BaseBoard", "Name" }
																			, { "Win32_BaseBoard", "SerialNumber" }});

		}

		/// <summary>
		/// Same as version 1 without the BIOS SMBIOSBIOSVersion and ReleaseDate properties.
		/// </summary>
		private static MachineIdentification GenerateMachineIdentification2()
		{
			return GenerateMachineIdentificationLegacy(new string[,] { { "Win32_Processor", "UniqueId" }
																		, { "Win32_Processor", "ProcessorId" }
																		, { "Win32_Processor", "Name" }
																		, { "Win32_Processor", "Manufacturer" }
																		, { "Win32_BIOS", "Manufacturer" }
																		, { "Win32_BIOS", "IdentificationCode" }
																		, { "Win32_BIOS", "SerialNumber" }
																		, { "Win32_BIOS", "Version" }
																		, { "Win32_BaseBoard", "Model" }
																		, { "Win32_BaseBoard", "Manufacturer" }
																		, { "Win32_BaseBoard", "Name" }
																		, { "Win32_BaseBoard", "SerialNumber" }});
		}

		private static MachineIdentification GenerateMachineIdentification3()
		{
			return GenerateMachineIdentificationLegacy(new string[,] { { "Win32_Processor", "UniqueId" }
																		, { "Win32_Processor", "ProcessorId" }
																		, { "Win32_BIOS", "IdentificationCode" }
																		, { "Win32_BIOS", "SerialNumber" }
																		, { "Win32_BaseBoard", "SerialNumber" } });
		}

		/// <summary>
		/// Same five properties as version 3, but the result is always a 64-character SHA-256 hex
		/// string.
		/// </summary>
		private static MachineIdentification GenerateMachineIdentification4()
		{
			return GenerateMachineIdentification(new string[,] { { "Win32_Processor", "UniqueId" }
																		, { "Win32_Processor", "ProcessorId" }
																		, { "Win32_BIOS", "IdentificationCode" }
																		, { "Win32_BIOS", "SerialNumber" }
																		, { "Win32_BaseBoard", "SerialNumber" } });
		}

		private static MachineIdentification GenerateMachineIdentificationLegacy(string[,] check)
		{
			var data = GatherData(check);

			var sb = new StringBuilder();
			// Values are joined in the dictionary's enumeration order, each followed by a newline.
			// If nothing was gathered, an empty string is still hashed and a fingerprint is
			// returned.
			foreach (var pair in data)
			{
				sb.AppendLine(pair.Value);
			}

			return new MachineIdentification(FormatHash(SafeHashWithMD5(sb.ToString())), data);
		}

		private static MachineIdentification GenerateMachineIdentification(string[,] check)
		{
			var data = GatherData(check);

			var sb = new StringBuilder();
			foreach (var pair in data)
			{
				sb.AppendLine(pair.Value);
			}

			return new MachineIdentification(FormatHash(HashWithSHA256encodingUTF8(sb.ToString())), data);
		}

		private static byte[] HashWithMD5encodingASCII(string input)
		{
			// ASCIIEncoding replaces characters outside ASCII with '?', so values that differ only
			// in such characters hash alike.
			var encoding = new ASCIIEncoding();
			var byteData = encoding.GetBytes(input);

			using (var md5 = new MD5CryptoServiceProvider())
			{
				return md5.ComputeHash(byteData);
			}
		}

		private static byte[] HashWithSHA256encodingUTF8(string input)
		{
			var encoding = Encoding.UTF8;
			var byteData = encoding.GetBytes(input);

			using (var sha = new SHA256CryptoServiceProvider())
			{
				return sha.ComputeHash(byteData);
			}
		}

		private static byte[] SafeHashWithMD5(string input)
		{
			try
			{
				return HashWithMD5encodingASCII(input);
			}
			catch
			{
				// Any MD5 failure falls back to SHA-256, which makes that machine's fingerprint 64
				// characters long instead of 32.
				return HashWithSHA256encodingUTF8(input);
			}
		}
	}
}
