/*
 * Runs the first-launch screen: three flag images pick the app language, a web view plays a
 * looping background video, a command opens a legal notice page in the chosen language, and a
 * button downloads the hotel's guion.xml before moving on. Language changes go through
 * GlobalVars.Configuracion, and ActualizarIdioma then redraws the flags and the button text from
 * GlobalVars.Idioma. The button handler fills GlobalVars.Guion from the downloaded XML, then
 * replaces this page with LOPDPage so Back cannot return here.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstTimePage : ContentPage
    {
        public FontSizeProvider FontSizeProvider { get; set; }
        /// <summary>
        /// One recognizer is shared by all three flag images, so the tap handler tells them apart
        /// by its sender.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        public FirstTimePage()
        {
            FontSizeProvider = new FontSizeProvider();
            // The provider is created and the binding context set before InitializeComponent, so
            // bindings on this page find FontSizeProvider and ClickCommand already in place.
            BindingContext = this;

            InitializeComponent();

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            ImgCastellano.GestureRecognizers.Add(tapGestureRecognizer);
            ImgIngles.GestureRecognizers.Add(tapGestureRecognizer);
            ImgAleman.GestureRecognizers.Add(tapGestureRecognizer);


            // Runs before any tap so the flag of the stored language starts highlighted and the
            // button shows localized text.
            ActualizarIdioma();
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                GlobalVars.Configuracion.ScaleText = 1.2;
            }
            NavigationPage.SetHasNavigationBar(this, false);

            string html = @"<!DOCTYPE html><html><head>Sunnyresort</head><body>
                <iframe style = 'width: 100vw; height: 56.25vw; min-height: 100vh; min-width: 177.77vh; position: absolute; top: 50%; left: 50%; transform: translate(-50%, -50%) scale(1.1); pointer-events: none;' src = 'https://player.vimeo.com/video/349018912?autoplay=1&amp;loop=1&amp;;autopause=0;controls=0;muted=1' frameborder = '0' allow = 'autoplay; fullscreen' webkitallowfullscreen = '' mozallowfullscreen = '' allowfullscreen = '' ></iframe ></body></html>";
            html = @"<!DOCTYPE html><html><head>Sunnyresort</head><body style='position: absolute;width:100%;height: 512px;top: 50%; left: 50%; transform: translate(-50%, -50%) scale(2.5)'>
                <video style='position:absolute; top: 0;left: 0;width: 100%;height: 100%;' autoplay playsInline muted loop>
                <source src = 'FirstPageVideo.mp4' type = 'video/mp4'>
      Your browser does not support the video tag.
      </video></body></html>";
            html = @"<!DOCTYPE html><html><head>Sunnyresort</head><body style='position: absolute;width:100%;height: 512px;top: 50%; left: 50%; transform: translate(-50%, -50%) scale(2.5)'>
                <video style='position:absolute; top: 0;left: 0;width: 100%;height: 100%;' autoplay loop muted playsinline>
                <source src = 'FirstPageVideo.mp4' type = 'video/mp4'>
      Your browser does not support the video tag.
      </video></body></html>";
            // The HTML points at a relative video file, so the base URL from the platform service
            // is what lets the web view find FirstPageVideo.mp4.
            ctWeb.Source = new HtmlWebViewSource
            {
                Html = html,
                BaseUrl = DependencyService.Get<IBaseUrl>().Get()
            };

        }


        /// <summary>
        /// Each read of this property builds a new Command; its URL depends on GlobalVars.Idioma at
        /// the time of the tap, not at page creation.
        /// </summary>
        public System.Windows.Input.ICommand ClickCommand => new Command<string>((url) =>
        {
            StopMedia();
            string StrUrl = null;
            switch (GlobalVars.Idioma)
            {
                case Idiomas.Castellano:
                    StrUrl = "https://www.sunnyresort.example/aviso-legal/?repeat=w3tc";
                    break;
                case Idiomas.Ingles:
                    StrUrl = "https://www.sunnyresort.example/legal-notice/?repeat=w3tc";
                    break;
                case Idiomas.Aleman:
                    StrUrl = "https://www.sunnyresort.example/impressum/?repeat=w3tc";
                    break;
                default:
                    break;
            }
            Launcher.OpenAsync(new Uri(StrUrl));

        });
        void StopMedia()
        {
        }

        private async void BtCheck_Clicked(object sender, EventArgs e)
        {
            try
            {
                StopMedia();
                ctProgress.IsVisible = true;
                // The container comes from the current hotel's ContainerName, so a download or
                // parse failure in any step below ends in the catch block.
                string guion = await AzureStorage.DownloadTextFile(AzureStorage.GetContainer(GlobalVars.Hotel.ContainerName), "guion.xml");
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Guion));
                using (TextReader reader = new StringReader(guion))
                {
                    GlobalVars.Guion = (Guion)xmlSerializer.Deserialize(reader);
                }

                await Navigation.PushAsync(new LOPDPage(true, true));
                // Removing this page after the push leaves LOPDPage as the only page of the pair
                // on the stack.
                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                // Hides the progress indicator again so the button can be retried after the alert.
                ctProgress.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Exit");
            }
        }

        private void ActualizarIdioma()
        {
            // All flags are dimmed to 0.25 first, so only the selected language ends at full
            // opacity; an unknown language leaves all three dimmed.
            ImgCastellano.Opacity = 0.25;
            ImgIngles.Opacity = 0.25;
            ImgAleman.Opacity = 0.25;
            switch (GlobalVars.Idioma)
            {
                case Idiomas.Castellano:
                    ImgCastellano.Opacity = 1;
                    break;
                case Idiomas.Ingles:
                    ImgIngles.Opacity = 1;
                    break;
                case Idiomas.Aleman:
                    ImgAleman.Opacity = 1;
                    break;
                default:
                    break;
            }
            BtCheck.Text = AppLocation.GetTextLocation(TextLocationID.FirstTime_Button);
        }


        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!(sender is Image img)) return;

            // The tapped flag flashes at 0.5 for 200 ms as press feedback and then returns to 1,
            // which matches the opacity ActualizarIdioma gives the selected flag.
            img.Opacity = 0.5;
            var old = GlobalVars.Idioma;

            if (img == ImgAleman) GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Aleman;
            if (img == ImgIngles) GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Ingles;
            if (img == ImgCastellano) GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Castellano;

            // The flags are only redrawn when the language read back differs from the one before
            // the tap; tapping the current flag gives just the flash.
            if (old != GlobalVars.Idioma) ActualizarIdioma();

            await Task.Delay(200);
            img.Opacity = 1;
        }
    }
}
