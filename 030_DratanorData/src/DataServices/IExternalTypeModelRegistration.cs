/*
 * Registers serializer models and named types with a type analyzer source.
 */
using Dratanor.Serialization;

namespace Dratanor.Data.DataServices;

public interface IExternalTypeModelRegistration {
  void Register(ISerializerRegistration model);
  void RegisterNamedTypes(ITypeAnalyzerSource typeAnalyzer);
}
