/*
 * Lets the user send named commands to the tank. Each button handler passes a fixed string to
 * EnviarAccion, which posts it through AzureFunction.InsertarAccionPecera with 1 as the first
 * argument. The JSON reply is then read as an ActionResult.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeceraPage : ContentPage {
        /// <summary>
        /// Only the Result flag of the JSON reply is read, and any other fields in it are ignored.
        /// </summary>
        public class ActionResult {
            public bool Result { get; set; }
        }
        public FontSizeProvider FontSizeProvider { get; set; }

        public PeceraPage() {

            FontSizeProvider = new FontSizeProvider(); // Inicializa FontSizeProvider antes de usar bindings en InitializeComponent
            // This is set before InitializeComponent so that bindings created while the XAML loads
            // resolve against this page.
            BindingContext = this;
            InitializeComponent();

        }
        protected override void OnAppearing() {
            base.OnAppearing();
        }

        /// <summary>
        /// A command that fails, or that the tank refuses (Result false), is reported with an
        /// alert.
        /// </summary>
        private async void EnviarAccion(String accion) {

            try {
                var response = await AzureFunction.InsertarAccionPecera(1, accion);
                // A true Result returns early. A false Result, a null reply or a parse exception
                // falls through to the alert.
                if (JsonConvert.DeserializeObject<ActionResult>(response).Result)
                    return;
            }
            catch (Exception) {
            }
            await DisplayAlert("Error", AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");

        }

        private void btVen_Clicked(object sender, EventArgs e) {
            EnviarAccion("ven");

        }
        private void btSaluda_Clicked(object sender, EventArgs e) {
            EnviarAccion("saluda");

        }
        private void btLoop_Clicked(object sender, EventArgs e) {
            EnviarAccion("loop");

        }
        private void btVuelve_Clicked(object sender, EventArgs e) {
            EnviarAccion("vete");

        }
        private void btComer_Clicked(object sender, EventArgs e) {
            EnviarAccion("comer");

        }
        private void btDormir_Clicked(object sender, EventArgs e) {
            EnviarAccion("dormir");

        }
        private void btDespertar_Clicked(object sender, EventArgs e) {
            EnviarAccion("despertar");

        }

    }
}
