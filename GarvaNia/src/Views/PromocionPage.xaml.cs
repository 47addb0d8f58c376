/*
 * Shows a list of promotional offers built from the given actions, each paired with a photo loaded
 * from storage, with row heights sharing the list's measured height. Selecting an offer clears the
 * selection and asks for confirmation in the configured language. On acceptance, it optionally
 * emails the user's data, shows a thank-you message and closes the page. Taps routed to the tap
 * handler briefly dim the tapped image.
 */
using GarvaNia.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarvaNia.Models;

namespace GarvaNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromocionPage : ContentPage
    {

        string key;
        public FontSizeProvider FontSizeProvider { get { return GlobalVars.FontSizeProvider; } }
        ObservableCollection<Accion> list;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();


        public PromocionPage(List<Guion_Accion> acciones)
        {
            // The page is its own binding context, so XAML bindings such as FontSizeProvider
            // resolve against this instance.
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);
            var sizeList = lstNews.Measure(0, this.Height).Request;
            double height = sizeList.Height - 80;

            // All offers share the measured list height minus 80. For example, a height of 880
            // with 4 offers gives rows of 200 each; an empty list counts as one offer. The cast
            // truncates any fraction.
            lstNews.RowHeight = (int) (height / Math.Max(1, acciones.Count));

            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            OnLoad(acciones);
        }

        /// <summary>
        /// Gives visual feedback by dropping the tapped image to half opacity for 200 ms. Senders
        /// that are not an Image are ignored.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            
            if (!(sender is Image img))
                return;

            img.Opacity = 0.5;
            await Task.Delay(200);
            img.Opacity = 1;

        }

        /// <summary>
        /// Keeps the order of the incoming actions. The collection is bound only after it is
        /// filled, and the title is localized.
        /// </summary>
        void OnLoad(List<Guion_Accion> acciones)
        {

            list = new ObservableCollection<Accion>();
            foreach (var a in acciones)
            {

             

                Accion acción = new Accion
                {
                    Guion_Accion = a,
                    ImageName = Storage.LoadPromocionPhoto(a.Foto)
                };

                list.Add(acción);

            }
            Title = AppLocation.GetTextLocation(TextLocationID.Promocion_Oferta);
            lstNews.ItemsSource = list;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Accion;
            if (item == null)
                return;

            // Clearing the selection lets the same offer be chosen again, since reselecting an
            // already selected row raises no change.
            lstNews.SelectedItem = null;

            string answerYes = AppLocation.GetTextLocation(TextLocationID.Promocion_Oferta_Si);
            var accepted = await DisplayAlert(null, item.Guion_Accion.TextoConfirmacion.GetText(GlobalVars.Configuracion.IdiomaInt), answerYes, AppLocation.GetTextLocation(TextLocationID.Promocion_Oferta_No));

            if (accepted)
            {
                // An email is sent only when a subject is set. The body is the user data, an HTML
                // line break, then the subject again.
                if (!string.IsNullOrEmpty(item.Guion_Accion.AsuntoEmail))
                {
                    await Tools.SendEmail(item.Guion_Accion.AsuntoEmail,
                                  GlobalVars.GetTextToSendData(GlobalVars.User,true) + "<br/>" + item.Guion_Accion.AsuntoEmail, item.Guion_Accion.Email);
                }
                await DisplayAlert(null, item.Guion_Accion.TextoGracias.GetText(GlobalVars.Configuracion.IdiomaInt), "OK");
                // The page closes only after acceptance; declining leaves it open.
                await Navigation.PopAsync();
            }


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        } 
    }
}
