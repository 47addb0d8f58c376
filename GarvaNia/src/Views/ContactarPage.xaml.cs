/*
 * Shows a list of contact entries and opens the matching channel when one is activated. The
 * constructor logs a usage event, sets the title for the configured language and calls OnLoad,
 * which builds one Contactar row per global contact entry and selects the first row. Each row's
 * Contacto prefix decides both its icon and what AbrirContacto does through the OnClickableLabel
 * command: "+" goes to WhatsApp, "tel:" goes to the phone dialer, "print:" does nothing beyond
 * logging, and any other value becomes an email. The language, user data and contact entries all
 * come from GlobalVars.
 */
#pragma warning disable RCS1090 // Add call to 'ConfigureAwait'.
namespace GarvaNia.Views
{
    using GarvaNia.Models;
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactarPage : ContentPage
    {
        /// <summary>
        /// Row model for the list; every derived property below reads only Contacto.
        /// </summary>
        public class Contactar
        {
            public int NumLinea { get; set; }
            public string Cabecera { get; set; }
            public string PathImagen { get; set; }
            public string Contacto { get; set; }
            public string TextoInformativo { get; set; }
            public string UsoAppKey { get; set; }

            // Para identificar los email icono
            public string EmailImg
            {
                // The checks run in a fixed order: "+", then "print:", then "tel:", and anything
                // else, including an empty string, falls through to "Email". For example
                // "tel:900123456" gives "IconoContacto" and "ventas" gives "Email"; a null
                // Contacto gives no icon name at all.
                get
                {
                    if (Contacto == null)
                        return null;

                    if (IsWhatsApp)
                        return "IconoWhatsapp";

                    if(IsPrinter)
                        return "impresora";

                    if (IsPhone)
                        return "IconoContacto";

                    return "Email";
                }
            }

            /// <summary>
            /// A row counts as WhatsApp only when Contacto starts with "+", the form AbrirContacto
            /// expects before it strips that first character.
            /// </summary>
            public bool IsWhatsApp
            {
                get
                {
                    if (Contacto == null)
                        return false;

                    if (Contacto.StartsWith("+"))
                        return true;

                    return false;
                }
            }

            public bool IsPrinter
            {
                get
                {
                    if (Contacto == null)
                        return false;
                    if (Contacto.StartsWith("print:"))
                        return true;
                    return false;
                }
            }

            /// <summary>
            /// Matches the "tel:" prefix; AbrirContacto dials whatever follows the first colon.
            /// </summary>
            public bool IsPhone
            {
                get
                {
                    if (Contacto == null)
                        return false;
                    if (Contacto.StartsWith("tel:"))
                        return true;
                    return false;
                }
            }
        }

        /// <summary>
        /// Exposed so the XAML can bind font sizes, since the page is its own binding context.
        /// </summary>
        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;
        private object lastItemSelected;
        readonly TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();


        public ContactarPage()
        {
            // Logs the visit under the fixed key "*Contactar" before any UI is built.
            GlobalVars.AddUsoApp("*Contactar", false);

            // Set before InitializeComponent so the XAML bindings to OnClickableLabel and
            // FontSizeProvider resolve against this page.
            BindingContext = this;
            InitializeComponent();

            GlobalPages.InitializePage(this, true);

            // Four separate checks; a language outside these four leaves Title at its XAML value.
            if (GlobalVars.Configuracion.Idioma == Idiomas.Castellano)
                Title = GlobalVars.Contactar.Titulo;
            if (GlobalVars.Configuracion.Idioma == Idiomas.Ingles)
                Title = GlobalVars.Contactar.TituloING;
            if (GlobalVars.Configuracion.Idioma == Idiomas.Aleman)
                Title = GlobalVars.Contactar.TituloALE;
            if (GlobalVars.Configuracion.Idioma == Idiomas.Frances)
                Title = GlobalVars.Contactar.TituloFRA;

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;

            // Iniciar Datos
            OnLoad();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (lstHotel.SelectedItem == null)
                return;
            var url = (lstHotel.SelectedItem as Contactar).Contacto;
        }

        private void CargarFoto(string foto)
        {
        }

        /// <summary>
        /// Numbers the rows from 1 in source order, so three entries get NumLinea 1, 2 and 3. The
        /// header uses the same per-language choice as the title, and a language outside the four
        /// leaves Cabecera null.
        /// </summary>
        private void OnLoad()
        {
            List<Contactar> lst = new List<Contactar>();

            int numLin = 1;
            foreach (ContactarJSon item in GlobalVars.Contactar.List)
            {
                var linea = new Contactar();
                if (GlobalVars.Configuracion.Idioma == Idiomas.Castellano)
                    linea.Cabecera = item.Cabecera;
                if (GlobalVars.Configuracion.Idioma == Idiomas.Ingles)
                    linea.Cabecera = item.CabeceraING;
                if (GlobalVars.Configuracion.Idioma == Idiomas.Aleman)
                    linea.Cabecera = item.CabeceraALE;
                if (GlobalVars.Configuracion.Idioma == Idiomas.Frances)
                    linea.Cabecera = item.CabeceraFRA;
                linea.NumLinea = numLin++;
                linea.Contacto = item.Contacto;
                linea.UsoAppKey = item.UsoAppKey;
                // Unlike Cabecera, the informative text is resolved by a single GlobalVars call
                // rather than picked from per-language fields.
                linea.TextoInformativo = GlobalVars.GetStringWithLanguaje(item.TextoInformativo);
                lst.Add(linea);
            }

            lstHotel.ItemsSource = lst;
            // An empty source list leaves the list empty and nothing selected.
            if (lst.Count > 0)
                lstHotel.SelectedItem = lst[0];
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var linea = args.SelectedItem as Contactar;
            // Deselection events arrive with a null item and are ignored.
            if (linea == null)
                return;

            CargarFoto(linea.PathImagen);
        }

        public Command<object> OnClickableLabel
        {
            // Created on first access and cached in _OnClickableLabel, so every binding shares one
            // command instance.
            get => _OnClickableLabel ?? (_OnClickableLabel = new Command<object>((object currentObject) =>
            {
                AbrirContacto(currentObject);

            }));
        }

        private Command<object> _OnClickableLabel;
        private void AbrirContacto(object currentObject)
        {
            var item = currentObject as Contactar;

            // The row's usage key is logged first, even when Contacto is null or the row is a
            // printer.
            GlobalVars.AddUsoApp(item.UsoAppKey, false);

            if (item.Contacto != null)
            {
                if (item.IsWhatsApp)
                {
                    // On iOS the user data and header go as URL text to the WhatsApp web link.
                    // Other platforms hand the number and text to MyCrossLibrary, and this path
                    // passes false instead of true to GetTextToSendData.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        var txtUsuario = GlobalVars.GetTextToSendData(GlobalVars.User, true)+"\n" + item.Cabecera + "\n";
                        // Drop the leading "+" so WhatsApp gets digits only, e.g. "+34600111222"
                        // becomes "34600111222". The text is escaped for the query string, so an
                        // "&", "#" or "+" in it stays in the message.
                        string url = "https://api.whatsapp.com/send?phone=" + item.Contacto.Substring(1) + "&text=" + Uri.EscapeDataString(txtUsuario);
                        Xamarin.Essentials.Browser.OpenAsync(new Uri(url), BrowserLaunchMode.SystemPreferred);
                    }
                    else
                    {
                        var txtUsuario = GlobalVars.GetTextToSendData(GlobalVars.User, false) + "\n" + item.Cabecera + "\n";
                        MyCrossLibrary.SendTextToWhatsApp(item.Contacto.Substring(1), txtUsuario);
                    }

                    // Returning here keeps WhatsApp rows out of the phone and email branches
                    // below.
                    return;
                }

                // Printer rows match neither branch, so activating them only logs usage.
                if (item.IsPrinter == false)
                {
                    if (item.IsPhone)
                    {
                        // Takes the text after the first colon, so "tel:900123456" dials
                        // "900123456".
                        PlacePhoneCall(item.Contacto.Substring(item.Contacto.IndexOf(':') + 1));
                    }
                    else
                    {
                        // Obtenemos texto email del usuario.
                        var textoEmail = GlobalVars.GetTextToSendData(GlobalVars.User, true);

                        // Envio de email utilizando Email nativo.
                        Tools.SendEmail(item.Cabecera, textoEmail, item.Contacto);
                    }
                }
            }
        }


        /// <summary>
        /// Every exception from PhoneDialer.Open is caught and dropped, so a failed call leaves the
        /// page unchanged with no message shown.
        /// </summary>
        public void PlacePhoneCall(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (ArgumentNullException anEx)
            {
                // Número de teléfono está vacío, el apagado o en mal modo
            }
            catch (FeatureNotSupportedException ex)
            {
                // Función no compatible en el dispositivo
            }
            catch (Exception ex)
            {
                // Otro pequeño error inesperado
            }
        }

        private Action onAppearing;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A queued action runs on the next appearance and is then cleared, so each assignment
            // runs at most once.
            if (onAppearing != null)
            {
                onAppearing();
                onAppearing = null;
            }
        }
    }
}
#pragma warning restore RCS1090 // Add call to 'ConfigureAwait'.
