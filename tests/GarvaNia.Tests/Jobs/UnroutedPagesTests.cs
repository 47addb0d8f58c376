/*
 * Opens pages that have no route with the host's open command and checks what reaches the server.
 * Each check records the GuestServices log length just before an action and reads only from that
 * offset, so only that action's calls are matched. OnMainPage gives every test a fresh install on
 * MainPage, loading a two-guest booking when asked.
 */
using System;
using System.IO;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    /// <summary>Screens with no route, opened with the host's open command.</summary>
    [Collection("Phone")]
    public class UnroutedPagesTests
    {
        /// <summary>
        /// Found once per class by walking up from the test binaries to the folder that holds
        /// GarvaNia.sln.
        /// </summary>
        static readonly string LogFile = FindLog();

        static string FindLog()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GarvaNia.sln"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs/.run/guestservices.log");
        }

        /// <summary>What GuestServices logged since offset: one line per call, "METHOD key=value -> reply".</summary>
        static string Log(long offset = 0)
        {
            // ReadWrite and Delete sharing let the log be read while the server still has it open
            // for writing.
            using var file = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            // An offset past the end is clamped, so that read returns an empty string.
            file.Position = Math.Min(offset, file.Length);
            return new StreamReader(file).ReadToEnd();
        }

        /// <summary>
        /// Taken just before an action so that Log(from) returns only the lines that action wrote.
        /// </summary>
        static long LogEnd() => new FileInfo(LogFile).Length;

        /// <summary>Past FechasEstanciaPopup to MainPage, the guest then identified with booking 1001 (two guests) when asked.</summary>
        static Phone OnMainPage(bool identified = false)
        {
            var phone = Phone.Installed();
            phone.Do("answer OK");
            phone.Do("tap BtOk");
            if (identified)
            {
                phone.Do("tap btSettings");
                phone.Do("tap BtCargarUser");
                phone.Do("type TxCodigo 1-1001-63");
                Assert.Contains("Ana Garcia", phone.Do("tap BtCheck"));
            }
            return phone;
        }

        [Fact]
        public void CardexOfTwoTravellersIsSent()
        {
            using var phone = OnMainPage(true);
            var screen = phone.Do("open CardexPage");
            // The booking has two guests, so a second traveller image shows and the third is
            // empty.
            Assert.Contains("Image pax2: PaxMujer.png", screen);
            Assert.Contains("Image pax3: (none)", screen);
            foreach (var c in new[] { "type ctNombre Ana", "type ctApellido1 Garcia", "date ctFechaNacimiento 1980-05-01", "type ctEMail ana@mail.example",
                "pick ctTipoDoc 1", "pick ctPaisDoc 2", "type ctDNI X123", "date ctFechaExpedicion 2020-01-01", "type ctDireccion Calle 1",
                "type ctCP 35000", "type ctPoblacion Adeje", "pick ctPais 1", "tap pax2", "type ctNombre Luis" })
                phone.Do(c);
            Assert.Contains("Entry ctDireccion: 'Calle 1'", phone.Screen);
            // The second traveller has only a name so far, so sending is refused with a
            // missing-data alert.
            Assert.Contains("alert: Some data is not correct, please correct it: Missing second pax data", phone.Do("tap ctTransmitir"));
            phone.Do("answer OK");
            foreach (var c in new[] { "type ctApellido1 Perez", "date ctFechaNacimiento 1978-03-02", "pick ctSexo 0", "pick ctTipoDoc 1", "type ctDNI Y456", "date ctFechaExpedicion 2019-06-01" })
                phone.Do(c);
            // Picking sex 0 for the second traveller changes that traveller's image.
            Assert.Contains("Image pax2: PaxHombre.png", phone.Screen);
            Assert.Contains("Are you sure you want to send the data?", phone.Do("tap ctTransmitir"));
            Assert.Contains("[HoraLlegadaPopup]", phone.Do("answer Yes, data is correct"));
            phone.Do("time ctHora 09:05");
            long from = LogEnd();
            // BtOk on the arrival time popup sends the cardex and returns to MainPage; the POST
            // line must appear in the log after the recorded offset.
            Assert.Contains("[MainPage]", phone.Do("tap BtOk"));
            Assert.Contains("POST cardex=1|1001|1|9|5 -> OK", Log(from));
            // Reopening the page shows the first traveller's data still filled in.
            Assert.Contains("Entry ctNombre: 'Ana'", phone.Do("open CardexPage"));
        }

        [Fact]
        public void SurveyStarsAndCommentAreSent()
        {
            using var phone = OnMainPage();
            Assert.Contains("Label: Room cleanliness", phone.Do("open EncuestaPage"));
            phone.Do("tap Image#2");
            // Carriage returns are stripped so the multi-line expectation matches whatever line
            // endings the output uses.
            Assert.Contains("Image: star_selected (tap)\nImage: star_outline (tap)\nLabel: Reception service", phone.Do("tap Image#7").Replace("\r", ""));
            phone.Do("type Editor Very clean");
            long from = LogEnd();
            Assert.Contains("alert: Survey: Data sent", phone.Do("tap Enviar"));
            Assert.Contains("POST resultencuesta=1|0|1 -> OK", Log(from));
            Assert.Contains("[MainPage]", phone.Do("answer Thanks"));

            // Stored questions that are no JSON: an error is shown.
            phone.Dispose();
            Phone.Spoil(phone.Data, "encuesta");
            using var again = new Phone(phone.Data);
            Assert.Contains("alert: Error: ", again.Do("open EncuestaPage"));
        }

        [Fact]
        public void FishTankActionsReachTheServer()
        {
            using var phone = OnMainPage();
            Assert.Contains("Button btVuelve: Vuelve", phone.Do("open PeceraPage"));
            long from = LogEnd();
            // Each button sends one GET action; both lines must be in the log written after the
            // offset.
            phone.Do("tap btVen");
            phone.Do("tap btVuelve");
            string log = Log(from);
            Assert.Contains("GET action=1|ven -> ActionResult", log);
            Assert.Contains("GET action=1|vete -> ActionResult", log);
        }

        [Fact]
        public void OfferAcceptedAsksForTheEmailAndThanks()
        {
            using var phone = OnMainPage();
            var screen = phone.Do("open PromocionPage SubGuion.FotosGenerales");
            Assert.Contains("[1] http://127.0.0.1:10000/devstoreaccount1/hotel1/Promo/Oferta_ING.jpg | Offer of the week", screen);
            // Choosing offer 1 asks whether to book it. Answering No stays on PromocionPage
            // without any email, while Book opens an email and shows a thank-you.
            Assert.Contains("alert: : Do you want to book the offer?", phone.Do("select lstNews 1"));
            screen = phone.Do("answer No");
            Assert.DoesNotContain("device: email", screen);
            Assert.Contains("[PromocionPage]", screen);
            phone.Do("select lstNews 1");
            screen = phone.Do("answer Book");
            Assert.Contains("device: email to=recepcion@hotel.example subject=Upgrade Oferta", screen);
            Assert.Contains("alert: : Thank you, you will get a confirmation", screen);
            Assert.Contains("[MainPage]", phone.Do("answer OK"));
        }
    }
}
