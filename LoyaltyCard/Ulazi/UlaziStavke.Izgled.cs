/*
 * Keeps the four-tab page's controls in fields, filled by InitializeComponent, so handlers
 * elsewhere in this partial class can read and update them.
 */
using Xamarin.Forms;

namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        private Entry txtsscc, txtean, txtnaruceno, txtkolicina, txtNapomena;
        private Label txtjmj, txtnazivartikla, lblbrdok, lblbrnar, lblsifpart, lblRampa;
        private Button btnOcisti, btnDodaj, btnNarIsp, btnSsccStv, btnBrisi, btnIspravi, btnUPripremu, btnNapomena, btnZakljuci;
        private SearchBar txtpretraga, txtpretragaraz;
        /// <summary>
        /// aa lists the Stavke tab, bb the Razlike tab.
        /// </summary>
        private CollectionView aa, bb;

        /// <summary>
        /// Builds the four tabs in code: entry, items, differences, summary.
        /// </summary>
        private void InitializeComponent()
        {
            double srednjiFont = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            BackgroundColor = Color.FromRgb(229, 255, 204);

            // Unos
            var unosPage = new ContentPage
            {
                Title = "Unos",
                IconImageSource = "adding.png"
            };
            var unosGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var unosStack = new StackLayout();

            var sifreGrid = new Grid
            {
                Padding = 5,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var lblSscc = new Label
            {
                Text = "SSCC:",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = srednjiFont
            };
            sifreGrid.Children.Add(lblSscc, 0, 0);
            txtsscc = new Entry
            {
                Placeholder = "SSCC",
                VerticalTextAlignment = TextAlignment.Center
            };
            txtsscc.Completed += txtsscc_Completed;
            sifreGrid.Children.Add(txtsscc, 1, 0);
            Grid.SetColumnSpan(txtsscc, 4);
            var lblEan = new Label
            {
                Text = "Ean:",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = srednjiFont
            };
            sifreGrid.Children.Add(lblEan, 0, 1);
            txtean = new Entry
            {
                Placeholder = "Ean/Šifra artikla",
                VerticalTextAlignment = TextAlignment.Center
            };
            txtean.Completed += txtean_Completed;
            sifreGrid.Children.Add(txtean, 1, 1);
            Grid.SetColumnSpan(txtean, 3);
            txtjmj = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsEnabled = false,
                FontSize = srednjiFont
            };
            sifreGrid.Children.Add(txtjmj, 4, 1);
            unosStack.Children.Add(sifreGrid);

            var nazivGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            txtnazivartikla = new Label
            {
                Margin = 5,
                FontSize = srednjiFont,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            nazivGrid.Children.Add(txtnazivartikla, 0, 0);
            unosStack.Children.Add(nazivGrid);

            var kolicineGrid = new Grid
            {
                Padding = 5,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var lblNaruceno = new Label
            {
                Text = "Naručeno:",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                IsEnabled = false,
                FontSize = srednjiFont
            };
            kolicineGrid.Children.Add(lblNaruceno, 0, 0);
            txtnaruceno = new Entry
            {
                IsEnabled = false,
                Margin = 2,
                Keyboard = Keyboard.Numeric,
                VerticalTextAlignment = TextAlignment.Center
            };
            kolicineGrid.Children.Add(txtnaruceno, 1, 0);
            Grid.SetColumnSpan(txtnaruceno, 2);
            var lblKolicina = new Label
            {
                Text = "Količina:",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = srednjiFont
            };
            kolicineGrid.Children.Add(lblKolicina, 0, 1);
            txtkolicina = new Entry
            {
                Margin = 2,
                Keyboard = Keyboard.Numeric,
                VerticalTextAlignment = TextAlignment.Center
            };
            txtkolicina.Completed += txtkolicina_Completed;
            txtkolicina.Focused += txtkolicina_Focused;
            kolicineGrid.Children.Add(txtkolicina, 1, 1);
            Grid.SetColumnSpan(txtkolicina, 2);
            var lblNapomena = new Label
            {
                Text = "Napomena:",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = srednjiFont
            };
            kolicineGrid.Children.Add(lblNapomena, 0, 2);
            txtNapomena = new Entry
            {
                Margin = 2,
                VerticalTextAlignment = TextAlignment.Center
            };
            kolicineGrid.Children.Add(txtNapomena, 1, 2);
            Grid.SetColumnSpan(txtNapomena, 4);
            unosStack.Children.Add(kolicineGrid);
            unosGrid.Children.Add(unosStack);

            var unosDugmad = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(unosDugmad, 1);
            btnOcisti = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "datacleaning.png",
                Margin = 5
            };
            btnOcisti.Clicked += btnOcisti_Clicked;
            unosDugmad.Children.Add(btnOcisti);
            btnDodaj = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "dodaj.png",
                Margin = 5
            };
            btnDodaj.Clicked += BtnPospremiStavku_Clicked;
            unosDugmad.Children.Add(btnDodaj);
            unosGrid.Children.Add(unosDugmad);
            unosPage.Content = unosGrid;
            Children.Add(unosPage);

            // Stavke
            var stavkePage = new ContentPage
            {
                Title = "Stavke",
                IconImageSource = "list.png"
            };
            var stavkeGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var pretragaFrame = new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                Margin = 5,
                Padding = 0
            };
            var pretragaStack = new StackLayout
            {
                Spacing = 5,
                Padding = new Thickness(20, 10, 20, 10)
            };
            Grid.SetRow(pretragaStack, 0);
            txtpretraga = new SearchBar
            {
                Placeholder = "Unesite Šifru artikla ili SSCC"
            };
            txtpretraga.TextChanged += txtpretraga_TextChanged;
            pretragaStack.Children.Add(txtpretraga);
            pretragaFrame.Content = pretragaStack;
            stavkeGrid.Children.Add(pretragaFrame);

            var stavkeLista = new StackLayout();
            Grid.SetRow(stavkeLista, 1);
            aa = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                Margin = new Thickness(10, 5, 10, 0)
            };
            aa.SelectionChanged += aa_SelectionChanged;
            var stavkeLoader = new StavkaTemplate();
            var stavkeTemplate = new DataTemplate(stavkeLoader.LoadDataTemplate);
            aa.ItemTemplate = stavkeTemplate;
            stavkeLista.Children.Add(aa);
            stavkeGrid.Children.Add(stavkeLista);

            var stavkeDugmad = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(stavkeDugmad, 2);
            btnNarIsp = new Button
            {
                BackgroundColor = Color.LightGray,
                IsVisible = false,
                Text = "Nar/Isp",
                Margin = 5
            };
            btnNarIsp.Clicked += btnNarIsp_Clicked;
            stavkeDugmad.Children.Add(btnNarIsp);
            btnSsccStv = new Button
            {
                BackgroundColor = Color.LightGray,
                Text = "SSCC/STV",
                IsVisible = false,
                Margin = 5
            };
            stavkeDugmad.Children.Add(btnSsccStv);
            btnBrisi = new Button
            {
                IsVisible = false,
                BackgroundColor = Color.LightGray,
                ImageSource = "brisi.png",
                Margin = 5
            };
            stavkeDugmad.Children.Add(btnBrisi);
            btnIspravi = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "ispravi.png",
                Margin = 5
            };
            btnIspravi.Clicked += btnIspravi_Clicked;
            stavkeDugmad.Children.Add(btnIspravi);
            stavkeGrid.Children.Add(stavkeDugmad);
            stavkePage.Content = stavkeGrid;
            Children.Add(stavkePage);

            // Razlike
            var razlikePage = new ContentPage
            {
                Title = "Razlike",
                IconImageSource = "combine.png"
            };
            var razlikeGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            txtpretragaraz = new SearchBar
            {
                Placeholder = "Unesite Šifru artikla"
            };
            txtpretragaraz.TextChanged += txtpretragaraz_TextChanged;
            razlikeGrid.Children.Add(txtpretragaraz);
            var razlikeLista = new StackLayout();
            Grid.SetRow(razlikeLista, 1);
            bb = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                Margin = new Thickness(10, 5, 10, 0)
            };
            var razlikeTemplate = new DataTemplate(CreateStavkaView);
            bb.ItemTemplate = razlikeTemplate;
            razlikeLista.Children.Add(bb);
            razlikeGrid.Children.Add(razlikeLista);
            razlikePage.Content = razlikeGrid;
            Children.Add(razlikePage);

            // Pregled
            var pregledPage = new ContentPage
            {
                Title = "Pregled",
                IconImageSource = "completed.png"
            };
            var pregledGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var podaciStack = new StackLayout { Margin = 5 };
            lblbrdok = new Label { Text = "Brdok" };
            podaciStack.Children.Add(lblbrdok);
            lblbrnar = new Label { Text = "BrNar" };
            podaciStack.Children.Add(lblbrnar);
            lblsifpart = new Label { Text = "SifPart" };
            podaciStack.Children.Add(lblsifpart);
            lblRampa = new Label { Text = "Rampa" };
            podaciStack.Children.Add(lblRampa);
            pregledGrid.Children.Add(podaciStack);

            var pregledDugmad = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(pregledDugmad, 1);
            btnUPripremu = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "pausebutton.png",
                Margin = 5
            };
            btnUPripremu.Clicked += Pauza_Clicked;
            pregledDugmad.Children.Add(btnUPripremu);
            btnNapomena = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "napomena.png",
                Margin = 5
            };
            btnNapomena.Clicked += btnNapomena_Clicked;
            pregledDugmad.Children.Add(btnNapomena);
            btnZakljuci = new Button
            {
                BackgroundColor = Color.LightGray,
                ImageSource = "finishflag.png",
                Margin = 5
            };
            btnZakljuci.Clicked += Dan_Clicked;
            pregledDugmad.Children.Add(btnZakljuci);
            pregledGrid.Children.Add(pregledDugmad);
            pregledPage.Content = pregledGrid;
            Children.Add(pregledPage);
        }
    }
}
