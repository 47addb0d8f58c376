/*
 * Shows a modal popup with a message that the back button cannot close. The page is its own
 * binding context and exposes a FontSizeProvider for the XAML bindings. SetText can replace the
 * message while the popup is open. The lifecycle and animation overrides only defer to the base
 * PopupPage.
 */
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarvaNia.Views
{
    public partial class TransmitiendoPopup : PopupPage
    {
        public FontSizeProvider FontSizeProvider { get; set; }

        public TransmitiendoPopup(string text)
        {
            FontSizeProvider = new FontSizeProvider();
            // The provider and binding context are set before InitializeComponent, so bindings to
            // FontSizeProvider resolve when the XAML loads.
            BindingContext = this;
            InitializeComponent();
            // Called after InitializeComponent, because ctTexto only exists once the XAML has been
            // built.
            SetText(text);
        }

        public void SetText(string text)
        {
            ctTexto.Text = text;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        protected override System.Threading.Tasks.Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override System.Threading.Tasks.Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override System.Threading.Tasks.Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override System.Threading.Tasks.Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the popup stays open until code
        /// closes it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Background taps keep the default PopupPage behavior.
            return base.OnBackgroundClicked();
        }
    }
}
