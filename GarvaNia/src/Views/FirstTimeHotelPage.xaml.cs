/*
 * Runs on first use: it downloads ConfiguracionGeneral.xml from the "garvania" container, checks
 * that it deserializes, stores the raw XML under KEYGLOBALCONFIGURATION, and lists one row per
 * entry of Hoteles. Any failure in the download or the parsing shows a localized retry alert and
 * leaves the list empty. Tapping a row records its position as the selected hotel, initializes
 * that hotel and opens FirstTimePage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarvaNia.Views
{
    /// <summary>
    /// Primera página de una instalación nueva: descarga la configuración general, la guarda
    /// para GlobalVars.CargarGlobalConfiguration y lista sus hoteles. Al elegir uno se inicializa
    /// ese hotel y se pasa a FirstTimePage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstTimeHotelPage : ContentPage
    {
        public FontSizeProvider FontSizeProvider { get { return GlobalVars.FontSizeProvider; } }

        public FirstTimeHotelPage()
        {
            BindingContext = this;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The texts are loaded before OnLoad starts, so the error alert in its catch block
            // already has localized strings.
            AppLocation.LoadTextLocation();
            OnLoad();
        }

        private async void OnLoad()
        {
            try
            {
                // The shared AzureStorage connection is set before the download.
                AzureStorage.StorageConnection = AzureStorage.BASICSTORAGECONECTION;
                string data = await AzureStorage.DownloadTextFile(AzureStorage.GetContainer("garvania"), "ConfiguracionGeneral.xml");
                ConfiguracionGeneral configuracion;
                using (TextReader reader = new StringReader(data))
                {
                    // The XML is stored only after it deserializes, so a file that cannot be
                    // parsed is never saved and the catch block reports it.
                    configuracion = (ConfiguracionGeneral)new XmlSerializer(typeof(ConfiguracionGeneral)).Deserialize(reader);
                }
                GlobalVars.StoreKey(TheKeys.KEYGLOBALCONFIGURATION, data);

                var hoteles = new List<HotelItem>();
                for (int i = 0; i < configuracion.Hoteles.Length; i++)
                {
                    var h = configuracion.Hoteles[i];
                    // Index keeps the position in configuracion.Hoteles that OnItemTapped stores.
                    // An ImageName "logo.png" becomes Storage.UrlBase + "garvania/logo.png", while
                    // one starting with "http" is used unchanged.
                    hoteles.Add(new HotelItem
                    {
                        Index = i,
                        Hotel = h.Hotel,
                        Cabecera = h.Hotel.NHotel,
                        ImageName = h.ImageName.StartsWith("http") ? h.ImageName : Storage.UrlBase + "garvania/" + h.ImageName,
                        Idiomas = GlobalVars.ConvertIdiomas(h.Idiomas)
                    });
                }
                lstHoteles.RowHeight = configuracion.ListRowHeight;
                lstHoteles.ItemsSource = hoteles;
            }
            catch (Exception)
            {
                await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
            }
            // The progress indicator is hidden after both success and failure.
            ctProgress.IsVisible = false;
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var hotel = e.Item as HotelItem;
            lstHoteles.SelectedItem = null;
            if (hotel == null)
                return;

            // The chosen position is written to GlobalVars.Configuracion before InitializeHotel is
            // called and before navigating.
            GlobalVars.Configuracion.HotelItemIndexSelected = hotel.Index;
            GlobalVars.InitializeHotel();
            await Navigation.PushAsync(new FirstTimePage());
        }
    }
}
