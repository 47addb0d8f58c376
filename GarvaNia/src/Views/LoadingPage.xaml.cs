/*
 * Runs the app's startup loading screen. On first appearance, Load shows a language-specific
 * image. It then fetches and saves the server's last-update value and loads the files held in
 * GlobalVars. Next it caches the first twelve icon images and a bottom logo, persists the cache,
 * and hands over to MainPage. SetLabel and GetTextLabel update a step counter label and a growing,
 * recoloured box along the way.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        int totalPasos = 5; // 5 pasos

        /// <summary>
        /// Numerator of the progress label, advanced only by GetTextLabel; totalPasos is the fixed
        /// denominator.
        /// </summary>
        int pasoActual = 0;

        public FontSizeProvider FontSizeProvider { get => GlobalVars.FontSizeProvider; }

        private string textoLabel;
        private bool appeared;
        private Random random = new Random();

        public LoadingPage()
        {
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this);
            textoLabel = AppLocation.GetTextLocation(TextLocationID.Loading_Inicializando);
            ctInit.Text = textoLabel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Guards against OnAppearing firing again, so the loading sequence runs at most once
            // per page instance; Load is not awaited, and its own catch reports failures.
            if (appeared) return;

            appeared = true;

            Load();
        }

        /// <summary>
        /// Clears stored keys and stops the progress UI before alerting; on Android the process
        /// exits once the alert is dismissed.
        /// </summary>
        private async Task NoPuedeUsarApp()
        {
            TheKeys.RemoveAll ();

            await CargarImagenHotel(); 

            ctProgress.IsRunning = false;
            ctBox.IsVisible = false;
            ctInit.Text = AppLocation.GetTextLocation(TextLocationID.NoPuedeUsarApp);
            await DisplayAlert(this.Title, AppLocation.GetTextLocation(TextLocationID.NoPuedeUsarApp), "Ok");

            if (Device.RuntimePlatform == Device.Android)
            {
                System.Environment.Exit(0);
            }
        }

        private async Task CargarImagenHotel()
        {
            var fileName = GlobalVars.GetStringWithLanguaje("Loading/Loading_XXX.jpg");

            ImgLogo.Source = await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder(fileName, true));
        }

        /// <summary>
        /// Each call advances the counter, so with textoLabel "T" the first call yields "T 1/5" and
        /// the second "T 2/5".
        /// </summary>
        private string GetTextLabel()
        {
            pasoActual++;
            return textoLabel + " " + pasoActual.ToString() + "/" + totalPasos.ToString();
        }

        private async Task Load()
        {
            try
            {
                await CargarImagenHotel();

                SetLabel(GetTextLabel());
                GlobalVars.UltimaActualizacionServer = await AzureFunction.GetUltimaActualizacion();
                GlobalVars.SaveUltimaActualizacionServer();

                SetLabel(GetTextLabel());
                await GlobalVars.CargarArchivosAzure();
                GlobalVars.AddUsoApp("*New instalation", GlobalVars.Hotel.SendAppDataForce);

                // Assumes Iconos holds at least 12 entries; a shorter list throws here and the
                // catch below shows the message. Icons with an empty Source are skipped.
                for (int i = 0; i < 12; i++)
                {
                    var icono = GlobalVars.Guion.Main.Iconos[i];
                    if (!String.IsNullOrEmpty(icono.Source))
                    {
                        await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder(icono.Source, true));
                    }
                }

                await CachedImage.LoadToFileAsync(Storage.GetImagePathFromHotelFolder("Iconos/LogoInferior.png", true));

                // Guardamos el diccionario de imagenes cargadas
                CachedImage.StoreCachedFiles();

                ctProgress.IsRunning = false;
                await GoToMainPage();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Each call enlarges the box by 20%, so a width of 100 becomes 120, then 144, and gives it
        /// a random RGB colour.
        /// </summary>
        private void SetLabel(string text)
        {
            ctInit.Text = text;
            ctBox.WidthRequest = ctBox.WidthRequest * 1.2;
            ctBox.HeightRequest = ctBox.HeightRequest * 1.2;
            ctBox.Color = Color.FromRgb(random.NextDouble(), random.NextDouble(), random.NextDouble());
        }

        private async Task GoToMainPage()
        {
            try
            {
                // MainPage is pushed first and this page removed after a 2-second delay, so going
                // back cannot return to the loading screen.
                await Navigation.PushAsync(new MainPage());
                await Task.Delay(2000);
                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Exit");
            }
        }
        /// <summary>
        /// Removes every page except the topmost; a stack [A, B, C] ends as [C]. ToList snapshots
        /// the pages first, because the stack changes while they are removed.
        /// </summary>
        public void ResetNavigationStack()
        {
            if (this.Navigation != null && this.Navigation.NavigationStack.Count() > 0)
            {
                foreach (Page page in this.Navigation.NavigationStack.Take(Navigation.NavigationStack.Count() - 1).ToList())
                {
                    this.Navigation.RemovePage(page);
                }
            }
        }
    }
}
