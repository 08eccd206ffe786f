using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks one of the images of the current project, each shown under its name, ordered by name;
    /// "None" (the empty key) is offered only when includeNone is set. The list is the project's
    /// images when the editor is built (the project pipeline's last result).
    /// </summary>
    /// <remarks>
    /// The image gallery (<c>ImageGalleryVM</c>, with browsing and thumbnails) would be this
    /// editor's popup; it stays out of the build, so the command container it would use is not kept.
    /// </remarks>
    public sealed class ImagePropertyEditVM : ViewModelBase, IPropertyEditVM<ResourceItemKey>
    {
        private ResourceItemKey _value;

        public ImagePropertyEditVM(ResourceItemKey value, bool includeNone, IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands)
        {
            _value = value;
            var images = projectPipeline.LastResult?.Project.Resources.GetResourceItemsOfType<IImageResource>() ?? Enumerable.Empty<IImageResource>();
            var options = images.OrderBy(x => x.Name).Select(x => OptionVM.Create(x.Key, x.Name));
            if (includeNone)
                options = new[] { OptionVM.Create(ResourceItemKey.Empty, "None") }.Concat(options);
            Options = options.ToList();
        }

        public IReadOnlyList<OptionVM<ResourceItemKey>> Options { get; }

        public OptionVM<ResourceItemKey> SelectedOption
        {
            get => Options.FirstOrDefault(x => x.Value.Equals(_value));
            set
            {
                if (value == null || value.Value.Equals(_value))
                    return;
                _value = value.Value;
                OnPropertyChanged();
                SetValueCommand?.Execute(_value);
            }
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(ResourceItemKey value)
        {
            _value = value;
            OnPropertyChanged(nameof(SelectedOption));
        }
    }
}
