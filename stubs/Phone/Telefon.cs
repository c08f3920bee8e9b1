// The stand-in phone: starts the app as the Android head does, plays the renderer's part in the
// page lifecycle, shows the current page as text and takes the user's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Telefon
    {
        // Each start has its own main thread: what the previous app left running stays with it.
        readonly Petlja petlja = new Petlja();
        static Telefon trenutni;
        readonly List<object> dijalozi = new List<object>();
        readonly HashSet<Page> pojavljene = new HashSet<Page>();
        readonly HashSet<Element> prikljucene = new HashSet<Element>();

        readonly List<string> poruke = new List<string>();

        Application App { get; set; }
        readonly List<string> Padovi = new List<string>();

        /// <summary>
        /// Starts the app on this phone. The phone's storage (the app's data folder and the
        /// downloads) is under <paramref name="folder"/>; a second start is the app started
        /// again on the same phone.
        /// </summary>
        public static Telefon Pokreni(string folder)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            var telefon = new Telefon();
            var petlja = telefon.petlja;
            petlja.Udji();
            petlja.Pad = e => telefon.Padovi.Add(e.ToString());
            Device.PlatformServices = new Platforma(petlja, Path.Combine(folder, "cache"));
            Device.Info = new Ekran();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, SistemskiStilovi>();
            DependencyService.RegisterSingleton<LoyaltyCard.Interfaces.IFilesService>(new Datoteke(telefon, Path.Combine(folder, "files")));
            if (trenutni == null)
            {
                // Dialogs are not drawn in this stub. Each alert, action sheet or prompt waits in
                // dijalozi until an answer command, unlike Android, where the user taps a native
                // dialog.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Telefon), Page.AlertSignalName, (p, a) => trenutni.dijalozi.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Telefon), Page.ActionSheetSignalName, (p, a) => trenutni.dijalozi.Add(a));
                MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Telefon), Page.PromptSignalName, (p, a) => trenutni.dijalozi.Add(a));
            }
            trenutni = telefon;
            // A start is a new process of the app: its static state starts from its defaults
            // (types whose statics have initializers keep them), no dialog of the last one is up,
            // and the database connections the last one left open are gone.
            foreach (var tip in typeof(LoyaltyCard.App).Assembly.GetTypes().Where(t => t.TypeInitializer == null && !t.ContainsGenericParameters))
                foreach (var polje in tip.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly && !f.IsLiteral))
                    polje.SetValue(null, polje.FieldType.IsValueType ? Activator.CreateInstance(polje.FieldType) : null);
            UserDialogs.Instance.HideLoading();
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            telefon.App = new LoyaltyCard.App();
            telefon.App.ModalPushed += (s, e) => telefon.Prikaci(e.Modal, true);
            telefon.App.ModalPopped += (s, e) => { telefon.Nestaje(e.Modal); telefon.Pojavi(telefon.Vrh); };
            telefon.App.SendStart();
            telefon.Prikaci(telefon.App.MainPage, true);
            telefon.Pumpaj();
            return telefon;
        }

        /// <summary>
        /// What the phone itself does (opens a file, say), shown under the page.
        /// </summary>
        public void Javi(string poruka) => poruke.Add(poruka);

        // The page on top: the last modal page, else the main page.
        Page Vrh => App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;

        /// <summary>
        /// The page the user sees: through navigation stacks and tabs to the shown content.
        /// </summary>
        public Page Stranica
        {
            get
            {
                var stranica = Vrh;
                while (stranica is IPageContainer<Page> kontejner && kontejner.CurrentPage != null)
                    stranica = kontejner.CurrentPage;
                return stranica;
            }
        }

        // The app waits on the user once nothing runs but what waits for an open dialog, and it
        // shows no loading dialog unless a dialog is open over it.
        void Pumpaj() => petlja.Pumpaj(() => petlja.Operacije <= dijalozi.Count && (UserDialogs.Instance.Loading == null || dijalozi.Count > 0), TimeSpan.FromSeconds(10));

        // What a renderer does when a page is attached: the page and all it holds are live, and
        // containers report their changing current page.
        void Prikaci(Element element, bool pojavi)
        {
            foreach (var e in Enumerable.Prepend(element.Descendants(), element))
            {
                // Only IsPlatformEnabled is set here; no native renderer is created for any
                // element.
                if (e is VisualElement ve) ve.IsPlatformEnabled = true;
                if (e is Page p && (p is NavigationPage || p is MultiPage<Page>) && prikljucene.Add(p))
                {
                    p.PropertyChanging += (s, a) => { if (a.PropertyName == "CurrentPage") Nestaje(((IPageContainer<Page>)s).CurrentPage); };
                    p.PropertyChanged += (s, a) =>
                    {
                        if (a.PropertyName != "CurrentPage") return;
                        var nova = ((IPageContainer<Page>)s).CurrentPage;
                        Prikaci(nova, false);
                        if (pojavljene.Contains((Page)s)) petlja.Post(_ => Pojavi(nova), null);
                    };
                }
            }
            if (pojavi) Pojavi((Page)element);
        }

        void Pojavi(Page stranica)
        {
            if (stranica == null) return;
            Prikaci(stranica, false);
            foreach (var p in Lanac(stranica)) pojavljene.Add(p);
            stranica.SendAppearing();
        }

        void Nestaje(Page stranica)
        {
            if (stranica == null) return;
            foreach (var p in Lanac(stranica)) pojavljene.Remove(p);
            stranica.SendDisappearing();
        }

        // A page and the current pages inside it.
        static IEnumerable<Page> Lanac(Page stranica)
        {
            for (var p = stranica; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
                yield return p;
        }

        /// <summary>
        /// Runs one command as the user gives it and returns the screen after it.
        /// </summary>
        public string Izvrsi(string naredba)
        {
            var dijelovi = naredba.Trim().Split(new[] { ' ' }, 2);
            var glagol = dijelovi[0];
            var ostatak = dijelovi.Length > 1 ? dijelovi[1] : "";
            petlja.Udji();
            try
            {
                Radi(glagol, ostatak);
            }
            catch (Exception e)
            {
                return "! " + e.Message + "\n" + Ekran();
            }
            if (glagol == "wait") petlja.Cekaj(TimeSpan.FromMilliseconds(int.Parse(ostatak)));
            Pumpaj();
            return Ekran();
        }

        void Radi(string glagol, string ostatak)
        {
            // An open dialog covers the page: it is answered first.
            if (dijalozi.Count > 0 && glagol != "answer" && glagol != "show" && glagol != "wait" && glagol != "")
                throw new InvalidOperationException("a dialog is open: answer it first");
            switch (glagol)
            {
                case "show":
                case "wait":
                case "":
                    break;
                case "tap":
                    Dodirni(ostatak);
                    break;
                case "type":
                {
                    var (ime, tekst) = Podijeli(ostatak);
                    var polje = Nadji(ime);
                    if (polje is Entry entry)
                    {
                        // The whole text arrives at once and Completed always follows. A phone
                        // keyboard changes the text key by key and raises Completed only on its
                        // return key.
                        entry.SetValueFromRenderer(Entry.TextProperty, tekst);
                        entry.SendCompleted();
                    }
                    else if (polje is Editor editor)
                    {
                        editor.SetValueFromRenderer(Editor.TextProperty, tekst);
                        editor.SendCompleted();
                    }
                    else if (polje is SearchBar pretraga)
                    {
                        pretraga.SetValueFromRenderer(SearchBar.TextProperty, tekst);
                        // The search button counts as pressed after every typed text.
                        pretraga.OnSearchButtonPressed();
                    }
                    else throw new InvalidOperationException(ime + " is not a text field");
                    break;
                }
                case "pick":
                {
                    var (ime, broj) = Podijeli(ostatak);
                    Izaberi(Nadji(ime), int.Parse(broj));
                    break;
                }
                case "check":
                    if (Nadji(ostatak) is CheckBox kvacica) kvacica.SetValueFromRenderer(CheckBox.IsCheckedProperty, !kvacica.IsChecked);
                    else if (Nadji(ostatak) is Switch prekidac) prekidac.SetValueFromRenderer(Switch.IsToggledProperty, !prekidac.IsToggled);
                    else if (Nadji(ostatak) is RadioButton radio) radio.SetValueFromRenderer(RadioButton.IsCheckedProperty, true);
                    else throw new InvalidOperationException(ostatak + " is not a check box or a switch");
                    break;
                case "tab":
                {
                    var kartice = Lanac(Vrh).OfType<MultiPage<Page>>().LastOrDefault() ?? throw new InvalidOperationException("no tabs here");
                    kartice.CurrentPage = int.TryParse(ostatak, out var n) ? kartice.Children[n] : kartice.Children.First(c => c.Title == ostatak);
                    break;
                }
                case "scan":
                {
                    var (ime, tekst) = Podijeli(ostatak);
                    dynamic skener = Nadji(ime);
                    if (!skener.IsScanning) throw new InvalidOperationException(ime + " is not scanning");
                    skener.RaiseScanResult(new ZXing.Result(tekst, null, null, ZXing.BarcodeFormat.All_1D));
                    break;
                }
                case "answer":
                    Odgovori(ostatak);
                    break;
                case "back":
                    // When no page handles back, this stub only sends sleep and keeps the page
                    // shown. On Android the activity's own back handling then closes or hides the
                    // app.
                    if (!Vrh.SendBackButtonPressed()) App.SendSleep();
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + glagol);
            }
        }

        static (string, string) Podijeli(string tekst)
        {
            var dijelovi = tekst.Split(new[] { ' ' }, 2);
            return (dijelovi[0], dijelovi.Length > 1 ? dijelovi[1] : "");
        }

        void Dodirni(string ime)
        {
            var stavka = Lanac(Vrh).SelectMany(p => p.ToolbarItems).FirstOrDefault(t => Ime(t) == ime || Ikona(t) == ime || t.Text == ime);
            if (stavka != null) { ((IMenuItemController)stavka).Activate(); return; }
            var element = Nadji(ime);
            if (element is Button dugme) { dugme.SendClicked(); return; }
            if (element is ImageButton slika) { slika.SendClicked(); return; }
            for (var e = element as View; e != null; e = e.Parent as View)
            {
                var tap = e.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null) { tap.SendTapped(e); return; }
            }
            throw new InvalidOperationException(ime + " cannot be tapped");
        }

        void Izaberi(Element element, int broj)
        {
            switch (element)
            {
                case Picker picker:
                    // The index is set directly; no picker dialog opens as it does on Android.
                    picker.SetValueFromRenderer(Picker.SelectedIndexProperty, broj);
                    break;
                case CollectionView lista:
                    // The item is selected whatever the SelectionMode, unlike the Android
                    // renderer, where a tap on a list with SelectionMode None selects nothing.
                    lista.SelectedItem = lista.ItemsSource.Cast<object>().ElementAt(broj);
                    break;
                case ListView lista:
                    lista.NotifyRowTapped(broj, null);
                    break;
                default:
                    throw new InvalidOperationException("nothing to pick from");
            }
        }

        void Odgovori(string odgovor)
        {
            var dijalog = dijalozi.FirstOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            switch (dijalog)
            {
                case AlertArguments alert:
                    if (!Isto(odgovor, alert.Accept) && !Isto(odgovor, alert.Cancel)) throw new InvalidOperationException("the alert has no button " + odgovor);
                    alert.SetResult(Isto(odgovor, alert.Accept));
                    break;
                case ActionSheetArguments izbor:
                    if (!izbor.Buttons.Contains(odgovor) && odgovor != izbor.Cancel && odgovor != izbor.Destruction)
                        throw new InvalidOperationException("the sheet has no button " + odgovor);
                    izbor.SetResult(odgovor);
                    break;
                case PromptArguments upit:
                    upit.SetResult(odgovor == upit.Cancel ? null : odgovor);
                    break;
            }
            dijalozi.RemoveAt(0);
        }

        static bool Isto(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // The views the user sees on the current page, in order.
        IEnumerable<Element> Vidljivi()
        {
            var stranica = Stranica;
            return stranica is ContentPage cp && cp.Content != null ? Vidljivi(cp.Content) : Enumerable.Empty<Element>();
        }

        static IEnumerable<Element> Vidljivi(Element element)
        {
            if (element is VisualElement ve && !ve.IsVisible) yield break;
            yield return element;
            if (element is Layout layout && !(element is Xamarin.Forms.ItemsView))
                foreach (var dijete in layout.Children)
                    foreach (var e in Vidljivi(dijete))
                        yield return e;
        }

        // An element's x:Name: the field of the page (or of the page around it) that holds it.
        string Ime(object element)
        {
            for (Element p = Stranica; p != null; p = p.Parent)
                foreach (var polje in p.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (polje.FieldType.IsClass && ReferenceEquals(polje.GetValue(p), element))
                        return polje.Name;
            return null;
        }

        // By x:Name, else by text; where both a button and a label say it, the button.
        Element Nadji(string ime)
        {
            var vidljivi = Vidljivi().OrderBy(e => e is Button ? 0 : 1).ToList();
            return vidljivi.FirstOrDefault(e => Ime(e) == ime)
                ?? vidljivi.FirstOrDefault(e => Tekst(e) == ime)
                ?? vidljivi.FirstOrDefault(e => string.Equals(Tekst(e), ime, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("no " + ime + " on this page");
        }

        static string Tekst(Element e)
        {
            switch (e)
            {
                case Button b: return b.Text;
                case RadioButton r: return r.Content?.ToString();
                case Label l: return l.Text ?? l.FormattedText?.ToString();
                case Entry en: return en.Placeholder;
                case Picker p: return p.Title;
                default: return null;
            }
        }

        /// <summary>
        /// The current page as text: title, tabs, what it shows, the loading dialog and the open
        /// dialog.
        /// </summary>
        public string Ekran()
        {
            var sb = new StringBuilder();
            var stranica = Stranica;
            sb.AppendLine("== " + (stranica.Title ?? stranica.GetType().Name) + " (" + stranica.GetType().Name + ")");
            var kartice = Lanac(Vrh).OfType<MultiPage<Page>>().LastOrDefault();
            if (kartice != null)
                sb.AppendLine("tabs: " + string.Join(" | ", kartice.Children.Select((c, i) => (c == kartice.CurrentPage ? "*" : "") + i + " " + c.Title)));
            foreach (var stavka in Lanac(Vrh).SelectMany(p => p.ToolbarItems))
                sb.AppendLine("toolbar " + Naziv(stavka) + stavka.Text + (Ikona(stavka) == null ? "" : " [" + Ikona(stavka) + "]"));
            foreach (var e in Vidljivi())
            {
                var red = Red(e);
                if (red != null) sb.AppendLine("  " + red);
            }
            foreach (var poruka in poruke) sb.AppendLine("PHONE " + poruka);
            poruke.Clear();
            foreach (var greska in Padovi) sb.AppendLine("CRASH " + greska);
            Padovi.Clear();
            if (UserDialogs.Instance.Loading != null) sb.AppendLine("LOADING " + UserDialogs.Instance.Loading.Replace("\n", " "));
            switch (dijalozi.FirstOrDefault())
            {
                case AlertArguments a:
                    sb.AppendLine("ALERT " + a.Title + ": " + a.Message + "  [" + string.Join("] [", new[] { a.Accept, a.Cancel }.Where(b => b != null)) + "]");
                    break;
                case ActionSheetArguments s:
                    sb.AppendLine("SHEET " + s.Title + "  [" + string.Join("] [", s.Buttons.Append(s.Destruction).Append(s.Cancel).Where(b => b != null)) + "]");
                    break;
                case PromptArguments u:
                    sb.AppendLine("PROMPT " + u.Title + ": " + u.Message + " (" + u.InitialValue + ")  [" + u.Accept + "] [" + u.Cancel + "]");
                    break;
            }
            return sb.ToString();
        }

        static string Ikona(ToolbarItem stavka) => (stavka.IconImageSource as FileImageSource)?.File;

        string Naziv(object e)
        {
            var ime = Ime(e);
            return ime == null ? "" : ime + ": ";
        }

        string Red(Element e)
        {
            switch (e)
            {
                case Label l:
                    var tekst = Tekst(l);
                    return string.IsNullOrEmpty(tekst) ? null : "label " + Naziv(l) + tekst;
                case Entry en:
                    return "entry " + (Ime(en) ?? "") + " = \"" + en.Text + "\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : " (" + en.Placeholder + ")")
                        + (en.IsPassword ? " [password]" : "") + (en.IsEnabled ? "" : " [disabled]");
                case Editor ed:
                    return "editor " + (Ime(ed) ?? "") + " = \"" + ed.Text + "\"";
                case SearchBar sb:
                    return "search " + (Ime(sb) ?? "") + " = \"" + sb.Text + "\" (" + sb.Placeholder + ")";
                case Button b:
                    return "button " + Naziv(b) + b.Text + ((b.ImageSource as FileImageSource)?.File is string ikona ? " [" + ikona + "]" : "") + (b.IsEnabled ? "" : " [disabled]");
                case CheckBox c:
                    var oznaka = c.GetType().GetProperty("Label")?.GetValue(c);
                    return "check " + (Ime(c) ?? "") + " [" + (c.IsChecked ? "x" : " ") + "]" + (oznaka == null ? "" : " " + oznaka);
                case RadioButton r:
                    return "radio " + (Ime(r) ?? "") + " (" + (r.IsChecked ? "x" : " ") + ") " + r.Content;
                case Switch s:
                    return "switch " + (Ime(s) ?? "") + " [" + (s.IsToggled ? "x" : " ") + "]";
                case Picker p:
                    var izbori = p.Items.Count > 0 ? p.Items.Cast<object>() : (p.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>());
                    return "picker " + Naziv(p) + p.Title + " = " + (p.SelectedIndex < 0 ? "-" : izbori.ElementAt(p.SelectedIndex)?.ToString())
                        + "  {" + string.Join(" | ", izbori.Select((x, i) => i + " " + x)) + "}";
                case CollectionView lista:
                    return "list " + Naziv(lista) + Stavke(lista);
                case Image slika when slika.GetType().GetProperty("BarcodeValue") is PropertyInfo kod:
                    return "barcode " + Naziv(slika) + slika.GetType().GetProperty("BarcodeFormat").GetValue(slika) + " " + kod.GetValue(slika);
                case Image slika when slika.Source is UriImageSource izvor:
                    // The picture as the phone loads it: from its address, through Forms' cache.
                    var tok = System.Threading.Tasks.Task.Run(() => izvor.GetStreamAsync()).Result;
                    return "image " + Naziv(slika) + izvor.Uri + (tok == null ? " (no picture)" : " (" + Duzina(tok) + " bytes)");
                case View v when v.GetType().GetProperty("IsScanning") is PropertyInfo skenira:
                    return "scanner " + Naziv(v) + ((bool)skenira.GetValue(v) ? "scanning" : "off");
                default:
                    return null;
            }
        }

        static long Duzina(Stream tok)
        {
            using (tok)
            {
                var m = new MemoryStream();
                tok.CopyTo(m);
                return m.Length;
            }
        }

        // Each item as its template shows it: the texts of its labels.
        static string Stavke(CollectionView lista)
        {
            var stavke = lista.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (stavke.Count == 0) return "(empty)";
            var sb = new StringBuilder();
            for (int i = 0; i < stavke.Count; i++)
            {
                var predlozak = lista.ItemTemplate is DataTemplateSelector izbor ? izbor.SelectTemplate(stavke[i], lista) : lista.ItemTemplate;
                string red;
                if (predlozak == null) red = stavke[i]?.ToString();
                else
                {
                    var sadrzaj = (Element)predlozak.CreateContent();
                    if (sadrzaj is ViewCell celija) sadrzaj = celija.View;
                    sadrzaj.BindingContext = stavke[i];
                    sadrzaj.Parent = lista;
                    red = string.Join(" | ", Vidljivi(sadrzaj).OfType<Label>().Select(Tekst).Where(t => !string.IsNullOrEmpty(t)));
                }
                sb.Append("\n    ").Append(Equals(lista.SelectedItem, stavke[i]) ? "* " : "").Append(i).Append(' ').Append(red);
            }
            return sb.ToString();
        }
    }
}
