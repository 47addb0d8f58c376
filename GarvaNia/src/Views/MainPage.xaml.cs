/*
 * Runs the hotel app's home screen: it shows the guest's booking panel and a grid of twelve
 * configurable icons plus a settings icon, all driven by the global script in GlobalVars.Guion.
 * The constructor wires one shared tap recognizer to every tappable control, loads the icons and
 * runs startup checks in order: a lock before the start date, a newer-version notice, the start
 * texts, a booking lookup by app GUID, a delayed information popup and a notification tag update.
 * Taps go through a single handler that dispatches by sender, and for icons by their lower-cased
 * Tipo string. CargarDatosReserva rebuilds the booking panel on every appearance, and OnAppearing
 * first runs any one-shot action queued in onAppearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Xamarin.Forms.PlatformConfiguration;
using GarvaNia.Models;
using System.Linq;
using Microsoft.Azure.Storage.Blob;

namespace GarvaNia.Views
{
    using NorviDex;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Public so XAML bindings can read it, since the constructor makes the page its own
        /// BindingContext.
        /// </summary>
        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;

        /// <summary>
        /// Time of the previous tap. It starts at DateTime.MinValue, so the first interval is huge
        /// and the count resets to 1.
        /// </summary>
        System.DateTime lastTap;
        // numTaps == 1 for single tap
        // numTaps == 2 for double tap
        // numTaps == 3 for triple tap
        int numTaps;

        /// <summary>
        /// A single recognizer is shared by every tappable control, so the handler has to tell them
        /// apart by sender.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Slot i pairs an icon Image with the script entry guion.Main.Iconos[i]; LoadIcons fills
        /// all twelve before any tap can be handled.
        /// </summary>
        ImageAction[] imagesIndex = new ImageAction[12];
        /// <summary>
        /// Besides the cardex key, OnAppearing reads this flag: together with
        /// User.CardexTransmitido it dims and disables IconEncuesta and then resets the flag to
        /// false.
        /// </summary>
        bool hePuestoIconoCardex = false;


        /// <summary>
        /// One-shot action that OnAppearing runs and then clears. It is set to VengoDeConfiguracion
        /// when the settings page is pushed, so it runs on return from that page.
        /// </summary>
        Action onAppearing;

        /// <summary>
        /// Language in effect when ActualizarIdioma last set the captions; VengoDeConfiguracion
        /// compares it with the current language to detect a change.
        /// </summary>
        Idiomas idioma;

        public MainPage()
        {
            // Set before InitializeComponent so bindings created while the XAML loads resolve
            // against this page.
            BindingContext = this;

            InitializeComponent();
            GlobalPages.InitializePage(this);

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;

            ctLogoBottom.GestureRecognizers.Add(tapGestureRecognizer);
            IconJuegos.GestureRecognizers.Add(tapGestureRecognizer);
            IconInfo.GestureRecognizers.Add(tapGestureRecognizer);
            IconHotel.GestureRecognizers.Add(tapGestureRecognizer);
            IconCalendar.GestureRecognizers.Add(tapGestureRecognizer);
            IconCultura.GestureRecognizers.Add(tapGestureRecognizer);
            IconContact.GestureRecognizers.Add(tapGestureRecognizer);
            IconEncuesta.GestureRecognizers.Add(tapGestureRecognizer);
            IconPlaya.GestureRecognizers.Add(tapGestureRecognizer);
            Icon41.GestureRecognizers.Add(tapGestureRecognizer);
            Icon42.GestureRecognizers.Add(tapGestureRecognizer);
            Icon43.GestureRecognizers.Add(tapGestureRecognizer);
            Icon44.GestureRecognizers.Add(tapGestureRecognizer);
            btSettings.GestureRecognizers.Add(tapGestureRecognizer);
            TxNombre.GestureRecognizers.Add(tapGestureRecognizer);
            TxEntrada.GestureRecognizers.Add(tapGestureRecognizer);

            // Icons are loaded before the lock check, so they are shown even when the app turns
            // out to be locked.
            LoadIcons();
            GlobalVars.EnviarUsoApp();
            GlobalVars.CargarArchivosAzure();
            // A script start date later than today locks the app: the tap handler then ignores
            // every tap. After a one-second wait all keys are removed and the localized start text
            // is shown. The return skips every later startup step, including the notification
            // state update.
            if (GlobalVars.Guion.AppStartDate > DateTime.Today)
            {
                GlobalVars.AppLocked = true;

                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    string txt = GlobalVars.GetStringWithLanguaje(GlobalVars.Guion.AppStartDateText);
                    TheKeys.RemoveAll();

                    // DisplayAlert has to run on the UI thread, so the alert is marshalled back
                    // from the background task.
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Info", txt, "OK"));
                });

                return;
            }

            // Shows the update notice when the script announces a higher version number than the
            // running app's.
            if (GlobalVars.Guion.VersionAppNumber > GlobalVars.VersionAppNumber)
            {
                Task.Run(() =>
                {
                    string txt = AppLocation.GetTextLocation(TextLocationID.ActualizarApp);

                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Info", txt, "OK"));
                });
            }

            // The fixed start text is shown on every construction of the page, but only when its
            // localized form is non-empty.
            if (!string.IsNullOrEmpty(GlobalVars.Guion.StartTextFixed))
            {
                string txt = GlobalVars.GetStringWithLanguaje(GlobalVars.Guion.StartTextFixed);
                if (!string.IsNullOrEmpty(txt))
                {
                    Task.Run(() =>
                    {
                        Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Info", txt, "OK"));
                    });
                }
            }

            // The non-fixed start text is shown only when it differs from the copy stored on the
            // user. That copy is updated and saved before the alert, so each new text appears
            // once. A null stored value is first normalized to empty.
            if (!string.IsNullOrEmpty(GlobalVars.Guion.StartText))
            {
                if (GlobalVars.User.StartText == null)
                {
                    GlobalVars.User.StartText = string.Empty;
                }

                if (GlobalVars.User.StartText != GlobalVars.Guion.StartText)
                {
                    GlobalVars.User.StartText = GlobalVars.Guion.StartText;
                    GlobalVars.SaveUser();

                    string txt = GlobalVars.GetStringWithLanguaje(GlobalVars.Guion.StartText);
                    if (!string.IsNullOrEmpty(txt))
                    {
                        Task.Run(() =>
                        {
                            Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Info", txt, "OK"));
                        });
                    }
                }
            }

            // Only unidentified users look up a booking by app GUID, and only when the script
            // allows linking; the task is started and not awaited.
            if (!GlobalVars.User.Identified() && GlobalVars.Guion.PermitirEnlaceReserva)
            {
                _ = ComprobarSiTengoElCodigoApp();
            }

            // Guests with at least one night get the information popup after four seconds,
            // provided the script enables it.
            if (GlobalVars.User.Noches() > 0 && GlobalVars.Guion.UsePopUpInformacion)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(4000);
                    await InformationPopup();
                });
            }
            UpdateNotificationHubWithState();
        }

        /// <summary>
        /// Builds a state tag of "Pendiente", "CheckIn" or "CheckOut" followed by "_" and the hotel
        /// locator, and returns early if it matches the stored tag. Otherwise it stores and saves
        /// the tag and sends a background update that prefixes "I", the numeric language value and
        /// "_". Example: checked in at locator H1 with language value 2 stores "CheckIn_H1" and
        /// sends "I2_CheckIn_H1". The language is not part of the stored tag, so a language change
        /// alone does not trigger a resend.
        /// </summary>
        void UpdateNotificationHubWithState()
        {
            string state = "Pendiente";
            // CheckIn is tested first, so it wins if both flags are set.
            if (GlobalVars.User.CheckIn)
            {
                state = "CheckIn";
            }
            else if (GlobalVars.User.CheckOut)
            {
                state = "CheckOut";
            }

            state = state + "_" + GlobalVars.Hotel.LocalizadorInternoHotel;

            if (GlobalVars.User.NotificationCurrentState == state)
            {
                return;
            }

            GlobalVars.User.NotificationCurrentState = state;

            _ = Task.Run(() =>
            {
                string stateIdioma = "I" + ((int)GlobalVars.Idioma) + "_" + state;
                MyCrossLibrary.UpdateNotification(new string[] { stateIdioma });
            });

            GlobalVars.SaveUser();
        }

        /// <summary>
        /// Asks the Azure function for a booking tied to this hotel and app GUID. A reply of "0"
        /// means no booking. Any other reply goes to CargarUser, and only when that succeeds is the
        /// alert shown and the panel reloaded.
        /// </summary>
        private async Task ComprobarSiTengoElCodigoApp()
        {
            var response = await AzureFunction.GetAppBooking(GlobalVars.Hotel.LocalizadorInternoHotel, GlobalVars.Configuracion.GUIDApp);

            if (response == "0")
            {
                return;
            }

            if (await GlobalVars.CargarUser(this, response))
            {
                await DisplayAlert("Sunrise Resorts", AppLocation.GetTextLocation(TextLocationID.Main_ReservaRecargada), "OK");

                CargarDatosReserva();
            }
        }

        /// <summary>
        /// The popup's callback receives a level. Any non-zero level reloads the booking panel and
        /// the notification tag; zero changes nothing.
        /// </summary>
        void ShowDatesPopup()
        {
            FechasEstanciaPopup popup = new FechasEstanciaPopup(async (nivel) =>
            {
                if (nivel != 0)
                {
                    CargarDatosReserva();
                    UpdateNotificationHubWithState();
                }
            });
            _ = PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// Derives the stay flags from today's date and then fills the panel. CheckIn holds when
        /// today lies between arrival and departure, both days included. The first day after
        /// departure sets CheckOut and saves. More than 15 days past departure clears both flags.
        /// Example: 16 days after departure, TotalDays is 16 &gt; 15, so both flags are cleared; at
        /// exactly 15 the guest stays checked out.
        /// </summary>
        void CargarDatosReserva()
        {
            Usuario user = GlobalVars.User;

            if (DateTime.Today >= user.FechaLlegada && DateTime.Today <= user.FechaSalida)
            {
                user.CheckIn = true;
            }
            else
            {
                // This change is kept in memory only; SaveUser is called just in the checkout
                // branches below.
                user.CheckIn = false;
            }

            if (!user.CheckOut && DateTime.Today > user.FechaSalida)
            {
                user.CheckIn = false;
                user.CheckOut = true;
                GlobalVars.SaveUser();
            }

            if (user.CheckOut)
            {
                if ((DateTime.Today - user.FechaSalida).TotalDays > 15)
                {
                    user.CheckIn = false;
                    user.CheckOut = false;
                    GlobalVars.SaveUser();
                }
            }

            TxHotel.Text = GlobalVars.Hotel.NHotel;
            // With zero nights the dates popup opens and the method returns early, skipping the
            // labels, the captions, the font sizes and the caption visibility.
            if (user.Noches()==0)
            {
                ShowDatesPopup();

                return;
            }
            else
            {
                TxEntrada.Text = GlobalVars.DateToString(user.FechaLlegada) + " - " + GlobalVars.DateToString(user.FechaSalida);

                // Stays null when neither flag is set, which leaves the status label empty.
                string strEstadoReserva = null;

                if (user.CheckIn)
                {
                    strEstadoReserva = "Check-In";
                }
                else if (user.CheckOut)
                {
                    strEstadoReserva = "Check-Out";
                }
                
                EtEstadoReserva.Text = strEstadoReserva;
                TxNombre.Text = user.NCliente;


                // The room label reads "number - type", or just the type when no room number is
                // assigned.
                if (string.IsNullOrEmpty(user.NHabitacion))
                {
                    TxHabitacion.Text = user.TipoHabitacion;
                }
                else
                {
                    TxHabitacion.Text = user.NHabitacion + " - " + user.TipoHabitacion;
                }

                TxRegimen.Text = user.Regimen;
            }

            // Besides localizing the captions, this records the language that VengoDeConfiguracion
            // later compares against.
            ActualizarIdioma();
            TxEntrada.FontSize = this.FontSizeProvider.Medium;
            TxNombre.FontSize = this.FontSizeProvider.Medium;
            TxHabitacion.FontSize = this.FontSizeProvider.Medium;
            TxHotel.FontSize = this.FontSizeProvider.Medium;
            TxRegimen.FontSize = this.FontSizeProvider.Medium;
            EtHotel.FontSize = this.FontSizeProvider.Small;
            EtEntrada.FontSize = this.FontSizeProvider.Small;
            EtHabitacion.FontSize = this.FontSizeProvider.Small;
            EtNombre.FontSize = this.FontSizeProvider.Small;
            EtRegimen.FontSize = this.FontSizeProvider.Small;
            // Unidentified users have the room and meal-plan captions hidden; the value labels
            // above are still filled.
            if (!user.Identified())
            {

                EtHabitacion.IsVisible = false;
                EtRegimen.IsVisible = false;
            }
            else
            {
                EtHabitacion.IsVisible = true;
                EtRegimen.IsVisible = true;
            }
        }

        /// <summary>
        /// Pairs an icon Image with its script entry. SetIcon fills the entry and the tap handler
        /// reads it to decide what the icon does.
        /// </summary>
        private class ImageAction
        {
            public Image Image;
            public Guion_Icono Icono;

            public ImageAction(Image img)
            {
                this.Image = img;
            }
        }

        /// <summary>
        /// Maps the twelve images to script slots 0 to 11 in a fixed order, so guion.Main.Iconos
        /// needs at least twelve entries. The settings icon uses the Image overload of SetIcon.
        /// </summary>
        void LoadIcons()
        {
            Guion guion = GlobalVars.Guion;
            imagesIndex[0] = new ImageAction(IconPlaya);
            imagesIndex[1] = new ImageAction(IconInfo);
            imagesIndex[2] = new ImageAction(IconCultura);

            imagesIndex[3] = new ImageAction(IconJuegos);


            imagesIndex[4] = new ImageAction(IconHotel);
            imagesIndex[5] = new ImageAction(IconCalendar);
            imagesIndex[6] = new ImageAction(IconContact);
            imagesIndex[7] = new ImageAction(IconEncuesta);

            imagesIndex[8] = new ImageAction(Icon41);
            imagesIndex[9] = new ImageAction(Icon42);
            imagesIndex[10] = new ImageAction(Icon43);
            imagesIndex[11] = new ImageAction(Icon44);

            for (int i = 0; i < 12; i++)
            {
                SetIcon(imagesIndex[i], guion.Main.Iconos[i]);
            }

            SetIcon(btSettings, guion.Main.IconoSettings);
        }

        /// <summary>
        /// Icono is assigned synchronously before the first await, so the tap handler can see the
        /// entry even while the image file is still downloading. Once the cached file exists the
        /// source is set. The icon is visible only when it has a source and is enabled.
        /// </summary>
        async void SetIcon(ImageAction icon, Guion_Icono g)
        {
            icon.Icono = g;
            bool hayImagen = !string.IsNullOrEmpty(g.Source);

            if (hayImagen)
            {
                var file = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder(g.Source, true));

                icon.Image.Source = ImageSource.FromFile(file);
            }

            icon.Image.IsVisible = (hayImagen && g.Enabled);
        }

        /// <summary>
        /// Settings-icon variant: it sets the image source directly from the hotel folder, without
        /// caching it to a file first, and applies the same visibility rule.
        /// </summary>
        void SetIcon(Image icon, Guion_Icono g)
        {
            icon.Source = Storage.GetImageSourceFromHotelFolder(g.Source, true);
            icon.IsVisible = !string.IsNullOrEmpty(g.Source) && g.Enabled;
        }

        /// <summary>
        /// Pulses IconEncuesta ten times, each cycle a one-second fade out and a one-second fade
        /// in, about twenty seconds in total.
        /// </summary>
        async Task AnimarIconoCardex()
        {
            for (int i = 0; i < 10; i++)
            {
                await IconEncuesta.FadeTo(0, 1000);
                await IconEncuesta.FadeTo(1, 1000);
            }
        }


        /// <summary>
        /// Each caption is the localized text followed by a colon.
        /// </summary>
        void ActualizarIdioma()
        {

            EtHotel.Text = AppLocation.GetTextLocation(TextLocationID.Main_Hotel) + ":";
            EtEntrada.Text = AppLocation.GetTextLocation(TextLocationID.Main_Llegada) + ":";
            EtHabitacion.Text = AppLocation.GetTextLocation(TextLocationID.Main_Habitacion) + ":";
            EtNombre.Text = AppLocation.GetTextLocation(TextLocationID.Main_Nombre) + ":";
            EtRegimen.Text = AppLocation.GetTextLocation(TextLocationID.Main_Regimen) + ":";
            idioma = GlobalVars.Idioma;

        }
        /// <summary>
        /// Taps are ignored while the app is locked. Taps less than one second apart continue the
        /// count; a longer gap resets it to 1. Example: taps at 0 s and 0.6 s give numTaps 2, and a
        /// third tap at 2 s resets it to 1. After counting, the sender picks the action.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (GlobalVars.AppLocked)
            {
                return;
            }

            var now = System.DateTime.Now;
            var interval = now - lastTap;
            lastTap = now;

            numTaps++;

            if (interval.TotalSeconds <= 1)
            {

                if (numTaps == 2)
                {
                }
            }
            else
            {
                numTaps = 1;
            }
            

            if (sender is Label)
            {
                // The name label opens a picker of the booking's occupants, but only when the list
                // exists.
                if (sender == TxNombre)
                {
                    if (GlobalVars.User.Ocupantes != null)
                    {
                        ListStringPopup popup = new ListStringPopup(AppLocation.GetTextLocation(TextLocationID.Main_QuePaxEs), GlobalVars.User.Ocupantes.ToList(), async (itemSelected, indexSelected) =>
                        {
                            // Choosing a different occupant makes them the displayed guest; the
                            // user is saved and the panel rebuilt.
                            if (itemSelected != null && itemSelected != GlobalVars.User.NCliente)
                            {
                                GlobalVars.User.NCliente = itemSelected;
                                GlobalVars.SaveUser();
                                CargarDatosReserva();
                            }
                        });

                        await PopupNavigation.Instance.PushAsync(popup);
                    }


                }

                // Dates can be edited by tapping the arrival label only while the user is
                // unidentified.
                if (sender == TxEntrada)
                {
                    if (!GlobalVars.User.Identified())
                    {
                        ShowDatesPopup();
                    }
                }
            }
            else if (sender is Image img)
            {
                // Disabled images, such as IconEncuesta after OnAppearing dims it, do nothing.
                if (!img.IsEnabled)
                {
                    return;
                }

                // Brief 200 ms half-opacity flash as tap feedback.
                img.Opacity = 0.5;
                await Task.Delay(200);
                img.Opacity = 1;


                try
                {
                    // Linear search over the twelve slots to find the tapped image's script entry.
                    for (int i = 0; i < 12; i++)
                    {
                        if (img == imagesIndex[i].Image)
                        {
                            var icon = imagesIndex[i].Icono;
                            // A locked icon shows its blocked text in the current language, with
                            // the English text for any language not listed, and then stops.
                            if (icon != null && icon.Locked)
                            {
                                var textoBloqueado = icon.TextoBloqueado_ING;
                                switch (GlobalVars.Idioma)
                                {
                                    case Idiomas.Castellano:
                                        textoBloqueado = icon.TextoBloqueado_ESP;
                                        break;
                                    case Idiomas.Ingles:
                                        textoBloqueado = icon.TextoBloqueado_ING;
                                        break;
                                    case Idiomas.Aleman:
                                        textoBloqueado = icon.TextoBloqueado_ALE;
                                        break;
                                    case Idiomas.Frances:
                                        textoBloqueado = icon.TextoBloqueado_FRA;
                                        break;
                                }

                                await DisplayAlert(null, textoBloqueado, "OK");

                                return;
                            }

                            if (icon != null && icon.Tipo != null)
                            {
                                // Tipo is lower-cased, so matching ignores case. Usage is recorded
                                // before dispatch, so it is logged even when the key matches no
                                // branch.
                                string key = icon.Tipo.ToLower();

                                GlobalVars.AddUsoApp(icon.UsoApp, false);

                                if (key == "web")
                                {
                                    // Opens the localized URL in the system's preferred browser,
                                    // outside the app.
                                    await Xamarin.Essentials.Browser.OpenAsync(GlobalVars.GetStringWithLanguaje(icon.Path),
                                Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                                }
                                else if (key == "web interna")
                                {
                                    string url = GlobalVars.GetStringWithLanguaje(icon.Path);

                                    await base.Navigation.PushAsync(new WebPage(icon.Title, url, null));
                                }
                                else if (key == "pdf")
                                {
                                    string url = GlobalVars.GetStringWithLanguaje(icon.Path);

                                    await base.Navigation.PushAsync(new PdfViewerPage(url));
                                }
                                else if (key == "animacion")
                                {
                                    await base.Navigation.PushAsync(new AnimacionPage());
                                }
                                else if (key == "archivostorage")
                                {
                                    // The icon's ArchivoTexto selects a loaded text page. A Type1
                                    // page with exactly one item in the current language suffix
                                    // opens that item's detail; otherwise it opens a list. Other
                                    // page types open the big-image page.
                                    PaginaTipo1 pagina = GlobalVars.ArchivosTexto[icon.ArchivoTexto];
                                    if (pagina.TipoPagina == TipoPagina.Type1)
                                    {
                                        var items = pagina.Items.Where(a => a.Idioma == GlobalVars.Configuracion.SufijoIdioma).ToList();
                                        if (items.Count() == 1)
                                        {
                                            await base.Navigation.PushAsync(new HotelDetailPage(pagina, items[0]));
                                        }
                                        else
                                        {
                                            await base.Navigation.PushAsync(new SimpleListViewPage(pagina));
                                        }
                                    }
                                    else
                                    {
                                        await base.Navigation.PushAsync(new BigImageHeaderDescriptionPage(pagina));
                                    }

                                }
                                else if (key == "eltiempo")
                                {
                                    await PopupNavigation.Instance.PushAsync(new ElTiempoPopup());
                                }
                                else if (key == "playa")
                                {
                                    await base.Navigation.PushAsync(new NewsPage(NewsPage.NewsType.Playas));
                                }

                                else if (key == "mercados")
                                {
                                    await base.Navigation.PushAsync(new NewsPage(NewsPage.NewsType.Noticias));
                                }
                                else if (key == "cultura")
                                {
                                    await base.Navigation.PushAsync(new NewsPage(NewsPage.NewsType.Cultural));
                                }
                                else if (key == "juegos")
                                {
                                    await base.Navigation.PushAsync(new GamesPage());
                                }
                                else if (key == "contactar")
                                {
                                    await base.Navigation.PushAsync(new ContactarPage());
                                }
                                else if (key == "cardex")
                                {
                                    // Only acts while hePuestoIconoCardex is true; nothing in this
                                    // class sets it, so the cardex key opens nothing.
                                    if (hePuestoIconoCardex)
                                    {
                                        var url = GlobalVars.GetStringWithLanguaje(GlobalVars.Guion.CheckInOnlineURL);
                                        // The GUID is appended with "&", so the configured
                                        // check-in URL is expected to already carry a query
                                        // string.
                                        url += "&guidapp=" + GlobalVars.Configuracion.GUIDApp.ToString();

                                        await base.Navigation.PushAsync(new WebPage("Cardex", url, "Cardex"));
                                    }
                                }
                                else if (key == "eventosapuntados")
                                {
                                    // Opening the events page clears its warning flag and persists
                                    // that change.
                                    if(GlobalVars.SoftVars.AvisarIconoEventos)
                                    {
                                        GlobalVars.SoftVars.AvisarIconoEventos = false;
                                        TheKeys.StoreSoftValues();
                                    }

                                    await base.Navigation.PushAsync(new EventosPage());

                                }
                            }
                        }
                    }

                    // The settings icon is not among the twelve slots. After the push, onAppearing
                    // is queued so that returning to this page runs VengoDeConfiguracion.
                    if (img == btSettings)
                    {
                        await base.Navigation.PushAsync(new ConfigurationPage());
                        onAppearing = VengoDeConfiguracion;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception thrown during lookup or navigation is shown as an alert
                    // instead of escaping the async void handler.
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves back navigation to the default handling.
            base.OnBackButtonPressed();
            return false;
        }

        /// <summary>
        /// Runs only when the language changed while settings were open. It removes the cached
        /// news, beach, cultural, survey and directory keys, resets their last-update times to
        /// MinValue and saves them, then rebuilds the panel, which also re-localizes the captions.
        /// </summary>
        void VengoDeConfiguracion()
        {
            if (idioma != GlobalVars.Idioma)
            {
                GlobalVars.RemoveKey(TheKeys.KEYNEWS);
                GlobalVars.RemoveKey(TheKeys.KEYPLAYA);
                GlobalVars.RemoveKey(TheKeys.KEYCULTURAL);
                GlobalVars.RemoveKey(TheKeys.KEYENCUESTA);
                GlobalVars.RemoveKey(TheKeys.KEYDIRECTORIO);

                GlobalVars.UltimaActualizacion.Cultura = System.DateTime.MinValue;
                GlobalVars.UltimaActualizacion.Noticias = System.DateTime.MinValue;
                GlobalVars.UltimaActualizacion.Playas = System.DateTime.MinValue;
                GlobalVars.SaveUltimaActualizacion();

                CargarDatosReserva();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The queued action runs once and is cleared, before the panel is rebuilt below.
            if (onAppearing != null)
            {
                onAppearing();
                onAppearing = null;
            }

            // After a cardex has been transmitted, the survey icon is dimmed and disabled, and the
            // flag is reset so this happens only once.
            if(GlobalVars.User.CardexTransmitido && hePuestoIconoCardex)
            {
                IconEncuesta.Opacity = 0.2;
                IconEncuesta.IsEnabled = false;

                hePuestoIconoCardex = false;
            }

            // The panel is rebuilt on every appearance, so date-driven check-in and check-out
            // changes show up on return.
            CargarDatosReserva();
        }

        void ContentPage_Disappearing(System.Object sender, System.EventArgs e)
        {
           
        }

        /// <summary>
        /// Takes the animations flagged for a popup and matches them against today, or in demo mode
        /// against the first date of the first flagged animation. The first animation with a
        /// matching date is turned into a Noticia using its popup image (or its main image if
        /// none), shown in a popup whose tap opens ItemDetailPage, and the loop stops. If nothing
        /// matches, no popup appears.
        /// </summary>
        async Task InformationPopup()
        {
            DateTime fecha = DateTime.Today;
            if (GlobalVars.Animacion == null)
            {
                return;
            }

            List<AnimacionItem> animacionesConPopUp = GlobalVars.Animacion.Where(k => k.MostrarPopUp == true).ToList();
            if (GlobalVars.Guion.DemoPopUpInformacion)
            {
                if (animacionesConPopUp.Count > 0)
                {
                    if (animacionesConPopUp[0].Fecha.Count > 0)
                    {
                        fecha = animacionesConPopUp[0].Fecha[0];
                    }
                }
            }

            foreach (AnimacionItem anim in animacionesConPopUp)
            {
                if (anim.Fecha.Where(a => a == fecha).Any())
                {
                    string path = anim.PathImagen;
                    if (!string.IsNullOrEmpty(anim.ImgPopUp))
                    {
                        path = anim.ImgPopUp;
                    }

                    string downloadedPath = await CachedImage.LoadToFileAsync(Storage.GetFullPath(path));

                    Noticia item = new Noticia()
                    {
                        LugarHora = AppLocation.GetTextLocation(TextLocationID.Information_PopUP_Hoy)+" "+ anim.LugarHora,
                        ImageName = downloadedPath,
                        Tipo = 5,
                        FechaDesde = fecha,
                        FechaHasta = fecha,
                        IDNoticia = -1,
                    };

                    // Castellano, Aleman and Frances have their own texts; Ingles and any other
                    // language fall to the default case and use the English fields.
                    switch (GlobalVars.Configuracion.Idioma)
                    {
                        case Idiomas.Castellano:
                            item.Cabecera = anim.Cabecera;
                            item.Texto = anim.Texto;
                            break;
                        default:
                            item.Cabecera = anim.CabeceraEN;
                            item.Texto = anim.TextoEN;
                            break;
                        case Idiomas.Aleman:
                            item.Cabecera = anim.CabeceraDE;
                            item.Texto = anim.TextoDE;
                            break;
                        case Idiomas.Frances:
                            item.Cabecera = anim.CabeceraFR;
                            item.Texto = anim.TextoFR;
                            break;
                    }


                    InformationPopup popup = new InformationPopup(item,
                        async () =>
                        {
                            await base.Navigation.PushAsync(new ItemDetailPage(item));
                        }
                        );

                    await PopupNavigation.Instance.PushAsync(popup);

                    // Stops after the first match, so at most one popup is shown.
                    break;
                }
            }
        }
    }
}
