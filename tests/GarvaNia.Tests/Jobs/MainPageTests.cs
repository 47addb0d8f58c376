/*
 * Tests the main page by driving the app through Phone, which sends text commands to a host
 * process and returns the printed screen. Day builds expected date labels, Stored reads the data
 * folder's properties.xml, and Edit rewrites it by regex. Tests that span two starts close the
 * first Phone at the end of its using block before editing the file. They then open a new Phone on
 * the same folder, which is the app's next start rather than a new install.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class MainPageTests
    {
        /// <summary>
        /// Formats today plus the given number of days with the current UI culture's short date
        /// pattern, so the expected TxEntrada text follows the machine's culture; Day(4) is four
        /// days after today.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);

        static string Stored(string data) => File.ReadAllText(Path.Combine(data, "properties.xml"));

        /// <summary>
        /// Reads the whole file, replaces every regex match, and writes it back; here it is only
        /// called after the using block has quit the phone.
        /// </summary>
        static void Edit(string data, string pattern, string replacement) =>
            File.WriteAllText(Path.Combine(data, "properties.xml"), Regex.Replace(Stored(data), pattern, replacement));

        /// <summary>Installed, the start notice answered and the popup's dates taken: MainPage.</summary>
        static Phone WithDates()
        {
            // A new install first shows a notice that must be answered before the dates popup;
            // tapping BtOk accepts the dates and must reach MainPage.
            var phone = Phone.Installed();
            phone.Do("answer OK");
            Assert.Contains("[MainPage]", phone.Do("tap BtOk"));
            return phone;
        }

        [Fact]
        public void LinkedBookingLoadsWithTodaysActivity()
        {
            string data;
            using (var phone = Phone.Installed())
            {
                data = phone.Data;
                // Before the dates are taken the booking is pending; after BtOk it turns to
                // check-in.
                Assert.Contains("notifications: I1_Pendiente_1", phone.Screen);
                phone.Do("answer OK");
                var screen = phone.Do("tap BtOk");
                Assert.Contains("notifications: I1_CheckIn_1", screen);
                Assert.Contains("Label EtEstadoReserva: Check-In", screen);
                // Opening the calendar stores the *IcAnimacion key, whose absence after the next
                // start is checked below.
                Assert.Contains("[AnimacionPage]", phone.Do("tap IconCalendar"));
                Assert.Contains("\"Key\":\"*IcAnimacion\"", Stored(data));
            }

            // Swaps the stored GUIDApp value for a fixed one, so the next start sees a different
            // GUIDApp than the one it saved.
            Edit(data, "\"GUIDApp\":\"[0-9a-f-]+\"", "\"GUIDApp\":\"3f2504e0-4f89-11d3-9a0c-0305e82c3301\"");
            using (var phone = new Phone(data))
            {
                // On that start an information popup and a booking-updated alert appear, the
                // welcome text does not, and the *IcAnimacion key has been removed.
                Assert.Contains("[InformationPopup]", phone.Screen);
                Assert.Contains("Label etCabecera: Aquagym", phone.Screen);
                Assert.Contains("alert: Sunrise Resorts: Booking updated", phone.Screen);
                Assert.DoesNotContain("Welcome to Hotel Sol Demo", phone.Screen);
                Assert.DoesNotContain("\"Key\":\"*IcAnimacion\"", Stored(data));
                phone.Do("answer OK");
                Assert.Contains("[ItemDetailPage] Title: Aquagym", phone.Do("tap ctContenido"));

                // Going back from the detail page lands on MainPage, whose labels show the booking
                // with a stay from today to four days later.
                var screen = phone.Do("back");
                Assert.Contains("Label TxHotel: Hotel Sol Demo", screen);
                Assert.Contains("Label TxNombre: John Smith", screen);
                Assert.Contains("Label TxHabitacion: Individual", screen);
                Assert.Contains($"Label TxEntrada: {Day(0)} - {Day(4)}", screen);
                Assert.Contains("Label TxRegimen: Alojamiento y desayuno", screen);
                Assert.Contains("Label EtEstadoReserva: Check-In", screen);
            }
        }

        [Fact]
        public void DepartureGoneIsCheckOutUntilFifteenDaysPass()
        {
            using var phone = WithDates();
            phone.Do("tap TxEntrada");
            // An arrival five days back gives check-out; an arrival twenty days back falls back to
            // pending, with no "Check-" status at all.
            phone.Do($"date ctFechaLlegada {DateTime.Today.AddDays(-5):yyyy-MM-dd}");
            var screen = phone.Do("tap BtOk");
            Assert.Contains("notifications: I1_CheckOut_1", screen);
            Assert.Contains("Label EtEstadoReserva: Check-Out", screen);

            phone.Do("tap TxEntrada");
            phone.Do($"date ctFechaLlegada {DateTime.Today.AddDays(-20):yyyy-MM-dd}");
            screen = phone.Do("tap BtOk");
            Assert.Contains("notifications: I1_Pendiente_1", screen);
            Assert.DoesNotContain("Check-", screen);
        }

        [Fact]
        public void StartTextFixedEachStartStartTextOnce()
        {
            string data;
            using (var phone = new Phone())
            {
                data = phone.Data;
                // Picks the second hotel in English; the two BtCheck taps pass the first-time page
                // and the privacy page.
                phone.Do("select lstHoteles 1");
                phone.Do("tap ImgIngles");
                phone.Do("tap BtCheck");
                var screen = phone.Do("tap BtCheck");
                Assert.Contains("alert: Info: Pool closed for maintenance until 12:00", screen);
                Assert.Contains("Welcome to Hotel Mar Demo", screen);
            }
            // On the next start the info alert shows again but the welcome text does not.
            using (var phone = new Phone(data))
            {
                Assert.Contains("alert: Info: Pool closed for maintenance until 12:00", phone.Screen);
                Assert.DoesNotContain("Welcome to Hotel Mar Demo", phone.Screen);
            }
        }

        [Fact]
        public void LockedIconAndFutureStartDateLock()
        {
            string data;
            using (var phone = WithDates())
            {
                data = phone.Data;
                // Before the date change, tapping the games icon shows a locked alert that has to
                // be answered.
                Assert.Contains("alert: : Games open after check-in", phone.Do("tap IconJuegos"));
                phone.Do("answer OK");
            }

            // The pattern matches the escaped "&gt;" because the start date sits inside escaped
            // text in properties.xml; it moves the start year far into the future.
            Edit(data, "AppStartDate&gt;[0-9-]+T", "AppStartDate&gt;2099-01-01T");
            using (var phone = new Phone(data))
            {
                Assert.Contains("alert: Info: The app will be available soon", phone.Screen);
                phone.Do("answer OK");
                // With that start date the tap shows no alert and stays on MainPage, and no
                // Usuario key is stored.
                var screen = phone.Do("tap IconJuegos");
                Assert.Contains("[MainPage]", screen);
                Assert.DoesNotContain("alert:", screen);
                Assert.DoesNotContain("<Key>Usuario</Key>", Stored(data));
            }
        }

        [Fact]
        public void DatesPopupThenOccupantPicksName()
        {
            using var phone = Phone.Installed();
            phone.Do("answer OK");
            // Tapping the nights label shows a departure three days after today; picking five days
            // after today makes the nights label 5.
            Assert.Contains($"DatePicker ctFechaSalida: {DateTime.Today.AddDays(3):yyyy-MM-dd}", phone.Do("tap ctNoches"));
            Assert.Contains("Label ctNoches: 5", phone.Do($"date ctFechaSalida {DateTime.Today.AddDays(5):yyyy-MM-dd}"));
            phone.Do("type ctNombre Pepe Lopez");
            var screen = phone.Do("tap BtOk");
            Assert.Contains("[MainPage]", screen);
            Assert.Contains("Label TxNombre: Pepe Lopez", screen);
            Assert.Contains($"Label TxEntrada: {Day(0)} - {Day(5)}", screen);
            // With a typed name there is no room label, and tapping the name opens no occupant
            // list.
            Assert.DoesNotContain("EtHabitacion", screen);
            Assert.DoesNotContain("[ListStringPopup]", phone.Do("tap TxNombre"));

            phone.Do("tap btSettings");
            // Loading a booking code replaces the typed name. Tapping the name then opens an
            // occupant list, and choosing item 1 makes that occupant the shown name.
            phone.Do("tap BtCargarUser");
            phone.Do("type TxCodigo 1-1001-63");
            Assert.Contains("Label TxNombre: Ana Garcia", phone.Do("tap BtCheck"));
            screen = phone.Do("tap TxNombre");
            Assert.Contains("[ListStringPopup]", screen);
            Assert.Contains("[1] Luis Perez", screen);
            Assert.Contains("Label TxNombre: Luis Perez", phone.Do("select lstItems 1"));
        }
    }
}
