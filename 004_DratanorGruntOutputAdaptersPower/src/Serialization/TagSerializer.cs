/*
 * Converts values to and from Base64 text. Serialize writes the value through the serialization
 * service with a binary IO factory into a memory stream and encodes the bytes. Deserialize decodes
 * the string and reads the value back from a stream over those bytes. Each call runs inside its
 * own profiling session.
 */
using System;
using System.IO;
using Dratanor.Diagnostics;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public class TagSerializer : ITagSerializer
	{
		private readonly BinarySerializationIOFactory _ioFactory;
		private readonly ISerializationService _serializationService;

		public TagSerializer(ISerializationService serializationService)
		{
			_serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
			_ioFactory = new BinarySerializationIOFactory();
		}

		public T Deserialize<T>(string data)
		{
			try
			{
				using (Profiler.NewProfilingSession("Deserialize"))
				using (var stream = new MemoryStream(Convert.FromBase64String(data)))
				{
					return _serializationService.Deserialize<T>(_ioFactory, stream);
				}
			}
			catch (Exception)
			{
				// A bare throw rethrows the same exception with its original stack trace.
				throw;
			}
		}

		public string Serialize<T>(T value)
		{
			using (Profiler.NewProfilingSession("Serialize"))
			using (var stream = new MemoryStream())
			{
				_serializationService.Serialize(_ioFactory, stream, value);
				// ToArray returns the whole buffer whatever the stream position is, so no rewind
				// is needed after writing.
				return System.Convert.ToBase64String(stream.ToArray());
			}
		}
	}
}
