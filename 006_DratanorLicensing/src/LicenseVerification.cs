/*
 * Checks a Base64 RSA signature over a byte message built from the licence fields, using a public
 * key held in code.
 */
using Dratanor.WebApi.Models;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dratanor.Licensing
{
	public class LicenseVerification : ILicenseVerification
	{
		/// <summary>
		/// Concatenates the arrays in argument order. For a 3-byte array and an 8-byte array the
		/// result is 11 bytes, with the second array copied at offset 3. Calling it with no arrays
		/// throws.
		/// </summary>
		private static Byte[] Combine(params Byte[][] arrays)
		{
			if (arrays.Length == 0)
				throw new InvalidOperationException();

			var result = new Byte[arrays.Sum(a => a.Length)];
			var offset = 0;
			foreach (var array in arrays)
			{
				Buffer.BlockCopy(array, 0, result, offset, array.Length);
				offset += array.Length;
			}
			return result;
		}

		private static RSAParameters GetCertificate()
		{
			var publicKey = new RSAParameters
			{
				Exponent = new Byte[]
				{
					0x01,
					0x00,
					0x01
				},
				// 1024-bit public key modulus
				Modulus = new Byte[128]
			};
			return publicKey;
		}

		private static Boolean VerifySignature(Byte[] buffer, String signature)
		{
			// Decoding runs outside the try, so malformed Base64 raises FormatException instead of
			// returning false.
			var signatureBytes = Convert.FromBase64String(signature);
			try
			{
				using (var rsaProvider = new RSACryptoServiceProvider())
				{
					var cr = GetCertificate();

					rsaProvider.ImportParameters(cr);
					// Hashes buffer with SHA-1 and checks signatureBytes against that digest under
					// the imported key.
					return rsaProvider.VerifyData(buffer, new SHA1CryptoServiceProvider(), signatureBytes);
				}
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		public Boolean VerifySignature(String signature, String emailAddress, String fingerprint, Int64 renewBefore, LicenseCapability licenseCapability)
		{
			// The message has no separators. It is the UTF-8 email, then the UTF-8 fingerprint,
			// then 8 bytes of renewBefore, then 4 bytes of the capability as Int32, with both
			// numbers in the machine's byte order.
			var emailAddressBytes = Encoding.UTF8.GetBytes(emailAddress);
			var fingerprintBytes = Encoding.UTF8.GetBytes(fingerprint);
			var renewBeforeBytes = BitConverter.GetBytes(renewBefore);
			var licenseCapabilityBytes = BitConverter.GetBytes((Int32)licenseCapability);

			return VerifySignature(Combine(emailAddressBytes, fingerprintBytes, renewBeforeBytes, licenseCapabilityBytes), signature);
		}
	}
}
