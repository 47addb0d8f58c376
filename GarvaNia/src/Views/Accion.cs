/*
 * Pairs an action script entry with an image, and exposes its photo text in the configured
 * language.
 */
using NorviDex;
using Xamarin.Forms;

namespace GarvaNia.Views {
    public class Accion
    {
        public Guion_Accion Guion_Accion;
        public ImageSource ImageName { get; set; }

        public string Text
        {
            get { return Guion_Accion.TextoFoto.GetText(GlobalVars.Configuracion.IdiomaInt); }
           
        }

    }
}
