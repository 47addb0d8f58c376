/*
 * Tests the settings page, reached from a new install with AtSettings. Taps repeats a tap and
 * returns the screen printed after the last one. The tests cover font size limits, the privacy
 * page, a hidden menu, clearing stored data, and booking code checks.
 */
using System.IO;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class SettingsTests
    {
        static Phone AtSettings()
        {
            var phone = Phone.Installed();
            phone.Do("answer OK");
            phone.Do("tap BtOk");
            Assert.Contains("[ConfigurationPage]", phone.Do("tap btSettings"));
            return phone;
        }

        static string Taps(Phone phone, string name, int times)
        {
            // Taps the control times-1 times, then once more to return that screen; with times at
            // 1 or less there is still exactly one tap.
            for (int i = 1; i < times; i++) phone.Do("tap " + name);
            return phone.Do("tap " + name);
        }

        [Fact]
        public void SettingsPageOptions()
        {
            using var phone = AtSettings();
            // Six taps on + reach 1.6 and disable it. Twelve taps on - from there reach 0.4 and
            // disable -, which enables + again.
            var screen = Taps(phone, "BtMas", 6);
            Assert.Contains("Font size: 1.6", screen);
            Assert.Contains("Button BtMas: + (disabled)", screen);
            screen = Taps(phone, "BtMenos", 12);
            Assert.Contains("Font size: 0.4", screen);
            Assert.Contains("Button BtMenos: - (disabled)", screen);
            Assert.DoesNotContain("BtMas: + (disabled)", screen);

            screen = phone.Do("tap BtLOPD");
            Assert.Contains("[LOPDPage]", screen);
            Assert.Contains("hotel1/LOPD/LOPD_ING.html", screen);
            // The privacy page opened from settings has no accept button, unlike on the first run.
            Assert.DoesNotContain("BtCheck", screen);
            phone.Do("back");

            // Two taps on etInfo do not reveal BtInfo; the third opens a list titled Truco.
            Assert.DoesNotContain("BtInfo", Taps(phone, "etInfo", 2));
            screen = phone.Do("tap etInfo");
            Assert.Contains("Label ctTitulo: Truco", screen);
            Assert.Contains("[0] 0.Borrar caché imágenes", screen);
            // Choosing item 0 empties the data folder's files directory and shows BtInfo, whose
            // text still reports the 0.40 multiplier set above.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(phone.Data, "files")));
            Assert.Contains("Button BtInfo: Mobile information", phone.Do("select lstItems 0"));
            Assert.Empty(Directory.GetFiles(Path.Combine(phone.Data, "files")));
            Assert.Contains("Font Multiplier:0.40", phone.Do("tap BtInfo"));
            phone.Do("back");

            // Three taps on etCod change the page title to the version text.
            Assert.Contains("[ConfigurationPage] Title: **Version", Taps(phone, "etCod", 3));
            Assert.Contains("[UserValidationPage]", phone.Do("tap BtCargarUser"));
        }

        [Fact]
        public void RestartClearsStoredData()
        {
            string data;
            using (var phone = AtSettings())
            {
                data = phone.Data;
                // BtBorrarKeys asks Yes or No; Yes removes the stored Usuario key and announces
                // the app is leaving.
                Assert.Contains("buttons: Yes | No", phone.Do("tap BtBorrarKeys"));
                Assert.Contains("alert: App: The app will now go to the system", phone.Do("answer Yes"));
                Assert.DoesNotContain("<Key>Usuario</Key>", File.ReadAllText(Path.Combine(data, "properties.xml")));
            }
            // The same data folder then starts at the first-time hotel page, as a new install
            // would.
            using (var phone = new Phone(data))
                Assert.Contains("[FirstTimeHotelPage]", phone.Screen);
        }

        [Fact]
        public void BookingCodes()
        {
            using var phone = AtSettings();
            phone.Do("tap BtCargarUser");
            // Each bad code must leave the page on UserValidationPage with a failure alert; after
            // OK the Check button must not be disabled, so the next code can be tried.
            foreach (var (code, message) in new[] {
                ("1001", "must include the middle score -"),
                ("tao", "must include the middle score -"),
                ("a-1001-63", "Hotel code not found"),
                ("1-100163", "must include the middle score -"),
                ("1-1001-64", "Booking code incorrect"),
                ("1-9999-56", "The booking 9999 was not found at Hotel Sol Demo") })
            {
                phone.Do("type TxCodigo " + code);
                var screen = phone.Do("tap BtCheck");
                Assert.Contains("[UserValidationPage]", screen);
                Assert.Contains("alert: Failure: ", screen);
                Assert.Contains(message, screen);
                Assert.DoesNotContain("Check (disabled)", phone.Do("answer OK"));
            }
            phone.Do("type TxCodigo 1-1002-14");
            var main = phone.Do("tap BtCheck");
            Assert.Contains("[MainPage]", main);
            Assert.Contains("Label TxNombre: John Smith", main);
            Assert.Contains("Label TxHabitacion: Individual", main);

            // The accepted code is then shown in settings, and BtCargarUser can be opened again
            // and left with back.
            Assert.Contains("Label etCod: Booking Code: 1-1002-14", phone.Do("tap btSettings"));
            Assert.Contains("[UserValidationPage]", phone.Do("tap BtCargarUser"));
            Assert.Contains("[ConfigurationPage]", phone.Do("back"));
        }
    }
}
