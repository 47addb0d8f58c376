/*
 * Shows a page's items as a list filtered by the configured language, with a header image above
 * the list, and opens a detail page for the tapped item. The constructor picks the title for the
 * current language. It then either adds a promotional image or loads a header image whose path may
 * carry a "_$N" marker; the page's counter chooses which numbered variant is shown on each visit.
 * Selecting an item whose Web text holds "╬[" segments first shows a popup of option labels, then
 * opens the detail page with a clone whose Web is the chosen segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleListViewPage : ContentPage
    {
        /// <summary>
        /// Source of the title, image path, items and image counter; the constructor and the
        /// selection handler both read it.
        /// </summary>
        private PaginaTipo1 pagina;

        public FontSizeProvider FontSizeProvider => GlobalVars.FontSizeProvider;

        public SimpleListViewPage(PaginaTipo1 pagina)
        {
            this.pagina = pagina;

            GlobalVars.AddUsoApp(pagina.UsoAPP);

            // Set before InitializeComponent so XAML bindings such as FontSizeProvider resolve
            // against this page.
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            // Separate checks: if the language matches none of the four, Title is left unset.
            if (GlobalVars.Configuracion.Idioma == Idiomas.Castellano)
            {
                Title = pagina.Titulo;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Ingles)
            {
                Title = pagina.TituloING;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Aleman)
            {
                Title = pagina.TituloALE;
            }
            if (GlobalVars.Configuracion.Idioma == Idiomas.Frances)
            {
                Title = pagina.TituloFRA;
            }

            ImgPromocionalSkia img = null;

            // A null or empty path falls back to the promotional image in grid row 0.
            if (string.IsNullOrEmpty(pagina.PathImg))
            {
                img = new ImgPromocionalSkia();
                img.UpdatePage(this);
                ctGrid.Children.Add(img);
                Grid.SetRow(img, 0);
            }
            else
            {
                var pathImg = pagina.PathImg;
                int maxImg = 0;
                if (pathImg != null)
                {
                    try
                    {
                        // Example: for "img_$3.jpg", one digit after '$' gives maxImg 3, and the
                        // path becomes "img_0.jpg", then "img_1.jpg" and "img_2.jpg" on later
                        // visits; the counter then reaches 3 and wraps to 0. A parse failure is
                        // swallowed, leaving maxImg 0 and the path as it was.
                        var indexMax = pathImg.LastIndexOf('$');
                        if (indexMax > 0)
                        {
                            maxImg = int.Parse(pathImg.Substring(indexMax + 1, 1));
                            pathImg = pathImg.Replace("_$" + maxImg.ToString(), "_" + pagina.ContadorPathImg++);

                            if (pagina.ContadorPathImg >= maxImg)
                            {
                                pagina.ContadorPathImg = 0;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }
                // Records the chosen variant before any full-path expansion.
                pagina.CurrentPathImg = pathImg;

                if (!pathImg.ToLower().StartsWith("http"))
                {
                    pathImg = Storage.GetFullPath(pathImg);
                }
                var img1 = new Image { Aspect = Aspect.AspectFill };

                // Runs off the UI thread: when there are variants, all of them are loaded in order
                // before the shown image's source is set on the main thread.
                Task.Run(async () =>
                {
                    if (maxImg > 0)
                    {
                        string path = pagina.PathImg;
                        if (!path.ToLower().StartsWith("http"))
                        {
                            path = Storage.GetFullPath(path);
                        }
                        await LoadAllImages(path, maxImg);
                    }
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        img1.Source = await CachedImage.LoadToFileAsync(pathImg);
                    });
                });
                // No row is set, so the image sits in the grid's default row 0.
                ctGrid.Children.Add(img1);
            }

            var list = pagina.Items.Where(a => a.Idioma == GlobalVars.Configuracion.SufijoIdioma).ToList();
            lstHotel.ItemsSource = list;
        }

        private async Task LoadAllImages(string path, int maxImg)
        {
            // Loads variants "_0" through "_{maxImg-1}" by replacing the same marker.
            for (int i = 0; i < maxImg; i++)
            {
                await CachedImage.LoadToFileAsync(path.Replace("_$" + maxImg.ToString(), "_" + i));
            }
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as ItemsTipo1;
            if (item == null)
                return;

            // Clearing the selection lets the same row be tapped again; the null event this raises
            // is ignored by the check above.
            lstHotel.SelectedItem = null;

            // Example: "[One]url1╬[Two]url2" splits into two segments; for the first, ini is 1 and
            // fin is 3, giving label "One" and Start 5, so "url1" is the chosen address.
            if (item.Web != null && item.Web.Contains("╬["))
            {
                var data = item.Web.Split('╬');
                List<string> lstData = new List<string>();
                var subMenu = new List<SubMenu>();
                foreach (var itemMenu in data)
                {
                    var ini = itemMenu.IndexOf('[') + 1;
                    var fin = itemMenu.IndexOf(']') - 1;
                    lstData.Add(itemMenu.Substring(ini, fin - ini + 1));
                    if (subMenu.Count > 0)
                    {
                        subMenu[subMenu.Count - 1].Length = ini - subMenu[subMenu.Count - 1].Start;
                    }
                    subMenu.Add(new SubMenu { Start = fin + 2 });
                }
                var popup = new ListStringPopup("Options", lstData, async (itemSelected, indexSelected) =>
                {
                    if (itemSelected != null)
                    {
                        var newItem = item.Clone();
                        var url = data[indexSelected];
                        // Keeps only the text after the closing bracket of the chosen segment.
                        newItem.Web = url.Substring(subMenu[indexSelected].Start);

                        await Navigation.PushAsync(new HotelDetailPage(pagina, newItem));
                    }
                    return;
                });
                await PopupNavigation.Instance.PushAsync(popup);
                // The popup's callback handles navigation, so the direct push below is skipped.
                return;
            }

            await Navigation.PushAsync(new HotelDetailPage(pagina, item));
        }

        /// <summary>
        /// Holds the offset where the address starts inside one "╬" segment.
        /// </summary>
        public class SubMenu
        {
            public int Start;
            public int Length;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


        }

    }
}
