// The Start*Factory ribbon buttons import this namespace; they take nothing from it.
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Properties { }
