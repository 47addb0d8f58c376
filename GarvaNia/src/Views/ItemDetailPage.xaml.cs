/*
 * Shows one news item (a Noticia) on a page, copying its fields into labels and an image and
 * showing only the action icons its data supports. All four icons share one tap handler, which
 * briefly dims the tapped icon and then opens the map or the browser using the stored item. A
 * swipe on the image row animates that row's star height, growing it on a down swipe and shrinking
 * it on any other.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarvaNia.Models;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailPage : ContentPage
    {
        Noticia noticia;
        /// <summary>
        /// One recognizer is shared by all four icons, so the tap handler tells them apart by the
        /// sender.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        /// <summary>
        /// Exposes the shared global provider so the XAML can bind font sizes to it.
        /// </summary>
        public FontSizeProvider FontSizeProvider { get { return GlobalVars.FontSizeProvider; } }

        public ItemDetailPage(Noticia noticia)
        {
            // The page is its own binding context, so bindings such as FontSizeProvider resolve
            // against this page.
            BindingContext = this;

            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            this.noticia = noticia;
            
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            IconMaps.GestureRecognizers.Add(tapGestureRecognizer);
            IconWeb.GestureRecognizers.Add(tapGestureRecognizer);
            IconVideo.GestureRecognizers.Add(tapGestureRecognizer);
            Icon360.GestureRecognizers.Add(tapGestureRecognizer);

            Title = noticia.Cabecera;
            ImgActividad.Source = noticia.ImageName;
            
            etDistancia.Text = noticia.Distancia;
            etLugarHora.Text = noticia.LugarHora;
            etTexto.Text = noticia.Texto;
            etCabecera.Text = noticia.Cabecera;

            // Only the longitude is checked; a zero longitude hides the map icon.
            if (noticia.Longitud == 0)
                IconMaps.IsVisible = false;

            IconVideo.IsVisible = false;
            IconWeb.IsVisible = false;

            // A Web value starting with that prefix shows the video icon instead of the web icon.
            // A null value shows neither.
            if (noticia.Web != null)
                if (noticia.Web.StartsWith("https://you"))
                    IconVideo.IsVisible = true;
                else
                    IconWeb.IsVisible = true;

            if (noticia.Video360 == null)
                Icon360.IsVisible = false;
            else
                Icon360.IsVisible = true;

            ViewTools.LoadHotelIcons(IconMaps, IconWeb, IconVideo, Icon360);
        }


        /// <summary>
        /// Each icon opens its target only after the 200 ms dimming delay. The web and video icons
        /// both open the Web address.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is Image img))
                return;

            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;

            if (img == IconMaps)
            {
                var location = new Xamarin.Essentials.Location(noticia.Latitud, noticia.Longitud);
                // NavigationMode.None shows the location on the map without starting route
                // directions.
                var options = new MapLaunchOptions { NavigationMode = NavigationMode.None };
                await Xamarin.Essentials.Map.OpenAsync(location, options);
            }
            else
            if (img == IconWeb)
            {
                await Browser.OpenAsync(new Uri(noticia.Web), BrowserLaunchMode.SystemPreferred);
            }
            else
            if (img == IconVideo)
            {
                await Browser.OpenAsync(new Uri(noticia.Web), BrowserLaunchMode.SystemPreferred);
            }
            else
            if (img == Icon360)
            { 
                await Browser.OpenAsync(new Uri(noticia.Video360), BrowserLaunchMode.SystemPreferred);
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            // Steps of one unit every 10 ms: a down swipe starting at 50 sets 50 through 80, which
            // is 31 steps. Other swipes shrink it down to 30. On a down swipe a height already
            // above 80 stays unchanged.
            var rowHeight = ctRowImagen.Height.Value;

            if (e.Direction == SwipeDirection.Down)
                for (; rowHeight <= 80; rowHeight += 1)
                {
                    ctRowImagen.Height = new GridLength(rowHeight, GridUnitType.Star);
                    await Task.Delay(10);
                }
            else
                for (; rowHeight >= 30; rowHeight -= 1)
                {
                    ctRowImagen.Height = new GridLength(rowHeight, GridUnitType.Star);
                    await Task.Delay(10);
                }
        }
    }
}
