// Stand-in for Xamarin.CommunityToolkit's ImageResource markup extension (the package is not
// served by the registry here): {xct:ImageResource Id=…} gives ImageSource.FromResource(Id) from
// the assembly of the XAML that uses it (its root object), else the Application's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Extensions
{
    [ContentProperty(nameof(Id))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        /// <summary>The manifest resource name, e.g. "Dalvodex.App.Resources.Images.logo1.png".</summary>
        public string Id { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Id))
                return null;
            var candidates = CandidateAssemblies(serviceProvider).Where(a => a != null).Distinct().ToList();
            // The first candidate that holds the resource; otherwise the first one (the image then
            // loads as an empty stream, as a missing resource does in Forms).
            var assembly = candidates.FirstOrDefault(a => a.GetManifestResourceNames().Contains(Id))
                ?? candidates.FirstOrDefault();
            return assembly == null ? null : ImageSource.FromResource(Id, assembly);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        static IEnumerable<Assembly> CandidateAssemblies(IServiceProvider serviceProvider)
        {
            if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider root && root.RootObject != null)
                yield return root.RootObject.GetType().Assembly;
            if (serviceProvider?.GetService(typeof(IProvideValueTarget)) is IProvideValueTarget target)
            {
                // Forms' value-target provider also lists the parent objects up to the XAML's
                // root (through an interface of its own that is not public): the last one is the
                // page or view being built.
                var parentValues = target.GetType().GetInterface("Xamarin.Forms.Xaml.IProvideParentValues");
                var parents = parentValues?.GetProperty("ParentObjects")?.GetValue(target) as IEnumerable<object>;
                var last = parents?.LastOrDefault();
                if (last != null)
                    yield return last.GetType().Assembly;
                for (var element = target.TargetObject as Element; element != null; element = element.Parent)
                {
                    if (element.Parent == null)
                        yield return element.GetType().Assembly;
                }
            }
            if (Application.Current != null)
                yield return Application.Current.GetType().Assembly;
            yield return Assembly.GetEntryAssembly();
        }
    }
}
