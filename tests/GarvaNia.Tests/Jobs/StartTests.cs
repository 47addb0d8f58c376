/*
 * Walks a new install through hotel choice, language, and the privacy page to the welcome text. It
 * then starts the same data folder again, which opens the dates popup and then MainPage.
 */
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class StartTests
    {
        [Fact]
        public void FirstRunThenNextStart()
        {
            string data;
            using (var phone = new Phone())
            {
                data = phone.Data;
                Assert.Contains("[FirstTimeHotelPage]", phone.Screen);
                Assert.Contains("Hotel Sol Demo", phone.Screen);

                // Choosing a hotel leads to the first-time page in Spanish; the English flag
                // switches the button text.
                var screen = phone.Do("select lstHoteles 0");
                Assert.Contains("[FirstTimePage]", screen);
                Assert.Contains("Button BtCheck: Entrar", screen);
                Assert.Contains("Button BtCheck: Enter", phone.Do("tap ImgIngles"));

                screen = phone.Do("tap BtCheck");
                Assert.Contains("[LOPDPage]", screen);
                Assert.Contains("hotel1/LOPD/LOPD_ING.html", screen);
                Assert.Contains("Button BtCheck: I accept the Privacy Policy", screen);

                // Accepting the privacy policy ends the first run with the welcome text.
                screen = phone.Do("tap BtCheck");
                Assert.Contains("Welcome to Hotel Sol Demo", screen);
            }

            using (var phone = new Phone(data))
            {
                Assert.Contains("[FechasEstanciaPopup]", phone.Screen);
                var screen = phone.Do("tap BtOk");
                Assert.Contains("[MainPage]", screen);
                Assert.Contains("Label TxHotel: Hotel Sol Demo", screen);
                Assert.Contains("Label EtNombre: Name:", screen);
            }
        }
    }
}
