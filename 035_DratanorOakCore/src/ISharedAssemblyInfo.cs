using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dratanor.Oak.Tests.Core")]
