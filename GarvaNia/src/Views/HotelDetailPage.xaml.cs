/*
 * Fills the detail of one ItemsTipo1: header, image, and web content, prefixed with one of the
 * page's HTML styles when the content is not a link. Four icons share one tap recognizer: each is
 * visible only when the item has the matching data. A tap flashes the icon and then opens the map,
 * the browser or a video.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    /// <summary>
    /// Detalle de un elemento de una página de información: su imagen, su contenido web (HTML con
    /// el estilo de la página que indica UseHtmlStyle, o una URL) y los iconos de mapa, web y vídeo.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelDetailPage : ContentPage
    {
        ItemsTipo1 item;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        public HotelDetailPage(PaginaTipo1 pagina, ItemsTipo1 item)
        {
            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            this.item = item;
            Title = item.Cabecera;
            ImgDetalle.Aspect = item.Aspect;
            ImgDetalle.Source = Storage.GetImageSourceFromHotelFolder(item.PathImg);
            // The source is assigned even when PathImg is empty; only the visibility hides it.
            ImgDetalle.IsVisible = !string.IsNullOrEmpty(item.PathImg);

            // A null Web is treated as empty text, so the StartsWith checks below never receive
            // null.
            string web = item.Web ?? "";
            // A style is added only when the content is neither an http or https URL
            // (case-insensitive) nor starts with "[WEB]". UseHtmlStyle 1 to 3 selects HTMLStyle1
            // to HTMLStyle3; any other value adds nothing. For example, "<p>Hola</p>" with style 2
            // becomes HTMLStyle2 + "<p>Hola</p>".
            if (!web.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) && !web.StartsWith("[WEB]"))
            {
                if (item.UseHtmlStyle == 1) web = pagina.HTMLStyle1 + web;
                if (item.UseHtmlStyle == 2) web = pagina.HTMLStyle2 + web;
                if (item.UseHtmlStyle == 3) web = pagina.HTMLStyle3 + web;
            }
            Tools.SetWebSource(ctWeb, web);

            // One recognizer serves all four icons; the handler tells them apart by comparing the
            // sender with each icon.
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            IconMaps.GestureRecognizers.Add(tapGestureRecognizer);
            IconWeb.GestureRecognizers.Add(tapGestureRecognizer);
            IconVideo.GestureRecognizers.Add(tapGestureRecognizer);
            Icon360.GestureRecognizers.Add(tapGestureRecognizer);

            // Como en ItemDetailPage, una longitud 0 indica que no hay ubicación.
            IconMaps.IsVisible = item.Longitud != 0;
            // Content marked "[WEB]" or plain HTML shows no web icon; only http and https links
            // do.
            IconWeb.IsVisible = web.StartsWith("http", StringComparison.CurrentCultureIgnoreCase);
            IconVideo.IsVisible = !string.IsNullOrEmpty(item.Video);
            Icon360.IsVisible = !string.IsNullOrEmpty(item.Video360);

            ViewTools.LoadHotelIcons(IconMaps, IconWeb, IconVideo, Icon360);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var img = sender as Image;
            if (img == null)
                return;

            // A 200 ms half-opacity flash gives feedback before the external app opens.
            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;

            // NavigationMode.None opens the map at the coordinates without starting route
            // guidance.
            if (img == IconMaps)
                await Map.OpenAsync(new Location(item.Latitud, item.Longitud), new MapLaunchOptions { NavigationMode = NavigationMode.None });
            else if (img == IconWeb)
                await Browser.OpenAsync(new Uri(item.Web), BrowserLaunchMode.SystemPreferred);
            else if (img == IconVideo)
                await Browser.OpenAsync(new Uri(item.Video), BrowserLaunchMode.SystemPreferred);
            else if (img == Icon360)
                await Browser.OpenAsync(new Uri(item.Video360), BrowserLaunchMode.SystemPreferred);
        }
    }
}
