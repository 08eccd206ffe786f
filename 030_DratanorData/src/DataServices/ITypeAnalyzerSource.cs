/*
 * Receives named types, each identified by a string, for later lookup.
 */
using System;

namespace Dratanor.Data.DataServices;

public interface ITypeAnalyzerSource {
  void AddNamedType(string typeIdentifier, Type type);
}
