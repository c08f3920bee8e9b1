// Stand-in for Xamarin.CommunityToolkit (not served by NuGet here): XCT.Init, the Markup
// helpers the app calls, and the namespaces it names.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    // The app names this namespace but uses nothing from it.
    internal static class Namespace
    {
    }
}

namespace Xamarin.CommunityToolkit.ObjectModel
{
    // The app names this namespace but uses nothing from it.
    internal static class Namespace
    {
    }
}

namespace Xamarin.CommunityToolkit.Markup
{
    public static class ViewExtensions
    {
        public static TView Row<TView>(this TView view, int row) where TView : BindableObject
        {
            view.SetValue(Grid.RowProperty, row);
            return view;
        }

        public static TView Column<TView>(this TView view, int column) where TView : BindableObject
        {
            view.SetValue(Grid.ColumnProperty, column);
            return view;
        }

        // Binds the view's default property; for a Label that is Text.
        public static TView Bind<TView>(this TView view, string path, string stringFormat = null) where TView : Label
            => view.Bind(Label.TextProperty, path, stringFormat: stringFormat);

        public static TView Bind<TView>(this TView view, BindableProperty property, string path,
            IValueConverter converter = null, string stringFormat = null) where TView : BindableObject
        {
            view.SetBinding(property, new Binding(path, converter: converter, stringFormat: stringFormat));
            return view;
        }
    }
}
