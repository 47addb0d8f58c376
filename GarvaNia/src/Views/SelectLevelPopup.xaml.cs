/*
 * Asks for a game level with buttons. The level comes from the tapped button's text, and the
 * caller's callback receives it once the closing animation ends; a close without a choice passes
 * 0.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GarvaNia.Views
{
    /// <summary>
    /// Elección del nivel de un juego, de 1 a 3; si se cierra sin elegir, el nivel es 0.
    /// </summary>
    public partial class SelectLevelPopup : PopupPage
    {
        public FontSizeProvider FontSizeProvider { get; set; }

        Action<int> onExit;
        int nivel = 0;
        bool cerrado = false;

        public SelectLevelPopup(Action<int> action)
        {
            FontSizeProvider = new FontSizeProvider();
            BindingContext = this;
            InitializeComponent();

            ctTexto.Text = AppLocation.GetTextLocation(TextLocationID.Games_ElijaNivel);
            onExit = action;
        }

        private async void BtNivel_Clicked(object sender, EventArgs e)
        {
            // A nonzero level means a button was already used, so further taps during the closing
            // are ignored.
            if (nivel != 0) return;
            // The level is parsed from the button's text, so each button must show a plain number;
            // any other text makes int.Parse throw.
            nivel = int.Parse(((Button)sender).Text);
            await PopupNavigation.Instance.PopAsync();
        }

        protected override async Task OnDisappearingAnimationEndAsync()
        {
            await base.OnDisappearingAnimationEndAsync();
            // The flag ensures onExit runs only once, whichever way the popup was closed.
            if (cerrado) return;
            cerrado = true;
            onExit?.Invoke(nivel);
        }
    }
}
