/*
 * Collects a guest's name, arrival date and number of nights in a popup, and keeps the departure
 * date equal to arrival plus nights. Changing the arrival date moves the departure date, while
 * changing the departure date recomputes the nights from the day difference. The OK button stores
 * the name and dates on the global user, saves it, closes the popup and passes 1 to the callback
 * given at construction. A background tap passes 0 instead.
 */
using System;

using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FechasEstanciaPopup : PopupPage 
    {
        public FontSizeProvider FontSizeProvider { get; set; }

        /// <summary>
        /// Outcome handed to onExit: 1 after OK and 0 after a background tap.
        /// </summary>
        public int Result;
        Action<int> onExit;

        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();        
        public FechasEstanciaPopup(Action<int> action)
        {           
            FontSizeProvider = new FontSizeProvider();
            // The page is its own binding context, and it is set before InitializeComponent so
            // that XAML bindings to FontSizeProvider can resolve when the markup loads.
            this.BindingContext = this;

            InitializeComponent();

            // ctNoches exists only after InitializeComponent has run, so the tap handler is
            // attached here rather than earlier.
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            ctNoches.GestureRecognizers.Add(tapGestureRecognizer);

            ctTexto.Text = AppLocation.GetTextLocation(TextLocationID.FechasEstancia_Texto);
            BtOk.Text = AppLocation.GetTextLocation(TextLocationID.Si);                                  
            // Arrival defaults to today. UpdateDepartureDate below then derives the departure date
            // from whatever night count the markup starts with.
            ctFechaLlegada.Date = DateTime.Today;

            ctEtNombre.Text = AppLocation.GetTextLocation(TextLocationID.Main_Nombre);
            ctNombre.Text = GlobalVars.User.NCliente;

            UpdateDepartureDate();

            onExit = action;
        }

        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (!(sender is Label))
                return;            

            // Each tap on the label adds one night. For example, "2" becomes "3", and the
            // departure date moves to arrival plus three days.
            int noches = int.Parse(this.ctNoches.Text) + 1;
            this.ctNoches.Text = noches.ToString();

            UpdateDepartureDate();
        }     
       
        void UpdateDepartureDate()
        {
            // Departure is always recomputed from the arrival date and the shown nights. For
            // example, arrival on the 10th with "3" nights gives departure on the 13th.
            int noches = int.Parse(this.ctNoches.Text);
            ctFechaSalida.Date = ctFechaLlegada.Date.AddDays(noches);            
        }

        #region Animations handlers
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

        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }
        #endregion

        // ### Methods for supporting animations in your popup page ###      

        // Invoked when a hardware back button is pressed           
        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when a back button is pressed
            return true;
        }

        // Invoked when background is clicked
        protected override bool OnBackgroundClicked()
        {            
            base.OnBackgroundClicked();
            // A background tap reports 0 to the callback without storing anything on the global
            // user.
            Result = 0;
            if (onExit != null)
                onExit(Result);
            return true;
        }

         async void ExitResult(int r)
        {
            Result = r;
            // The popup is awaited off the navigation stack before onExit runs, so the callback
            // sees the page already closed and Result already set.
            await Navigation.PopPopupAsync(true);
            if (onExit != null)
                onExit(Result);
        }


        void ctFechaLlegada_DateSelected(object sender, DateChangedEventArgs e)
        {
            UpdateDepartureDate();
        }

        void ctFechaSalida_DateSelected(object sender, DateChangedEventArgs e)
        {
            TimeSpan ts = ctFechaSalida.Date - ctFechaLlegada.Date;
            // The nights come from the day difference. A departure date before the arrival date
            // is put back to the arrival plus the nights shown, so the count never goes negative.
            if (ts.TotalDays < 0)
            {
                UpdateDepartureDate();
                return;
            }
            // Both pickers hold dates without times, so the difference is a whole number of days.
            // For example, the 10th to the 13th shows 3.
            ctNoches.Text = ts.TotalDays.ToString();

        }

        void BtOk_Clicked(object sender, EventArgs e)
        {           
            // The values are stored and saved before ExitResult closes the popup, so the callback
            // can read the new dates from GlobalVars.User.
            GlobalVars.User.NCliente = ctNombre.Text;
            GlobalVars.User.FechaLlegada = ctFechaLlegada.Date;
            GlobalVars.User.FechaSalida = ctFechaSalida.Date;
            GlobalVars.SaveUser();

            ExitResult(1);
        }
    }
}
