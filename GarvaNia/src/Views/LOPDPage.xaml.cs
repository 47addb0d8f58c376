/*
 * Shows a legal text in a web view and lets the user accept it before the app continues. SetWeb
 * picks the source: a URL when the combined path starts with "http", otherwise the combined string
 * itself is used as HTML. The accept button starts disabled and is enabled by OnFinishLoadedWeb
 * once the content is ready. Accepting, either with the button or a "salto.html#" link inside the
 * page, goes through StartApp, which saves state and replaces this page with LoadingPage.
 */
using GarvaNia.Models;
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LOPDPage : ContentPage
	{
        bool allowNavigation;
        public FontSizeProvider FontSizeProvider
        {
            get { return GlobalVars.FontSizeProvider; }
        }

        public LOPDPage(bool showButton=true, bool allowNavigation=true)
		{
            this.allowNavigation = allowNavigation;
            // Set before InitializeComponent so XAML bindings to FontSizeProvider find this page
            // as their source.
            this.BindingContext = this;
            InitializeComponent();

            BtCheck.IsVisible = showButton;
            
            GlobalPages.InitializePage(this,!showButton);
           
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            CargarTextos();
            ImgLogo.Source = Storage.GetImageSourceFromHotelFolder("Welcome.jpg", true);
            CargarImagenHotel();
            SetWeb();
        }


        /// <summary>
        /// Loads the language-specific loading image into the cache only if it is not already
        /// there, so a second call does no download.
        /// </summary>
        private async Task CargarImagenHotel()
        {
            string path = Storage.GetImagePathFromHotelFolder(GlobalVars.GetStringWithLanguaje("Loading/Loading_XXX.jpg"), true); 
            if (!CachedImage.IsCached(path))
            {
                await CachedImage.LoadToFileAsync(path);
            }
            
        }

        void SetWeb()
        {
            string legalAddrress= GlobalVars.GetStringWithLanguaje(GlobalVars.Hotel.LegalTextHTML);
            string pathWeb = GlobalVars.Hotel.PathStorage + legalAddrress ;
            if (pathWeb.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                webView.Source = new UrlWebViewSource
                    {
                        Url = pathWeb
                    };
            }
            else {
                // Raw HTML gives no reliable wait for Navigated here, so the button is enabled
                // right away.
                webView.Source = new HtmlWebViewSource
                {
                    Html = pathWeb
                };
                OnFinishLoadedWeb();

            }
           
        }

        /// <summary>
        /// Removes every page below the top one; with a stack of three pages, Take(2) removes the
        /// first two. ToList copies the pages first because RemovePage changes the stack being
        /// enumerated.
        /// </summary>
        public void ResetNavigationStack()
        {
            if (Navigation != null && Navigation.NavigationStack.Count() > 0)
            {
                foreach (Page page in Navigation.NavigationStack.Take(Navigation.NavigationStack.Count() - 1).ToList())
                {
                    this.Navigation.RemovePage(page);
                }
            }
        }


        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only Image senders get the brief half-opacity flash as tap feedback.
            if (!(sender is Image img))
                return;

            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;

        }

        private void CargarTextos()
        {

            BtCheck.Text = AppLocation.GetTextLocation(TextLocationID.Welcome_BotonAceptar);
            // Stays disabled until the legal text has loaded.
            BtCheck.IsEnabled = false;
        }



        async void BtCheck_Clicked(object sender, EventArgs e)
        {
           StartApp();
            
        }

        async void StartApp()
        {
            try
            {
			
				// Saved before leaving so the acceptance persists even if navigation fails.
				GlobalVars.SaveConfiguration();
				GlobalVars.SaveHotel();

				await Navigation.PushAsync( new LoadingPage());
				// Removed after the push so the user cannot go back to this page.
				Navigation.RemovePage(this);


			}
		    catch(Exception ex)
		    {
				await DisplayAlert("Error", ex.Message, "Exit");

			}
        }

        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            OnFinishLoadedWeb();
        }

        void OnFinishLoadedWeb()
        {
            BtCheck.IsEnabled = true;
            ctProgress.IsVisible = false;
        }

        void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // A link ending in "salto.html#" acts as the accept action instead of real navigation;
            // when navigation is disallowed it is just cancelled.
            if (e.Url.EndsWith("salto.html#"))
            {
                if (!allowNavigation)
                {
                    e.Cancel = true;
                    return;
                }
                webView.IsVisible = false;
                e.Cancel = true;
                StartApp();
            }
        }
    }
}
