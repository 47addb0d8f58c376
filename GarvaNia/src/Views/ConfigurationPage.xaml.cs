/*
 * Settings page that lets the user pick the app language by tapping flag images, change the text
 * scale, clear stored keys, load another booking and open the legal text. Changes go into
 * GlobalVars.Configuracion and are persisted with GlobalVars.SaveConfiguration. One tap recognizer
 * is shared by the flag images and two labels, and its handler decides what to do from the sender.
 * Three taps on the booking-code label within about five seconds set GlobalVars.MostrarPecera.
 * Three taps on the info label show the info button and open a popup of maintenance options.
 */
using GarvaNia.Models;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]   
    public partial class ConfigurationPage : ContentPage
    {
        /// <summary>
        /// Set just before pushing UserValidationPage from BtCargarUser_Clicked, and read in
        /// ContentPage_Appearing when this page shows again.
        /// </summary>
        bool comprobarValidatedEnAppearing = false;
        NorviDex.Usuario usuarioAlCargar;
        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;

        public ConfigurationPage()
        {
            try
            {
                // The page is its own binding context, so XAML bindings can reach the
                // FontSizeProvider property.
                this.BindingContext = this;

                InitializeComponent();

                // A single recognizer instance is attached to all five views below, so
                // TapGestureRecognizer_Tapped tells them apart by comparing the sender.
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;

                ImgCastellano.GestureRecognizers.Add(tapGestureRecognizer);
                ImgIngles.GestureRecognizers.Add(tapGestureRecognizer);
                ImgAleman.GestureRecognizers.Add(tapGestureRecognizer);
                etCod.GestureRecognizers.Add(tapGestureRecognizer);
                etInfo.GestureRecognizers.Add(tapGestureRecognizer);

                // The booking code is shown only when the current user is identified, otherwise
                // the label is cleared.
                etCod.Text = GlobalVars.User.Identified() ? "Booking Code: " + FullNumReserva() : null;

                Title = GlobalVars.GetFullVersionString;
                // Kept hidden until the three-tap sequence on etInfo reveals it.
                this.BtInfo.IsVisible = false;
                this.BtCargarUser.IsVisible = GlobalVars.Guion.PermitirEnlaceReserva;

                // ActualizarIdioma must run before UpdateFont, because UpdateFont rebuilds
                // etFontSize's text with the current scale appended.
                ActualizarIdioma();
                UpdateFont();

            }
            catch (Exception ex)
            {

                // The alert is not awaited, because a constructor cannot await.
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Builds "hotel-booking-code". For example, hotel 12 and booking 345 give "12-345-"
        /// followed by the security code derived from the booking id.
        /// </summary>
        private string FullNumReserva()
        {
            string cod = GlobalVars.DevolverCodigoSeguridad(GlobalVars.User.IDReserva);
            return GlobalVars.Hotel.IDHotel.ToString() + "-" + GlobalVars.User.IDReserva + "-" + cod;
        }

        /// <summary>
        /// Saves the configuration first, then pushes UserValidationPage and removes this page so
        /// it is not left in the back stack.
        /// </summary>
        private async void Volver()
        {
            try
            {
                GlobalVars.SaveConfiguration();
                await Navigation.PushAsync(new UserValidationPage());
                Navigation.RemovePage(this);
                

            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Error", ex.Message, "Exit");
            }

        }

        private void ActualizarIdioma()
        {

            // Every flag is dimmed first, and the switch then brightens only the current language.
            // An unknown value leaves all three dimmed.
            this.ImgCastellano.Opacity = 0.25;
            this.ImgIngles.Opacity = 0.25;
            this.ImgAleman.Opacity = 0.25;

            switch (GlobalVars.Idioma)
            {
                case Idiomas.Castellano:
                    this.ImgCastellano.Opacity = 1;
                    break;
                case Idiomas.Ingles:
                    this.ImgIngles.Opacity = 1;
                    break;
                case Idiomas.Aleman:
                    this.ImgAleman.Opacity = 1;
                    break;
                default:
                    break;
            }

            this.etInfo.Text = AppLocation.GetTextLocation(TextLocationID.FirstTime_TamañoLetra);
            this.etFontSize.Text = AppLocation.GetTextLocation(TextLocationID.FirstTime_TamañoLetraEt);
            this.BtInfo.Text = AppLocation.GetTextLocation(TextLocationID.Configuration_InformacionMovil);
            this.BtCargarUser.Text = AppLocation.GetTextLocation(TextLocationID.Configuration_CargarReserva);
            this.BtBorrarKeys.Text = AppLocation.GetTextLocation(TextLocationID.Configuration_Reinicializar);
            this.BtLOPD.Text = AppLocation.GetTextLocation(TextLocationID.Configuration_TextoLegal);
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first tap always opens a new five-second counting
        /// window.
        /// </summary>
        DateTime firstTime;
        int numDesbloqueo;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            // Counting window: any tap more than five seconds after firstTime resets the counter
            // and starts a new window. Taps at 0 s, 2 s and 4 s reach three, but a tap at 6 s
            // restarts the count at one. Image taps also go through this check.
            if ((DateTime.Now - firstTime).TotalSeconds > 5)
            {
                numDesbloqueo = 0;
                firstTime = DateTime.Now;
            }

            if (sender == etCod)
            {
                // Taps on etCod and etInfo share numDesbloqueo within a window.
                numDesbloqueo++;

                if (numDesbloqueo >= 3)
                {
                    numDesbloqueo = 0;
                    GlobalVars.MostrarPecera = true;
                    // Each unlock adds another "**" prefix to the current title.
                    Title = "**" + Title;
                }
            }
            else if (sender == etInfo)
            {
                numDesbloqueo++;

                if (numDesbloqueo >= 3)
                {
                    this.BtInfo.IsVisible = true;
                    numDesbloqueo = 0;

                    var poupOpciones = new System.Collections.Generic.List<string>()
                    { "0.Borrar caché imágenes", "1.Resetear Ultima actualización", "2. Ambas"};

                    ListStringPopup lp = new ListStringPopup("Truco", poupOpciones,
                        async (itemSelected, indexSelected) =>
                        {
                            if (itemSelected != null)
                            {
                                // The option is chosen by the first character of its text. '0'
                                // clears cached images, '1' resets the three last-update
                                // timestamps to DateTime.MinValue, and '2' does both.
                                if (itemSelected[0] == '0' || itemSelected[0] == '2')
                                    CachedImage.DeleteAll();

                                if (itemSelected[0] == '1' || itemSelected[0] == '2')
                                    GlobalVars.UltimaActualizacion.Noticias = GlobalVars.UltimaActualizacion.Playas = GlobalVars.UltimaActualizacion.Cultura = DateTime.MinValue;
                                
                            }
                        });
                    await PopupNavigation.Instance.PushAsync(lp);
                }
            }

            else if (sender is Image img)
            {

                // Half opacity gives brief tap feedback, and it is restored to full after the 200
                // ms delay below.
                img.Opacity = 0.50;
                var oldIdioma = GlobalVars.Idioma;

                if (img == ImgAleman)
                    GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Aleman;
                if (img == ImgIngles)
                    GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Ingles;
                if (img == ImgCastellano)
                    GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Castellano;

                

                // The language read before IdiomaInt was written is compared with the current one,
                // so tapping the flag that is already selected skips the refresh and the save.
                if (oldIdioma != GlobalVars.Idioma)
                {
                    ActualizarIdioma();
                    UpdateFont(); // Actualiza los botones de font
                    GlobalVars.SaveConfiguration();
                }


                await System.Threading.Tasks.Task.Delay(200);
                img.Opacity = 1;
            }
        }

        private void UpdateFont()
        {
            // The provider is refreshed before its Medium size is read.
            FontSizeProvider.Update();

            this.etInfo.FontSize = FontSizeProvider.Medium;
            etFontSize.Text = AppLocation.GetTextLocation(TextLocationID.FirstTime_TamañoLetraEt) + " " + GlobalVars.Configuracion.ScaleText.ToString("0.0");

            // The limits allow one step past each bound. At 0.5 a minus step reaches 0.4 and then
            // disables BtMenos, and at 1.5 a plus step reaches 1.6 and then disables BtMas.
            this.BtMenos.IsEnabled = GlobalVars.Configuracion.ScaleText >= 0.5;
            this.BtMas.IsEnabled = GlobalVars.Configuracion.ScaleText <= 1.5;
        }

        private async void BtInfo_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(
                new AboutPage());
        }

        private async void BtBorrarKeys_Clicked(object sender, EventArgs e)
        {
            if (await this.DisplayAlert("Restart", AppLocation.GetTextLocation(TextLocationID.Configuration_DeleteKeys), AppLocation.GetTextLocation(TextLocationID.Si), AppLocation.GetTextLocation(TextLocationID.No)))
            {
                // After the keys are removed, Android ends the process once the message is closed.
                // Other platforms just go back.
                TheKeys.RemoveAll(true);

                await this.DisplayAlert("App", AppLocation.GetTextLocation(TextLocationID.Configuration_AppExit), "Ok");

                if (Device.RuntimePlatform == Device.Android)
                    System.Environment.Exit(0);

                await Navigation.PopAsync();
            }

        }

        private async void BtCargarUser_Clicked(object sender, EventArgs e)
        {
            // This flag makes ContentPage_Appearing pop this page once a booking has been loaded,
            // after returning from UserValidationPage; going back from it keeps this page.
            this.comprobarValidatedEnAppearing = true;
            // Captures the current user so ContentPage_Appearing can tell whether a different
            // booking was loaded.
            usuarioAlCargar = GlobalVars.User;
            await this.Navigation.PushAsync(new UserValidationPage());
            // Runs once PushAsync completes, not after the pushed page is closed.
            ctProgress.IsVisible = false;


        }

        private void BtMas_Clicked(object sender, EventArgs e)
        {
            GlobalVars.Configuracion.ScaleText += 0.1;
            UpdateScale();
        }

        private void BtMenos_Clicked(object sender, EventArgs e)
        {
            GlobalVars.Configuracion.ScaleText -= 0.1;
            UpdateScale();
        }

        private void UpdateScale()
        {
            // Rounds to one decimal so repeated 0.1 steps don't build up floating-point drift, for
            // example 1.2000000000000002 becomes 1.2. This keeps the bound checks in UpdateFont
            // and the "0.0" display in line.
            GlobalVars.Configuracion.ScaleText = Math.Round(GlobalVars.Configuracion.ScaleText, 1);
            UpdateFont();
            GlobalVars.SaveConfiguration();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (comprobarValidatedEnAppearing == true)
            {
                // The page is popped only when the user is identified and differs from the one
                // captured before loading. Coming back without loading keeps this page.
                if (GlobalVars.User.Identified() && GlobalVars.User != usuarioAlCargar)
                {
                    Navigation.PopAsync();
                }
            }
        }

        private async void BtLOPD_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LOPDPage(false,false));
        }
    }
}
