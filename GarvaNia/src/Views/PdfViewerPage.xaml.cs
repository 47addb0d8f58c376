using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    /// <summary>
    /// Muestra el PDF de url, descargado a través de la caché de CachedImage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfViewerPage : ContentPage
    {
        public PdfViewerPage(string url)
        {
            InitializeComponent();
            GlobalPages.InitializePage(this, true);
            Cargar(url);
        }

        private async void Cargar(string url)
        {
            pdfViewer.InputFileStream = await CachedImage.LoadAsync(url);
            ctProgress.IsVisible = false;
        }
    }
}
