/*
 * Shows a fixed set of six security questions for the page's XAML to choose from. The constructor
 * loads the XAML and then sets a list of SigurnosnaPitanjaModel items as the page's binding
 * context, so bindings declared in markup resolve against that list.
 */
using DevExpress.XamarinForms.Editors;
using LoyaltyCard.Extensions;
using LoyaltyCard.Model;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Test1 : ContentPage
	{

 
		public Test1 ()
		{
            InitializeComponent();
            // The list becomes the page's binding context, which the question ComboBoxEdit binds
            // to, showing Pitanje and returning Id.
            BindingContext = new List<SigurnosnaPitanjaModel>() 
            {
                new SigurnosnaPitanjaModel()
                {
                    // Ids are set by hand and run 1 to 6 in list order, so a new question needs
                    // the next unused Id.
                    Pitanje = "Kako se zvao vaš prvi kućni ljubimac?",
                    Id = 1
                },
                new SigurnosnaPitanjaModel()
                {
                    Pitanje = "Koje je bilo ime vašeg prvog učitelja/učiteljice?",
                    Id = 2
                },
                new SigurnosnaPitanjaModel()
                {
                    Pitanje = "Kako se zvala vaša omiljena igračka iz detinjstva?",
                    Id = 3
                },
                new SigurnosnaPitanjaModel()
                {
                    Pitanje = "Kako se zove vaš prvi najbolji prijatelj?",
                    Id = 4
                },
                new SigurnosnaPitanjaModel()
                {
                    Pitanje = "Koji je bio prvi koncert na kojem ste bili?",
                    Id = 5
                },
                new SigurnosnaPitanjaModel()
                {
                    Pitanje = "Koje je bilo prvo vozilo koje ste vozili?",
                    Id = 6
                },
            };
		}
	}
}
