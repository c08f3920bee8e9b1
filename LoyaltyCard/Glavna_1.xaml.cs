/*
 * Tabbed page whose content is declared in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Glavna_1 : TabbedPage
    {
        public Glavna_1()
        {
            // Loads the XAML-declared content; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
