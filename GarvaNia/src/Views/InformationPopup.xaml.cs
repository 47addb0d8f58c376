/*
 * Shows one news item (image, header, place and time, text) in a popup. Tapping the content closes
 * the popup and runs the action given by the caller.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using GarvaNia.Models;

namespace GarvaNia.Views
{
    /// <summary>
    /// Aviso de la actividad de hoy: al pulsarlo se cierra y ejecuta onTap.
    /// </summary>
    public partial class InformationPopup : PopupPage
    {
        public FontSizeProvider FontSizeProvider { get; set; }

        Action onTap;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        public InformationPopup(Noticia noticia, Action action)
        {
            FontSizeProvider = new FontSizeProvider();
            BindingContext = this;
            InitializeComponent();

            ImgActividad.Source = noticia.ImageName;
            etCabecera.Text = noticia.Cabecera;
            etLugarHora.Text = noticia.LugarHora;
            etTexto.Text = noticia.Texto;
            onTap = action;

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            ctContenido.GestureRecognizers.Add(tapGestureRecognizer);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The popup is popped first, so the action runs with it already closed.
            await PopupNavigation.Instance.PopAsync();
            onTap?.Invoke();
        }
    }
}
