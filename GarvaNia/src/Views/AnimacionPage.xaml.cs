/*
 * Builds a day-grouped list of activity entries that fall within the user's stay, shows it in a
 * list view, and lets the user open an entry or pull to refresh. OnLoad expands each AnimacionItem
 * into one Noticia per qualifying date, picks the text for the configured language, sorts the
 * entries and inserts a header entry before each day. CargarCache then loads each entry's cache
 * and writes the image cache to storage only if its file count changed. Refreshing downloads
 * animacion.json, saves it in the configuration, reparses it into GlobalVars.Animacion and runs
 * OnLoad again.
 */
using GarvaNia.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnimacionPage : ContentPage
    {
        /// <summary>
        /// Collection bound to lstNews; it is replaced with a new collection on every load rather
        /// than modified in place.
        /// </summary>
        private ObservableCollection<Noticia> list;

        public FontSizeProvider FontSizeProvider
        {
            get { return GlobalVars.FontSizeProvider; }
        }

        private string diasSemana = "DLMXJVS";

        #region Inicializacion pagina
        
        public AnimacionPage()
        {
            GlobalVars.AddUsoApp("*Animacion", false);
            BindingContext = this;
            InitializeComponent();

            GlobalPages.InitializePage(this, true);
            Title = AppLocation.GetTextLocation(TextLocationID.Animacion_Titulo);

            OnLoad();
        }

        private async void OnLoad()
        {
            try
            {
                lstNews.IsRefreshing = true;

                List<Noticia> listNews = new List<Noticia>();
                foreach (AnimacionItem item in GlobalVars.Animacion)
                {
                    foreach (DateTime dia in item.Fecha)
                    {
                        // Both bounds are inclusive. For a stay from the 3rd to the 5th, item
                        // dates of the 2nd, 4th and 6th produce only the 4th.
                        if (dia >= GlobalVars.User.FechaLlegada && dia <= GlobalVars.User.FechaSalida)
                        {

                            // Each qualifying date becomes its own entry, with FechaDesde and
                            // FechaHasta both set to that single day.
                            Noticia newAnimacion = new Noticia { LugarHora = item.LugarHora, PathImagen = Storage.GetFullPath ( item.PathImagen), Tipo = 5, FechaDesde = dia, FechaHasta = dia, IDNoticia = -1 };
                            switch (GlobalVars.Configuracion.Idioma)
                            {
                                case Idiomas.Castellano:
                                    newAnimacion.Cabecera = item.Cabecera;
                                    newAnimacion.Texto = item.Texto;
                                    break;
                                case Idiomas.Aleman:
                                    newAnimacion.Cabecera = item.CabeceraDE;
                                    newAnimacion.Texto = item.TextoDE;
                                    break;
                                case Idiomas.Frances:
                                    newAnimacion.Cabecera = item.CabeceraFR;
                                    newAnimacion.Texto = item.TextoFR;
                                    break;
                                // Any language other than the three listed falls back to the
                                // English fields.
                                default:
                                    newAnimacion.Cabecera = item.CabeceraEN;
                                    newAnimacion.Texto = item.TextoEN;
                                    break;
                            }
                            newAnimacion.OnCreate();
                            listNews.Add(newAnimacion);
                        }
                    }
                }

                // Days are collected before sorting, which is harmless because each header
                // insertion below searches by value.
                List<DateTime> dias = listNews.Select(a => a.FechaDesde).Distinct().ToList();

                listNews = listNews.OrderBy(a => a.FechaDesde).ThenBy(n => n.LugarHora).ToList();
                int IDCabeceras = 0;
                foreach (DateTime dia in dias)
                {
                    // Because the list is sorted, the first match is the first entry of that day.
                    // The break stops the scan after inserting, since the new header shares the
                    // day's date and would otherwise match again. For example, [4a, 4b, 5a]
                    // becomes [H4, 4a, 4b, H5, 5a].
                    for (int i = 0; i < listNews.Count; i++)
                    {
                        if (listNews[i].FechaDesde == dia)
                        {
                            // The header label is the formatted date followed by the weekday name
                            // in the current UI culture.
                            listNews.Insert(i, new Noticia { Cabecera = GlobalVars.DateToString(dia) + " " + System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetDayName(dia.DayOfWeek), FechaDesde = dia });
                            IDCabeceras++;
                            break;
                        }
                    }
                }

                // With no events in the stay, a single placeholder entry dated today is shown
                // instead of an empty list.
                if ( listNews.Count==0)
                {
                    listNews.Add(new Noticia { Cabecera = AppLocation.GetTextLocation( TextLocationID.News_NoHayEventos), FechaDesde = DateTime.Today });
                    IDCabeceras++;
                }

              
                list = new ObservableCollection<Noticia>(listNews);
                lstNews.ItemsSource = list;

                // This call is not awaited, so the refresh indicator is cleared while entry caches
                // may still be loading.
                CargarCache(list);

                
            }
            catch (Exception)
            {
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
            }
            // Runs whether or not loading failed, so the spinner always stops.
            lstNews.IsRefreshing = false;

 
        }

        private async Task CargarCache(ObservableCollection<Noticia> listNews)
        {
            // The image cache count is recorded before loading so the store below only happens
            // when new files were added.
            int numCached = 0;
            if (CachedImage.CachedFiles != null)
            {
                numCached = CachedImage.CachedFiles.Count;
            }

            // Entries are cached one at a time, in display order.
            foreach ( Noticia news in listNews)
            {
                await news.CargarCache();
            }
            
            if (CachedImage.CachedFiles!=null && numCached != CachedImage.CachedFiles.Count)
            {
                CachedImage.StoreCachedFiles();
            }
        }

        #endregion

        #region Navegacion

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Noticia;
            if (item == null)
                return;

            // Clearing the selection raises this handler again with null, which the check above
            // ignores, and lets the same entry be tapped again.
            lstNews.SelectedItem = null;
            await Navigation.PushAsync(new ItemDetailPage(item));
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void lst_Refreshing(object sender, EventArgs e)
        {
            String fichero = await AzureStorage.DownloadTextFile(GlobalVars.Hotel.ContainerName, "animacion.json");
            GlobalVars.Configuracion.AnimacionTexto = fichero;
            GlobalVars.SaveConfiguration();
            GlobalVars.Animacion = JsonConvert.DeserializeObject<List<AnimacionItem>>(GlobalVars.Configuracion.AnimacionTexto);

            // Rebuilding the list resets IsRefreshing, which ends the pull-to-refresh gesture.
            OnLoad();
        }

    }
}
