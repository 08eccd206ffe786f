/*
 * Extends another provider's type model by registering the SerializationPackage serializer on it,
 * then exposes that same model object as its own.
 */
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public sealed partial class PowerPointTypeModelProvider : ITypeModelProvider
	{
		public PowerPointTypeModelProvider(ITypeModelProvider provider)
		{
			var model = provider.Model;
			RegisterSerializers(model);
			Model = model;
		}

		public TypeModel Model { get; }

		static void RegisterSerializers(TypeModel model)
		{
			model.Register<Serialization.SerializationPackage.Serializer>();
		}
	}
}
