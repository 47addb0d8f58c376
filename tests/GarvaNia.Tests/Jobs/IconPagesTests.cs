/*
 * Opens the main page's icons on installed phones and checks where each one leads. The
 * destinations are storage lists with sub-menus and detail pages, web links sent to the device
 * browser or to an in-app web view, a PDF viewer, and an activities list refreshed from the
 * server. They also include a weather popup and place lists sorted by distance from the device or
 * from the hotel. Screens come back as text dumps, from which list rows are picked out.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GarvaNia.Tests.Jobs
{
    [Collection("Phone")]
    public class IconPagesTests
    {
        // Answers the start notices and accepts FechasEstanciaPopup (today to today+2).
        static Phone Ready(Phone p)
        {
            while (p.Screen.Contains("buttons: OK" + Environment.NewLine)) p.Do("answer OK");
            Assert.Contains("[MainPage]", p.Do("tap BtOk"));
            while (p.Screen.Contains("buttons: OK" + Environment.NewLine)) p.Do("answer OK");
            return p;
        }

        static Phone Hotel2()
        {
            var p = new Phone();
            p.Do("select lstHoteles 1");
            p.Do("tap ImgIngles");
            p.Do("tap BtCheck");
            p.Do("tap BtCheck");
            return Ready(p);
        }

        /// <summary>
        /// Keeps lines that start with two spaces and a bracketed index, day headers included.
        /// Lines split on '\n' may keep a trailing '\r', hence the TrimEnd calls.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Where(l => Regex.IsMatch(l, @"^  \[\d+\]")).ToArray();

        [Fact]
        public void ArchivoStorageListSubMenuSingleItemAndBigImage()
        {
            using var p = Ready(Phone.Installed());
            var s = p.Do("tap IconInfo");
            Assert.Contains("[SimpleListViewPage] Title: The hotel", s);
            // Three rows are listed, and the reception entry does not appear among them.
            Assert.Equal(3, Rows(s).Length);
            Assert.Contains("[1] Restaurant", s);
            Assert.DoesNotContain("Recepcion", s);
            s = p.Do("select lstHotel 1");
            Assert.Contains("[ListStringPopup]", s);
            Assert.Contains("[1] Opening hours", s);
            s = p.Do("select lstItems 1");
            Assert.Contains("[HotelDetailPage] Title: Restaurant", s);
            Assert.Contains("html: Breakfast 7:30-10:30", s);
            p.Do("back");
            p.Do("back");
            s = p.Do("tap IconHotel");
            Assert.Contains("[HotelDetailPage] Title: Spa and wellness", s);
            Assert.Contains("Thermal circuit", s);
            p.Do("back");
            s = p.Do("tap Icon41");
            Assert.Contains("[BigImageHeaderDescriptionPage] Title: Trips", s);
            // Row 1 is an external link, opened with the current language code.
            Assert.Contains("device: open https://boattrips.example/?lang=ING", p.Do("select lstNews 1"));
            s = p.Do("select lstNews 0");
            Assert.Contains("[HotelDetailPage] Title: Teide trip", s);
            Assert.Contains("device: map Latitude: 28.27", p.Do("tap IconMaps"));
        }

        [Fact]
        public void WebAsksBrowserAndPdfOpensViewer()
        {
            using var p = Ready(Phone.Installed());
            Assert.Contains("device: browser SystemPreferred http://127.0.0.1:10000/devstoreaccount1/hotel1/LOPD/LOPD_ING.html", p.Do("tap Icon44"));
            var s = p.Do("tap Icon42");
            Assert.Contains("[PdfViewerPage]", s);
            // The viewer reports itself unlicensed and counts one page in the PDF.
            Assert.Contains("SfPdfViewer pdfViewer: unlicensed, 1 pages", s);
        }

        [Fact]
        public void WebInternaOpensWebPage()
        {
            using var p = Hotel2();
            var s = p.Do("tap IconHotel");
            Assert.Contains("[WebPage]", s);
            Assert.Contains("WebView webView: http://127.0.0.1:10000/devstoreaccount1/hotel2/LOPD/LOPD_ING.html", s);
        }

        [Fact]
        public void AnimacionDaysRefreshAndDetail()
        {
            string data;
            // The first phone is disposed before properties.xml is edited, so that the next phone
            // starts from a stale stored activity. The list shows "Old night" until a refresh
            // fetches "Magic night" from the server.
            using (var p = Ready(Phone.Installed())) data = p.Data;
            string props = Path.Combine(data, "properties.xml");
            File.WriteAllText(props, File.ReadAllText(props).Replace("Magic night", "Old night"));
            using var q = new Phone(data);
            if (q.Screen.Contains("[InformationPopup]")) q.Do("outside");
            var s = q.Do("tap IconCalendar");
            Assert.Contains("[AnimacionPage] Title: Activities", s);
            var rows = Rows(s);
            // Three day headers (today and the next two days) sit at the even rows, each followed
            // by one activity.
            Assert.Equal(6, rows.Length);
            for (int i = 0; i < 3; i++)
                Assert.EndsWith(DateTime.Today.AddDays(i).DayOfWeek.ToString(), rows[2 * i].TrimEnd());
            Assert.Contains("Aquagym | Piscina, 11:00", rows[1]);
            Assert.Contains("Old night", rows[3]);
            s = q.Do("refresh lstNews");
            Assert.Contains("Magic night | Teatro, 21:30", Rows(s)[3]);
            s = q.Do("select lstNews 3");
            Assert.Contains("[ItemDetailPage] Title: Magic night", s);
            Assert.Contains("etTexto: Magic show for the whole family.", s);
        }

        [Fact]
        public void ElTiempoPopupOpensAndCloses()
        {
            using var p = Ready(Phone.Installed());
            var s = p.Do("tap Icon43");
            Assert.Contains("[ElTiempoPopup]", s);
            Assert.Contains("html: Celsius Farenheit", s);
            Assert.Contains("[MainPage]", p.Do("outside"));
        }

        [Fact]
        public void PlayasByDistanceFromDeviceOrHotel()
        {
            using var p = Ready(Phone.Installed("28.50,-16.18"));
            p.Do("tap IconPlaya");
            var s = p.Do("answer OK");
            Assert.Contains("Title: 2 Beaches", s);
            Assert.Contains("ImgGPS: GPS (tap)", s);
            // Distances are measured from the given device position; the GPS icon then switches to
            // the hotel's position, where its own beach is 0.00 km away.
            Assert.Contains("Playa de las Teresitas | 1.11 Km.", Rows(s)[0]);
            s = p.Do("tap ImgGPS");
            Assert.Contains("Using the hotel's location", s);
            Assert.Contains("Playa del Ingles | 0.00 Km.", Rows(s)[0]);
            // Refreshing asks for confirmation before reloading the list.
            Assert.Contains("Do you want to update the list", p.Do("refresh lstNews"));
            var rows = Rows(p.Do("answer Yes"));
            Assert.Equal(2, rows.Length);
            s = p.Do("select lstNews " + Array.FindIndex(rows, r => r.Contains("Teresitas")));
            Assert.Contains("[ItemDetailPage] Title: Playa de las Teresitas", s);
            Assert.DoesNotContain("IconWeb", s);
            Assert.Contains("device: browser SystemPreferred https://youtube.example/teresitas", p.Do("tap IconVideo"));
            Assert.Contains("device: browser SystemPreferred https://tour360.example/teresitas", p.Do("tap Icon360"));
        }

        [Fact]
        public void CulturaWithoutDevicePositionSaysSo()
        {
            using var p = Ready(Phone.Installed());
            p.Do("tap IconCultura");
            var s = p.Do("answer OK");
            Assert.Contains("Title: 11 Culture", s);
            Assert.Contains("Naturaleza | 100.65 Km. | Mount Teide is 3715 m high.", Rows(s)[0]);
            s = p.Do("tap ImgGPS");
            // With no device position, switching to GPS gives an alert, and the icon stays on the
            // hotel's position.
            Assert.Contains("alert: Location: Device location not available", s);
            Assert.Contains("ImgGPS: GPSHotel", s);
        }

        [Fact]
        public void MercadosOneRowPerDayUnderDateHeaders()
        {
            using var p = Hotel2();
            p.Do("tap Icon41");
            var rows = Rows(p.Do("answer OK"));
            // The letters are indexed by DayOfWeek, Sunday being 0. Trace: if today is Sunday,
            // days 0 to 2 give D, L and M, and only L is in "LXVS", so one market day is counted.
            int mercadillos = Enumerable.Range(0, 3).Count(d => "LXVS".Contains("DLMXJVS"[(int)DateTime.Today.AddDays(d).DayOfWeek]));
            // Three day headers plus four other entries plus one row for each market day; the
            // title counts the entries without the headers.
            Assert.Equal(3 + 1 + 3 + mercadillos, rows.Length);
            Assert.Contains($"Title: {4 + mercadillos} Entertainment", p.Screen);
            Assert.Equal(mercadillos, rows.Count(r => r.Contains("Mercadillo de artesania")));
            for (int d = 0; d < 3; d++)
                Assert.Single(rows, r => r.TrimEnd().EndsWith(DateTime.Today.AddDays(d).DayOfWeek.ToString()));
            // An event whose date has passed is not listed.
            Assert.DoesNotContain(rows, r => r.Contains("Feria pasada"));
            string concierto = rows.First(r => r.Contains("Concierto en el puerto"));
            // The concert sits under tomorrow's header.
            Assert.EndsWith(DateTime.Today.AddDays(1).DayOfWeek.ToString(), rows[Array.IndexOf(rows, concierto) - 1].TrimEnd());
            var s = p.Do("select lstNews " + Regex.Match(concierto, @"\[(\d+)\]").Groups[1].Value);
            Assert.Contains("[ItemDetailPage] Title: Concierto en el puerto", s);
            Assert.DoesNotContain("IconWeb", s);
        }
    }
}
