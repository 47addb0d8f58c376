/*
 * Loads the booking's events through GlobalVars.CargarEventos, shows them sorted by date and time,
 * and lets the guest change a pending one. A tap offers only the actions that the event allows and
 * asks for confirmation. The new state is then sent with AzureFunction.UpdateEvent. Only after the
 * service accepts it is the event updated, the whole GlobalVars.EventsList stored as JSON under
 * KEYEVENTOS, and the list redrawn. A refusal leaves everything unchanged and shows a retry
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NorviDex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    /// <summary>
    /// Agenda del cliente. Un evento pendiente que puede cancelarse o utilizarse ofrece esas
    /// opciones, y el nuevo estado se envía al hotel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventosPage : ContentPage
    {
        public FontSizeProvider FontSizeProvider { get { return GlobalVars.FontSizeProvider; } }

        public EventosPage()
        {
            // The binding context is set before InitializeComponent, so the XAML bindings to
            // FontSizeProvider resolve against this page as soon as they are created.
            BindingContext = this;
            InitializeComponent();
            GlobalPages.InitializePage(this, true);

            Title = AppLocation.GetTextLocation(TextLocationID.Eventos_Titulo);
            etNoHayDatos.Text = AppLocation.GetTextLocation(TextLocationID.Eventos_NoHayDatos);
            // OnLoad is async void, so the constructor returns before the events arrive; the list
            // stays empty until Mostrar runs.
            OnLoad();
        }

        private async void OnLoad()
        {
            await GlobalVars.CargarEventos(this);
            Mostrar();
        }

        private void Mostrar()
        {
            // A null list counts as empty, so the "no data" label still appears; events are sorted
            // ascending, so the earliest comes first.
            List<Eventos> eventos = (GlobalVars.EventsList ?? new List<Eventos>()).OrderBy(e => e.FechaHora).ToList();
            lstEventos.ItemsSource = eventos;
            etNoHayDatos.IsVisible = eventos.Count == 0;
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var evento = e.Item as Eventos;
            // Clearing the selection removes the highlight and lets the same row be tapped again.
            lstEventos.SelectedItem = null;
            // Only pending events take actions; any other state, or an item that is not an
            // Eventos, ends the tap silently.
            if (evento == null || evento.Estado != (int)EventosEstados.Pendiente)
                return;

            string cancelar = AppLocation.GetTextLocation(TextLocationID.Eventos_Cancelar);
            string utilizar = AppLocation.GetTextLocation(TextLocationID.Eventos_Utilizar);
            var opciones = new List<string>();
            // Only the value 1 enables an action. If neither flag is 1, no sheet is shown.
            if (evento.PuedeCancelarse == 1) opciones.Add(cancelar);
            if (evento.PuedeUtilizarse == 1) opciones.Add(utilizar);
            if (opciones.Count == 0)
                return;

            string si = AppLocation.GetTextLocation(TextLocationID.Si);
            string no = AppLocation.GetTextLocation(TextLocationID.No);
            // The answer is compared by its text. Volver, or any other answer that is not one of
            // the two option texts, reaches the final else and changes nothing.
            string opcion = await DisplayActionSheet(AppLocation.GetTextLocation(TextLocationID.Eventos_Opciones), AppLocation.GetTextLocation(TextLocationID.Eventos_Volver), null, opciones.ToArray());

            EventosEstados nuevoEstado;
            // If both localized labels were equal, this first branch would always win.
            if (opcion == cancelar)
            {
                if (!await DisplayAlert(evento.Concepto, AppLocation.GetTextLocation(TextLocationID.Eventos_SeguroCancelar), si, no))
                    return;
                nuevoEstado = EventosEstados.Cancelado;
            }
            else if (opcion == utilizar)
            {
                if (!await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Eventos_AvisoUtilizar), AppLocation.GetTextLocation(TextLocationID.Eventos_SeguroUtilizar), si, no))
                    return;
                nuevoEstado = EventosEstados.Solucionado;
            }
            else
                return;

            // The service identifies the event by the hotel's internal locator, the booking id and
            // the event's GUID, and receives the state as its int value.
            if (await AzureFunction.UpdateEvent(GlobalVars.Hotel.LocalizadorInternoHotel, GlobalVars.User.IDReserva, evento.GUIDReservaGarvaNia, (int)nuevoEstado))
            {
                evento.Estado = (int)nuevoEstado;
                // The use or cancellation time is the device's local clock, not a value returned
                // by the service.
                evento.FechaHoraUsoCancelacion = DateTime.Now;
                // The whole list is saved again, so the stored copy matches what Mostrar shows
                // right after.
                GlobalVars.StoreKey(TheKeys.KEYEVENTOS, JsonConvert.SerializeObject(GlobalVars.EventsList));
                Mostrar();
            }
            else
            {
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
            }
        }
    }
}
