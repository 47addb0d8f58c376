/*
 * Shows a popup that asks for a time of day and hands the picked time to a callback after the
 * popup closes. Both buttons go through ExitResult, which stores Result, removes the popup and
 * then calls the callback. The buttons differ only in the date the time is added to: 2019-01-01
 * for BtOk and 2000-01-01 for BtCancel. The hardware back button is swallowed, so it never reaches
 * the callback.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoraLlegadaPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Holds default(DateTime) until a button sets it.
        /// </summary>
        public DateTime Result = new DateTime();
        public FontSizeProvider FontSizeProvider { get; set; }
        Action<DateTime> onExit = null;

        public HoraLlegadaPopup(Action<DateTime> action)
        {
            //Need Binding reference
            FontSizeProvider = new FontSizeProvider();
            // Set before InitializeComponent so the bindings created from the XAML find
            // FontSizeProvider already populated on this page.
            BindingContext = this;

            InitializeComponent();

            //Textos
            ctTexto.Text = AppLocation.GetTextLocation(TextLocationID.HoraLLegada_Info);
            BtOk.Text = AppLocation.GetTextLocation(TextLocationID.HoraLLegada_OK);
            BtCancel.Text = AppLocation.GetTextLocation(TextLocationID.HoraLlegada_NoSe);

            // May be null, and ExitResult checks for that before invoking it.
            this.onExit = action;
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
        /// Returning true consumes the press, so the popup is not popped and onExit is not called.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //No permitir que se retroceda el popup de esta forma
            return true;
        }

        // Invoked when background is clicked
        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        private void BtOk_Clicked(object sender, EventArgs e)
        {
            // The date part only carries which button was used; for example, a picked time of
            // 08:30 gives 2019-01-01 08:30.
            DateTime r = new DateTime(2019, 1, 1) + ctHora.Time;
            ExitResult(r);
        }

        private async void ExitResult(DateTime r)
        {
            Result = r;
            // Awaited first so the popup is already off the navigation stack when onExit runs.
            await Navigation.PopPopupAsync(true);
            if(this.onExit!=null) this.onExit.Invoke(Result);
        }

        private void BtCancel_Clicked(object sender, EventArgs e)
        {
            // The year 2000 marks this button, while the picked time is still passed through.
            DateTime r = new DateTime(2000, 1, 1) + ctHora.Time;
            ExitResult(r);
        }
    }

}
