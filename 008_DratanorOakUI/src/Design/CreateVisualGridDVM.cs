/*
 * Declares a class whose only member is an empty parameterless constructor, so it holds no state.
 */
using Grunt.Chromatics;
using System.Collections.Immutable;
using System.Windows;

namespace Dratanor.Oak.UI.Design
{
    class CreateVisualGridDVM
    {
        public CreateVisualGridDVM()
        {
        }

    }

}
