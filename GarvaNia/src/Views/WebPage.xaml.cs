/*
 * Page that logs a usage entry without the extra flag, runs the shared page setup and shows
 * html_web in webView through Tools.SetWebSource.
 */
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    public partial class WebPage : ContentPage
    {
        public WebPage(string title, string html_web, string usoApp)
        {
            GlobalVars.AddUsoApp(usoApp, false);

            BindingContext = this;

            InitializeComponent();

            GlobalPages.InitializePage(this, true);

            Title = title;

            Tools.SetWebSource(webView, html_web);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
