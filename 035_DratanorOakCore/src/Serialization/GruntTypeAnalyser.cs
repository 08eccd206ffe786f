/*
 * Keeps a one-to-one table in both directions between string type identifiers and types, filled by
 * AddNamedType and read by the two lookups. Registration rejects a repeated name or a repeated
 * type, so each name maps to exactly one type and back. Lookups never fall back to reflection: an
 * unregistered name or type throws InvalidOperationException, so every type must be registered
 * before anything asks for it.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Resolvers;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Serialization
{
    public sealed class GruntTypeAnalyser : ITypeAnalyzer, ITypeAnalyzerSource
    {
        private readonly Dictionary<string, Type> _typeIdentifierToType = new Dictionary<string, Type>();

        /// <summary>
        /// Mirror of the first map; both are written together so each stays the inverse of the
        /// other.
        /// </summary>
        private readonly Dictionary<Type, string> _typeToTypeIdentifier = new Dictionary<Type, string>();

        public void AddNamedType(string name, Type namedType)
        {
            if (_typeIdentifierToType.ContainsKey(name))
            {
                throw new InvalidOperationException($"Type identifier {name} already registered for type {_typeIdentifierToType[name]}.");
            }

            // Both checks run before either Add, so a rejected call leaves both maps untouched.
            if (_typeToTypeIdentifier.ContainsKey(namedType))
            {
                throw new InvalidOperationException($"Type {namedType} already registered for type identifier {_typeToTypeIdentifier[namedType]}.");
            }

            _typeIdentifierToType.Add(name, namedType);
            _typeToTypeIdentifier.Add(namedType, name);
        }

        public string FindTypeIdentifier(Type type)
        {
            // Throws instead of returning null, so callers need no null check.
            if (_typeToTypeIdentifier.TryGetValue(type, out string? name))
            {
                return name;
            }

            throw new InvalidOperationException($"Type {type} not registered.");
        }

        [RequiresUnreferencedCode("Annotation required to match ITypeAnalyzer.FindType. This implementation only resolves from the pre-registered type table and does no reflection.")]
        public Type FindType(string typeIdentifier)
        {
            if (_typeIdentifierToType.TryGetValue(typeIdentifier, out Type? typ))
            {
                return typ;
            }

            throw new InvalidOperationException("Type identifier " + typeIdentifier + " not registered.");
        }
    }
}
