using Xamarin.Forms;

namespace GarvaNia.Views
{
    /// <summary>
    /// Logo del hotel al pie de las páginas (el fichero que LoadingPage guarda en caché); se
    /// oculta con Guion.Main.OcultarIconoInferior.
    /// </summary>
    public class LogoBottom : Image
    {
        public LogoBottom()
        {
            HeightRequest = 40;
            Aspect = Aspect.AspectFit;
            if (GlobalVars.Guion?.Main != null && GlobalVars.Guion.Main.OcultarIconoInferior)
            {
                IsVisible = false;
                return;
            }
            if (GlobalVars.Hotel != null)
                Source = ImageSource.FromFile(CachedImage.GetFileLocalIfNotRemote(Storage.GetImagePathFromHotelFolder("Iconos/LogoInferior.png", true)));
        }
    }
}
