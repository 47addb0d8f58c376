/*
 * Drives an installed phone through the contact and agenda pages. Contact rows pass dialer, e-mail
 * and messaging requests on to the device, and the printer row passes nothing on. Agenda events
 * change state when they are cancelled or used, and a second phone with the same booking sees the
 * new states, so the states are kept by the hotel's server and not on the phone.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class ContactAgendaTests
    {
        /// <summary>
        /// Answers the start notice, then taps BtOk and asserts that the main page is shown; each
        /// test builds on the screen this leaves.
        /// </summary>
        static Phone AtMain()
        {
            var phone = Phone.Installed();
            phone.Do("answer OK");
            Assert.Contains("[MainPage]", phone.Do("tap BtOk"));
            return phone;
        }

        /// <summary>
        /// Loads a guest by code from the settings page; the asserted name confirms the booking
        /// that the agenda lists events for.
        /// </summary>
        static void Identify(Phone phone)
        {
            phone.Do("tap btSettings");
            phone.Do("tap BtCargarUser");
            phone.Do("type TxCodigo 1-1001-63");
            Assert.Contains("Label TxNombre: Ana Garcia", phone.Do("tap BtCheck"));
        }

        [Fact]
        public void ContactRowsHandTheRequestToTheDevice()
        {
            using var phone = AtMain();
            // An icon of the main page is tapped by the path of its image in the phone's data
            // folder.
            var screen = phone.Do($"tap {phone.Data}/files/1_Contacto.png");
            Assert.Contains("[ContactarPage] Title: Contact", screen);
            Assert.Contains("[0] Reception WhatsApp | IconoWhatsapp | Answer within minutes", screen);
            Assert.Contains("whatsapp: 34600000001 Nombre: .\\nEstancia: ", phone.Do("tap IconoWhatsapp"));
            Assert.Contains("device: dialer +34928000001", phone.Do("tap IconoContacto"));
            Assert.Contains("device: email to=recepcion@hotel1.example subject=E-mail format=Html body=Nombre: .<br/>Estancia: ", phone.Do("tap Email"));
            // The printer row raises no request to the device.
            Assert.DoesNotContain("device:", phone.Do("tap impresora"));
        }

        // Where the row of an event is, and its icon (its state).
        static (string index, string icono) Evento(string screen, string concepto)
        {
            // Trace: the row "[2] EventoPendiente.png | 21:00 | Cena tematica" gives ("2",
            // "EventoPendiente.png"). Only single-digit row indexes match the pattern.
            var m = Regex.Match(screen, @"\[(\d)\] (\S+) \| [^|]+\| " + concepto);
            Assert.True(m.Success, concepto);
            return (m.Groups[1].Value, m.Groups[2].Value);
        }

        [Fact]
        public void AgendaCancelAndUse()
        {
            using var phone = AtMain();
            string agenda = $"tap {phone.Data}/files/1_Agenda.png";
            // Before a guest is identified, the agenda has no events.
            Assert.Contains("Label etNoHayDatos: There is no data in the agenda", phone.Do(agenda));
            phone.Do("back");
            Identify(phone);
            var screen = phone.Do(agenda);
            Assert.Contains("ListView lstEventos: 5 rows", screen);
            Assert.DoesNotContain("etNoHayDatos", screen);
            Assert.Equal(("0", "EventoCancel.png"), Evento(screen, "Coctel de bienvenida"));
            Assert.Equal(("4", "EventoInfo.png"), Evento(screen, "Salida tardia hasta las 14:00"));
            // The informational event at row 4 offers no actions.
            Assert.DoesNotContain("action sheet", phone.Do("select lstEventos 4"));

            // Pending on the fresh servers that the README's test command starts.
            var (cena, estado) = Evento(screen, "Cena tematica");
            var (masaje, usado) = Evento(screen, "Masaje 30 min");
            Assert.Equal(("EventoPendiente.png", "EventoPendiente.png"), (estado, usado));
            Assert.Contains("buttons: Cancel this booking | Go back", phone.Do("select lstEventos " + cena));
            // Cancelling asks for confirmation. Answering No keeps the event pending; the second
            // attempt, answered Yes, cancels it.
            Assert.Contains("alert: Cena tematica: ", phone.Do("answer Cancel this booking"));
            Assert.Equal("EventoPendiente.png", Evento(phone.Do("answer No"), "Cena tematica").icono);
            phone.Do("select lstEventos " + cena);
            phone.Do("answer Cancel this booking");
            Assert.Equal("EventoCancel.png", Evento(phone.Do("answer Yes"), "Cena tematica").icono);
            Assert.Contains("buttons: Cancel this booking | Use now | Go back", phone.Do("select lstEventos " + masaje));
            // Using a booking warns that it is spent, and Yes marks it as seen.
            Assert.Contains("you will not be able to use it again", phone.Do("answer Use now"));
            Assert.Equal("EventoVisto.png", Evento(phone.Do("answer Yes"), "Masaje 30 min").icono);

            // The hotel keeps the new states: another phone with the booking shows them.
            using var other = AtMain();
            Identify(other);
            screen = other.Do($"tap {other.Data}/files/1_Agenda.png");
            Assert.Equal("EventoCancel.png", Evento(screen, "Cena tematica").icono);
            Assert.Equal("EventoVisto.png", Evento(screen, "Masaje 30 min").icono);
            // A booking that has been used offers no further actions.
            Assert.DoesNotContain("action sheet", other.Do("select lstEventos " + masaje));
        }
    }
}
