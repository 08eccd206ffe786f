/*
 * Two-member enumeration naming the quick-find modes Execute and Select. This file holds no other
 * code, so the code that uses the enum decides how each mode behaves.
 */
using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.Geometry;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;
using Dratanor.Data.Infrastructure;
using Dratanor.Input;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using JetBrains.Annotations;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using System.Collections.Immutable;
using System.Windows;

namespace Dratanor.Oak.UI.ViewModels
{
    public enum QuickFindMode
    {
        Execute,
        Select
    }
}
