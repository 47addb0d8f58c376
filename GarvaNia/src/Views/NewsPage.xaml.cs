/*
 * Loads and shows one of three lists of place-linked items (events, beaches or cultural entries),
 * chosen by the enum passed to the constructor. Each loader first reads a JSON copy kept under a
 * stored key. It calls the cloud instead when that copy is missing or unreadable, when the load is
 * forced, or when its update timestamp is DateTime.MinValue, and it serializes what it downloads
 * back to the key. Events are expanded into one entry per day and grouped under date headers.
 * UpdateDistance then computes each item's distance from the hotel or the device and sets the
 * sorted items source, while CargarCache fills the image cache.
 */
using GarvaNia.Models;
using NorviDex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        /// <summary>
        /// Exposed as a bindable property because the constructor makes the page its own
        /// BindingContext, so XAML bindings can read the shared font sizes.
        /// </summary>
        public FontSizeProvider FontSizeProvider { get => GlobalVars.FontSizeProvider; }

        /// <summary>
        /// The numeric value of each member is sent to the news service as a byte in the loaders,
        /// so reordering these members changes which list is requested (Noticias 0, Playas 1,
        /// Cultural 2).
        /// </summary>
        public enum NewsType { Noticias, Playas, Cultural };
        /// <summary>
        /// Hotel is the first member, so a new page measures distances from the hotel until a
        /// device position is obtained.
        /// </summary>
        public enum TipoDistancia { Hotel, MiPosicion};

        /// <summary>
        /// Indexed by (int)DayOfWeek, where Sunday is 0, so each character stands for the weekday
        /// at its position; SoloEstosDias strings are matched against these characters.
        /// </summary>
        string diasSemana = "DLMXJVS";
        /// <summary>
        /// Holds the storage key of the list loaded last; each loader sets it before reading or
        /// writing, and LoadNews removes it on a processing failure.
        /// </summary>
        string key;
        /// <summary>
        /// Every loader replaces this collection; UpdateDistance reads it to compute distances and
        /// build the sorted items source.
        /// </summary>
        ObservableCollection<Noticia> list;
        /// <summary>
        /// Null until GetCurrentPosition gets a fresh or last known fix; the GPS toggle refuses to
        /// switch to device distances while it is null.
        /// </summary>
        Location myLocation;
        NewsType newsType;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        TipoDistancia tipoDistancia;
        /// <summary>
        /// Set once by Appears and never cleared here, so the first-use notices are checked only on
        /// the first appearance of this page instance.
        /// </summary>
        bool inAppears = false;
        /// <summary>
        /// Records a usage mark for the chosen list, builds the page, wires the GPS icon, shows the
        /// hotel-distance message and starts the load without waiting for it, so the constructor
        /// returns before data arrives.
        /// </summary>
        public NewsPage(NewsType newsType)
        {
            this.newsType = newsType;
            switch (newsType)
            {
                case NewsType.Cultural: GlobalVars.AddUsoApp("*Cultural"); break;
                case NewsType.Playas: GlobalVars.AddUsoApp("*Playas"); break;
                case NewsType.Noticias: GlobalVars.AddUsoApp("*Fiestas"); break;
            }
            // Set before InitializeComponent so that bindings declared in XAML resolve against
            // this page as soon as they are created.
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this);
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            ImgGPS.GestureRecognizers.Add(tapGestureRecognizer);
            InformarLocation(AppLocation.GetTextLocation(TextLocationID.News_UsandoPosicionHotel));
            // Starts empty so UpdateDistance has a collection to iterate if it runs before a
            // loader has filled the list.
            list = new ObservableCollection<Noticia>();
            OnLoad();
        }

        /// <summary>
        /// Handles taps on the GPS icon: dims it for 200 ms as feedback, then toggles the distance
        /// origin between the hotel and the device position.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is Image img))
                return;
            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;
            if (img == ImgGPS)
            {
                if (tipoDistancia == TipoDistancia.MiPosicion)
                {
                    EstablecerDistanciaDesdeHotel();
                }
                else
                {
                    // Switching to the device position needs a fix; without one an alert is shown
                    // and the page stays in hotel mode.
                    if (myLocation==null)
                    {
                        await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Ubicacion), AppLocation.GetTextLocation(TextLocationID.UbicacionNoDisponible), "OK");
                    }
                    else
                    {
                        EstablecerDistanciaDesdeTuPosicion();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the hotel message with 20 fast blinks (20 cycles of 500 ms out and 500 ms in,
        /// about 20 seconds), swaps the icon and recomputes distances and order.
        /// </summary>
        private void EstablecerDistanciaDesdeHotel()
        {
            InformarLocation(AppLocation.GetTextLocation(TextLocationID.News_UsandoPosicionHotel), 20, 500);
            ImgGPS.Source = "GPSHotel";
            tipoDistancia = TipoDistancia.Hotel;
            UpdateDistance();
        }

        /// <summary>
        /// Same as the hotel variant, but for the device position; UpdateDistance still falls back
        /// to the hotel if myLocation is null.
        /// </summary>
        private void EstablecerDistanciaDesdeTuPosicion()
        {
            InformarLocation(AppLocation.GetTextLocation(TextLocationID.News_UsandoPosicionActual), 20, 500);
            ImgGPS.Source = "GPS";
            tipoDistancia = TipoDistancia.MiPosicion;
            UpdateDistance();
        }

        /// <summary>
        /// Dispatches to the loader for this page's type, then tries to get a position; distances
        /// are first computed from the hotel and recomputed if a fix arrives.
        /// </summary>
        private async Task OnLoad(bool forceUpdate = false)
        {
            // A refresh keeps the title with its count; the load sets it again when a new list
            // arrives.
            switch (newsType)
            {
                case NewsType.Noticias:
                    if (!forceUpdate) Title = AppLocation.GetTextLocation(TextLocationID.News_Titulo);
                    await LoadNews(forceUpdate);
                    break;
                case NewsType.Playas:
                    if (!forceUpdate) Title = AppLocation.GetTextLocation(TextLocationID.New_Playas);
                    await LoadPlayas(forceUpdate);
                    break;
                case NewsType.Cultural:
                    if (!forceUpdate) Title = AppLocation.GetTextLocation(TextLocationID.Cultura_Titulo);
                    await LoadCultural(forceUpdate);
                    break;
            }
            // Runs after the list is loaded, so a position found here triggers a second
            // UpdateDistance on the already displayed items.
            await GetCurrentPosition();
        }

        /// <summary>
        /// Asks for a medium-accuracy fix with a 5 second timeout and keeps any result in
        /// myLocation; each failure is caught so the page keeps working without a position.
        /// </summary>
        private async Task GetCurrentPosition()
        {
            try
            {
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(5)));

                if (location != null)
                {
                    myLocation = new Location(location.Latitude, location.Longitude);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
            }
            catch (Exception ex)
            {
                // Unable to get location
            }
            // If a fresh fix fails or times out after 5 seconds, the last known position is used.
            // If that is also null or fails too (e.g. no permission), distances stay measured from
            // the hotel.
            if (myLocation == null)
            {
                try
                {
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    if (location != null)
                    {
                        myLocation = new Location(location.Latitude, location.Longitude);
                    }
                }
                catch (Exception ex)
                {
                    // Unable to get location
                }
            }
            // Any fix, fresh or last known, switches the page to device distances automatically.
            if (myLocation != null)
            {
                EstablecerDistanciaDesdeTuPosicion();
            }
        }

        /// <summary>
        /// Sets the label text and fades it out and in repeat times; each cycle takes 2 × lenght
        /// ms, so the defaults blink for 10 × 2 s = 20 seconds.
        /// </summary>
        async Task InformarLocation(string texto, int repeat = 10, uint lenght = 1000)
        {
            etLocation.Text = texto;
            for (int n = 0; n < repeat; n++)
            {
                await etLocation.FadeTo(0, lenght);
                await etLocation.FadeTo(1, lenght);
            }
        }

        /// <summary>
        /// Loads the beach list from the stored copy or the cloud, keeps only entries that have an
        /// image path when downloading, then computes distances, starts image caching and shows the
        /// count in the title.
        /// </summary>
        private async Task LoadPlayas(bool forceUpdate = false)
        {
            key = TheKeys.KEYPLAYA;
            string data = null;
            List<Noticia> finalList = null;

            // DateTime.MinValue has year 1, so a timestamp that was reset or never set forces a
            // cloud load.
            if (GlobalVars.UltimaActualizacion.Playas.Year == 1) forceUpdate = true;

            // Leer de la última lista
            if (GlobalVars.IsKeyStored(key) && forceUpdate == false)
            {
                data = GlobalVars.GetKey(key);
                try
                {
                    finalList = JsonConvert.DeserializeObject<List<Noticia>>(data);
                }
                catch (Exception ex)
                {
                    // Clearing data makes the cloud branch below run, and the reset timestamp
                    // forces a download again if this load fails too.
                    data = null;
                    GlobalVars.UltimaActualizacion.Playas = DateTime.MinValue;
                }
            }
            else
            {
                GlobalVars.UltimaActualizacion.Playas = DateTime.MinValue;
            }


            // Leer de la cloud
            if (data == null)
            {
                lstNews.IsRefreshing = true;
                NoticiaParent parent = await AzureFunction.GetNewsInfo(GlobalVars.Idioma, (byte)newsType, GlobalVars.Hotel.Localizaciones, GlobalVars.User.FechaLlegada, GlobalVars.User.FechaSalida);
                // The service reports nothing new; the current list stays on screen and the method
                // returns before touching list or the title.
                if (parent.NoNeedToUpdate)
                {
                    lstNews.IsRefreshing = false;
                    await DisplayAlert(null, AppLocation.GetTextLocation(TextLocationID.DatosActualizados), "OK");
                    return;
                }
                

                GlobalVars.UltimaActualizacion.Playas = parent.LastUpdate;
                finalList = new List<Noticia>();
                foreach (NoticiaJSON json in parent.List)
                {
                    // Entries without an image path are dropped before caching, so they are
                    // neither shown nor stored.
                    if (!string.IsNullOrEmpty(json.PathImagen))
                    {
                        finalList.Add(new Noticia(json));
                    }
                }
                data = JsonConvert.SerializeObject(finalList);
                GlobalVars.StoreKey(key, data);
                GlobalVars.SaveUltimaActualizacion();
            }

            // Añadir la lista
            lstNews.IsRefreshing = false;
            // UpdateDistance sets the sorted items source from this collection; for beaches the
            // order is by distance only.
            list = new ObservableCollection<Noticia>(finalList);
            UpdateDistance();
            CargarCache(list);
            Title = list.Count.ToString() + " " + AppLocation.GetTextLocation(TextLocationID.New_Playas);

        }

        /// <summary>
        /// Same load flow as the beach list, but the stored and downloaded value is a Cultural
        /// object kept in GlobalVars.Cultural, whose Items are turned into Noticia entries on every
        /// load.
        /// </summary>
        async private Task LoadCultural(bool forceUpdate)
        {
            key = TheKeys.KEYCULTURAL;
            string data = null;
            if (GlobalVars.UltimaActualizacion.Cultura.Year == 1) forceUpdate = true;

            // Leer de la última lista
            if (GlobalVars.IsKeyStored(key) && forceUpdate == false)
            {
                data = GlobalVars.GetKey(key);
                try
                {
                    GlobalVars.Cultural = JsonConvert.DeserializeObject<Cultural>(data);
                }
                catch (Exception ex)
                {
                    data = null;
                    GlobalVars.UltimaActualizacion.Cultura = DateTime.MinValue;
                }
            }
            else
            {
                GlobalVars.UltimaActualizacion.Cultura = DateTime.MinValue;
            }


            // Leer de la cloud
            if (data == null)
            {
                lstNews.IsRefreshing = true;
                CulturaParent parent = await AzureFunction.GetCultural(GlobalVars.Hotel.Localizaciones, GlobalVars.Idioma);
                if (parent.NoNeedToUpdate)
                {
                    lstNews.IsRefreshing = false;
                    await DisplayAlert(null, AppLocation.GetTextLocation(TextLocationID.DatosActualizados), "OK");
                    return;
                }
                GlobalVars.UltimaActualizacion.Cultura = parent.LastUpdate;
                // The whole object is replaced and serialized, so the stored copy always matches
                // the latest download.
                GlobalVars.Cultural = new Cultural();
                GlobalVars.Cultural.Items = parent.List;
                data = JsonConvert.SerializeObject(GlobalVars.Cultural);
                GlobalVars.StoreKey(key, data);
                GlobalVars.SaveUltimaActualizacion();
            }

            // Añadir la lista
            list = new ObservableCollection<Noticia>();
            // Built from GlobalVars.Cultural in both branches, so a cached load and a download
            // produce the list the same way.
            foreach (CulturaJSON json in GlobalVars.Cultural.Items)
            {
                list.Add(new Noticia(json));
            }
            lstNews.IsRefreshing = false;
            UpdateDistance();
            CargarCache(list);
            Title = list.Count.ToString() + " " + AppLocation.GetTextLocation(TextLocationID.Cultura_Titulo);
        }

        /// <summary>
        /// Loads events, expands them into single-day entries within the user's stay, inserts a
        /// header before each date and shows the count of real entries in the title.
        /// </summary>
        async private Task LoadNews(bool forceUpdate)
        {

            key = TheKeys.KEYNEWS;
            string data = null;
            // True only when the stored copy was deserialized; the catch at the end then removes
            // that key so the next load downloads fresh data instead of failing again.
            bool datosLeidosDesdeKey = false;
            List<Noticia> finalList = null;
            if (GlobalVars.UltimaActualizacion.Noticias.Year == 1) forceUpdate = true;

            // Leer de la última lista
            if (GlobalVars.IsKeyStored(key) && forceUpdate == false)
            {
                data = GlobalVars.GetKey(key);
                try
                {
                    finalList = JsonConvert.DeserializeObject<List<Noticia>>(data);
                    datosLeidosDesdeKey = true;
                }
                catch (Exception ex)
                {
                    data = null;
                    GlobalVars.UltimaActualizacion.Noticias = DateTime.MinValue;
                }
            }
            else
            {
                GlobalVars.UltimaActualizacion.Noticias = DateTime.MinValue;
            }


            // Leer de la cloud
            if (data == null)
            {
                lstNews.IsRefreshing = true;
                NoticiaParent parent = await AzureFunction.GetNewsInfo(GlobalVars.Idioma, (byte)newsType, GlobalVars.Hotel.Localizaciones, GlobalVars.User.FechaLlegada, GlobalVars.User.FechaSalida);
                if (parent.NoNeedToUpdate)
                {
                    lstNews.IsRefreshing = false;
                    await DisplayAlert(null, AppLocation.GetTextLocation(TextLocationID.DatosActualizados), "OK");
                    return;
                }

                GlobalVars.UltimaActualizacion.Noticias = parent.LastUpdate;
                finalList = new List<Noticia>();
                foreach (NoticiaJSON json in parent.List)
                {
                    finalList.Add(new Noticia(json));
                }
                lstNews.IsRefreshing = false;

                data = JsonConvert.SerializeObject(finalList);
                GlobalVars.StoreKey(key, data);
                GlobalVars.SaveUltimaActualizacion();
            }

            try
            {
                //Adaptar las listas con fechas múltiples a listas de eventos por fecha. Así puedo tener un precio por cada día.
                List<Noticia> listFilter = finalList.Where(w => w.FechaDesde >= DateTime.Today || w.FechaHasta >= DateTime.Today).ToList();
                // Weekday-restricted events are expanded first, producing single-day clones;
                // ExpandirFechas then splits any remaining multi-day range.
                ExpandirSoloEstosDias(listFilter);
                ExpandirFechas(listFilter);
                // After expansion each entry covers one day; keep only days from today on and not
                // before the user's arrival.
                listFilter = listFilter.Where(w => w.FechaDesde >= DateTime.Today && w.FechaDesde >= GlobalVars.User.FechaLlegada).ToList();

                // Hacer las cabeceras
                List<DateTime> listFechas = listFilter.Select(a => a.FechaDesde).Distinct().ToList();
                // Sorted so the first entry of each date is the first match found; the header is
                // inserted at that index, ahead of every entry of its date.
                finalList = listFilter.OrderBy(a => a.FechaDesde).ToList();   //Acelera adicionar las cabeceras
                int cabeceras = 0;
                foreach (DateTime fecha in listFechas)
                {
                    for (int n = 0; n < finalList.Count; n++)
                    {
                        if (finalList[n].FechaDesde == fecha)
                        {
                            finalList.Insert(n, new Noticia() { Cabecera = GlobalVars.DateToString(fecha) + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetDayName(fecha.DayOfWeek), FechaDesde = fecha });
                            cabeceras++;
                            // Stopping after the first match keeps one header per date; without
                            // the break the inserted header would shift entries and the loop could
                            // insert more.
                            break;
                        }
                    }
                }
                // With no events left, one header carrying the no-events text is shown; it is
                // counted as a header, so the title shows 0.
                if (finalList.Count == 0)
                {
                    finalList.Add(new Noticia() { Cabecera = AppLocation.GetTextLocation(TextLocationID.News_NoHayEventos), FechaDesde = DateTime.Today });
                    cabeceras++;
                }

                // Añadir la lista
                list = new ObservableCollection<Noticia>(finalList);
                // UpdateDistance replaces this source with a sorted sequence right after, so the
                // value set here is transient.
                lstNews.ItemsSource = list;


                UpdateDistance();
                CargarCache(list);

                // Headers are subtracted so the title counts only events; for example 12 rows with
                // 4 date headers show 8.
                Title = (list.Count - cabeceras).ToString() + " " + AppLocation.GetTextLocation(TextLocationID.News_Titulo);
            }
            catch (Exception ex)
            {
                // A failure on a downloaded list leaves storage as is; only a list read from
                // storage is discarded.
                if (datosLeidosDesdeKey)
                    GlobalVars.RemoveKey(key);
            }
        }

        /// <summary>
        /// Lets each item load its images and compares the cache file count before and after,
        /// writing the cache index only when it changed, which skips the write when every image was
        /// already cached.
        /// </summary>
        private async Task CargarCache(ObservableCollection<Noticia> listNews)
        {
            int numCached = 0;
            if (CachedImage.CachedFiles != null)
                numCached = CachedImage.CachedFiles.Count;

            foreach (Noticia n in listNews)
            {
                await n.CargarCache();
            }

            if (CachedImage.CachedFiles != null && numCached != CachedImage.CachedFiles.Count)
                CachedImage.StoreCachedFiles();

        }

        /// <summary>
        /// Replaces each entry restricted to certain weekdays with one single-day clone per
        /// matching day, from the later of its start and today up to the earlier of its end and the
        /// user's departure.
        /// </summary>
        private void ExpandirSoloEstosDias(List<Noticia> finalList)
        {
            bool reiniciarProceso = true;
            while (reiniciarProceso)
            {
                reiniciarProceso = false;
                // The list is changed inside the loop, so after handling one entry the foreach is
                // left and restarted from the top; clones have SoloEstosDias cleared, so they
                // never match again and the loop ends.
                foreach (Noticia a in finalList)
                {
                    if (a.SoloEstosDias != null)
                    {
                        DateTime fechaWork = a.FechaDesde;
                        if (fechaWork < DateTime.Today) fechaWork = DateTime.Today;
                        while (fechaWork <= a.FechaHasta && fechaWork <= GlobalVars.User.FechaSalida)
                        {
                            // For example a Wednesday has DayOfWeek 3 and picks the fourth
                            // character; a range from one Monday to the next Sunday with "LX"
                            // yields two clones, for that Monday and that Wednesday.
                            string cadenaDiaSemana = diasSemana[(int)fechaWork.DayOfWeek].ToString();
                            if (a.SoloEstosDias.Contains(cadenaDiaSemana))
                            {
                                Noticia cloon = a.Clonar();
                                cloon.SoloEstosDias = null;
                                cloon.FechaDesde = fechaWork;
                                cloon.FechaHasta = fechaWork;
                                finalList.Add(cloon);
                            }
                            fechaWork = fechaWork.AddDays(1);
                        }
                        // The original entry is removed even when no day matched, so a restriction
                        // with no matching days within the stay drops the event.
                        finalList.Remove(a);
                        reiniciarProceso = true;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Splits every remaining entry whose start and end differ into one clone per day, clipped
        /// to today and to the user's departure, and removes the original.
        /// </summary>
        private void ExpandirFechas(List<Noticia> finalList)
        {
            bool reiniciarProceso = true;
            while (reiniciarProceso)
            {
                reiniciarProceso = false;
                // Restarts after each change for the same reason as the weekday expansion; clones
                // have equal start and end dates, so they are skipped on later passes.
                foreach (Noticia a in finalList)
                {
                    if (a.FechaDesde != a.FechaHasta)
                    {
                        DateTime fechaWork = a.FechaDesde;
                        if (fechaWork < DateTime.Today) fechaWork = DateTime.Today;
                        // For example an entry from yesterday to tomorrow, with departure later,
                        // becomes two clones, for today and for tomorrow.
                        while (fechaWork <= a.FechaHasta && fechaWork <= GlobalVars.User.FechaSalida)
                        {
                            Noticia cloon = a.Clonar();
                            cloon.SoloEstosDias = null;
                            cloon.FechaDesde = fechaWork;
                            cloon.FechaHasta = fechaWork;
                            finalList.Add(cloon);
                            fechaWork = fechaWork.AddDays(1);
                        }
                        finalList.Remove(a);
                        reiniciarProceso = true;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Headers are skipped because they have no place.
        /// </summary>
        private void UpdateDistance()
        {
            // Distances are measured from the device only when the device mode is active and a fix
            // exists; otherwise the hotel coordinates are used.
            Location hotelLocation = new Location(GlobalVars.Hotel.Latitud, GlobalVars.Hotel.Longitud);
            foreach (Noticia n in list)
            {
                if (!n.EsCabeceraFecha)
                {
                    if (myLocation != null && tipoDistancia == TipoDistancia.MiPosicion)
                    {
                        n.DistanciaNumerico = Location.CalculateDistance(myLocation, new Location(n.Latitud, n.Longitud), DistanceUnits.Kilometers);
                    }
                    else
                    {
                        n.DistanciaNumerico = Location.CalculateDistance(hotelLocation, new Location(n.Latitud, n.Longitud), DistanceUnits.Kilometers);
                    }
                    // Formatted with two decimals, for example 3.456 km becomes "3.46 Km."; the
                    // numeric value is kept separately for sorting.
                    n.Distancia = n.DistanciaNumerico.ToString("0.00") + " Km.";
                }
            }

            // Beaches are ordered by nearest first; events and cultural entries by date, then by
            // distance within the same date.
            if (newsType == NewsType.Playas)
            {

                // The source becomes a sorted sequence built from list, so later changes to list
                // only show after UpdateDistance runs again.
                lstNews.ItemsSource = list.OrderBy(a => a.DistanciaNumerico);
            }
            else
            {
                lstNews.ItemsSource = list.OrderBy(a => a.FechaDesde).ThenBy(a => a.DistanciaNumerico);
            }
        }

        /// <summary>
        /// Opens the detail page for the tapped item; the selection is cleared first so tapping the
        /// same row again raises the event again.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args.SelectedItem is Noticia item)
            {
                lstNews.SelectedItem = null;
                await Navigation.PushAsync(new ItemDetailPage(item));
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The returned task is not awaited, so base behaviour and the rest of the appearance
            // proceed while the notice runs.
            Appears();
        }

        /// <summary>
        /// Shows the notice that the data match the stay dates the first time each list type is
        /// opened, then sets the matching flag and stores it through TheKeys.StoreSoftValues.
        /// </summary>
        private async Task Appears()
        {
           
            if (inAppears) return;
            inAppears = true;

            // En la primera salida, mostrar la pantalla que avisa de que los mensajes pertenecen a las fechas correctas
            switch (newsType)
            {
                case NewsType.Cultural:
                    if (GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Cultural == false)
                    {
                        await DisplayAlert(Title, AppLocation.GetTextLocation(TextLocationID.News_DatosSonCorrectos), "OK");
                        GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Cultural = true;
                        TheKeys.StoreSoftValues();
                    }
                    break;
                case NewsType.Playas:
                    if (GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Playa == false)
                    {
                        await DisplayAlert(Title, AppLocation.GetTextLocation(TextLocationID.News_DatosSonCorrectos), "OK");
                        GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Playa = true;
                        TheKeys.StoreSoftValues();
                    }
                    break;
                case NewsType.Noticias:
                    if (GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Fiestas == false)
                    {
                        await DisplayAlert(Title, AppLocation.GetTextLocation(TextLocationID.News_DatosSonCorrectos), "OK");
                        GlobalVars.SoftVars.AvisoDatosCorrectosMostrado_Fiestas = true;
                        TheKeys.StoreSoftValues();
                    }
                    break;
            }

        }
        /// <summary>
        /// The pull gesture sets IsRefreshing; on yes the list is reloaded with the stored copy
        /// bypassed, on no the spinner is stopped here because nothing else would clear it.
        /// </summary>
        async void lst_Refreshing(object sender, EventArgs e)
        {
            if (await DisplayAlert(Title, AppLocation.GetTextLocation(TextLocationID.DeseaActualizarLista), AppLocation.GetTextLocation(TextLocationID.Si), AppLocation.GetTextLocation(TextLocationID.No)) == true)
            {
                await OnLoad(forceUpdate: true);
            }
            else
            {
                lstNews.IsRefreshing = false;
            }
        }
    }
}
