/*
 * Holds the app's shared static state (hotel, script, user, configuration, usage records, events)
 * and the helpers that load, persist and convert it. Persistence goes through
 * Application.Current.Properties via the key helpers, with JSON for most objects and XML for the
 * script and the global configuration. InitializeHotel picks the hotel from the stored global
 * configuration and sets the storage connection, and the Azure loaders read Hotel, so it runs
 * before them. CargarArchivosAzure downloads the script and its text files into Configuracion when
 * a reload is due. ProcesarArchivosAzure then turns that cached text into Guion, ArchivosTexto,
 * Contactar and Animacion. Usage records collect in UsoApp, are persisted locally and are uploaded
 * by EnviarUsoApp.
 */
using NorviDex;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarvaNia
{
    public static class GlobalVars
    {
        public const string AppTitle = "Sample Inn";

        public const string VERSIONNUMBER = "5";
        public const int VersionAppNumber = 1;
        public const string VersionApp = "10/03/2022";

        /// <summary>
        /// Lookup table of 23 two-character codes; DevolverCodigoSeguridad picks one entry using a
        /// checksum of the reservation id.
        /// </summary>
        public static string[] DCReserva = { "05", "90", "77", "43", "96", "95", "88", "21", "20", "15", "75", "66", "63", "44", "69", "89", "56", "16", "97", "14", "35", "41", "58" };
        //
        // 0 1 2 3 4 5 6 7
        //"D", "L", "M", "X", "J", "V", "S";
        //
        public static string DiasSemana = "DLMXJVS";
        /// <summary>
        /// Builds "Version:" followed by VersionAppNumber, a hyphen and VersionApp.
        /// </summary>
        public static string GetFullVersionString
        {
            get { return "Version:" + VersionAppNumber.ToString() + "-" + VersionApp; }
        }

        /// <summary>
        /// Same language codes that ConvertIdiomas recognises when it parses a hotel's
        /// comma-separated language list.
        /// </summary>
        public static readonly string[] SufijoIdiomas = { "ESP", "ING", "ALE", "FRA" };

        public static Hotel Hotel;
        public static Guion Guion;
        public static Models.Cultural Cultural;
        /// <summary>
        /// Starts as an empty Usuario and is replaced by GetUserData, CargarUser or CreateUser.
        /// </summary>
        public static Usuario User = new Usuario();

        /// <summary>
        /// Local copy is restored from and saved under KEYULTIMAACTUALIZACION, and the server copy
        /// below uses its own key. InitializeHotel creates a fresh instance for either one that was
        /// never stored.
        /// </summary>
        public static UltimaActualizacion UltimaActualizacion;
        public static UltimaActualizacion UltimaActualizacionServer;

        /// <summary>
        /// saveCulture
        /// </summary>
        public static CultureInfo SaveCulture = new CultureInfo("en-US");
        // Para CSV

        public static string FIELDSEPARATOR = "|";
        /// <summary>
        /// Char form of FIELDSEPARATOR, holding the same separator.
        /// </summary>
        public static char FIELDSEPARATOR_Char = '|';
        public static string ROWSEPARATOR = "ø";
        /// <summary>
        /// Char form of ROWSEPARATOR, holding the same separator.
        /// </summary>
        public static char ROWSEPARATOR_Char = 'ø';

        public static bool ReloadUserAtMain;
        public static bool MostrarPecera;

        /// <summary>
        /// While set, SaveConfiguration writes nothing.
        /// </summary>
        public static bool AppLocked;

        /// <summary>
        /// Replaced as a whole by CheckConfiguration when a stored copy parses, and written back by
        /// SaveConfiguration.
        /// </summary>
        public static Configuration Configuracion = new Configuration();
        public static SoftVars SoftVars = new SoftVars();

        /// <summary>
        /// IsGarroVio below always returns the opposite of this flag.
        /// </summary>
        public static bool IsCalveRix = false;

        /// <summary>
        /// Filled by ProcesarArchivosAzure and keyed by each storage file name, lower-cased up to
        /// its first dot.
        /// </summary>
        public static Dictionary<string, PaginaTipo1> ArchivosTexto;

        public static ContactarJsonParent Contactar;

        public static List<AnimacionItem> Animacion;

        /// <summary>
        /// Pending usage records: AddUsoApp appends to them, TheKeys.StoreUsoApp persists them, and
        /// EnviarUsoApp removes the ones it uploaded.
        /// </summary>
        public static List<UsoApp> UsoApp = new List<UsoApp>();
        public static List<Eventos> EventsList = new List<Eventos>();

        /// <summary>
        /// Reads through to Configuracion, so it follows any replacement of that object.
        /// </summary>
        public static Idiomas Idioma
        {
            get
            {
                return Configuracion.Idioma;
            }
        }

        public static bool IsGarroVio
        {
            get
            {
                return !IsCalveRix;
            }
        }

        /// <summary>
        /// FontSizeProvider stays null until this is called.
        /// </summary>
        public static void CreateFontProvider()
        {
            FontSizeProvider = new FontSizeProvider();
        }

        public static FontSizeProvider FontSizeProvider;

        /// <summary>
        /// Uses the Properties cache when it holds events. Otherwise it fetches them for the
        /// current hotel and reservation, caches the JSON and sets EventsList.
        /// </summary>
        public static async Task CargarEventos(Page page)
        {
            string key = TheKeys.KEYEVENTOS;
            string data = null; 

            if (!GlobalVars.IsKeyStored(key))
            {
                // Needs Hotel and User.IDReserva set, so InitializeHotel and a user load come
                // first.
                var eventos = await AzureFunction.GetEvents(Hotel.LocalizadorInternoHotel, GlobalVars.User.IDReserva);

                data = JsonConvert.SerializeObject(eventos.List);

                // Cached so later calls skip the remote fetch.
                await GlobalVars.StoreKeyAsync(key, data);

                GlobalVars.EventsList = eventos.List;
            }
            else
            {
                data = GlobalVars.GetKey(key);

                try
                {
                    GlobalVars.EventsList = JsonConvert.DeserializeObject<List<Eventos>>(data);
                }
                catch (Exception ex)
                {
                    // A cache that fails to parse is dropped, so the next call fetches fresh data;
                    // EventsList keeps its previous value.
                    GlobalVars.RemoveKey(key);
                    await page.DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Sums each character code times ten times its position, then takes that sum modulo the
        /// table length, so the first character always adds zero. Example "AB": 'A'·0 + 'B'(66)·10
        /// = 660, and 660 % 23 = 16, so entry 16 is returned. An empty id gives entry 0.
        /// </summary>
        public static string DevolverCodigoSeguridad(string idReserva)
        {
            long suma = 0;

            for (int index = 0; index < idReserva.Length; index++)
            {
                char c = idReserva[index];
                suma += (long)c * (index * 10);
            }

            return DCReserva[suma % DCReserva.Length];
        }

        /// <summary>
        /// Records a usage key with the current local time and persists the list; null or empty
        /// keys are ignored. Unless force is set, nothing is recorded while a script is loaded and
        /// either the script or the hotel has SendAppData off. Before any script loads, keys are
        /// always recorded.
        /// </summary>
        public static void AddUsoApp(string key, bool force = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (!force) // Se añade directamente o no.
            {
                if (Guion != null)
                {
                    if (Guion.SendAppData == false || Hotel.SendAppData == false)
                    {
                        return;
                    }
                }
            }

            var usoApp = new UsoApp() { Key = key, Time = DateTime.Now };

            UsoApp.Add(usoApp);

                TheKeys.StoreUsoApp();
        }

        /// <summary>
        /// Formats with the short date pattern of the current UI culture, so the output differs by
        /// device language.
        /// </summary>
        public static string DateToString(DateTime date) // Devuelve formato user
        {
            return date.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);

        }

        /// <summary>
        /// Turns both null and empty into null and returns any other string as is.
        /// </summary>
        public static string NullIfEmpty(string t)
        {
            if (string.IsNullOrEmpty(t))
            {
                return null;
            }
            else
            {
                return t;
            }
        }

        /// <summary>
        /// The key helpers below all work on Application.Current.Properties, a per-app dictionary
        /// that SavePropertiesAsync persists.
        /// </summary>
        public static bool IsKeyStored(string key)
        {
            return Application.Current.Properties.ContainsKey(key);
        }

        /// <summary>
        /// Casts the stored object to string. The key is not checked here, so callers test
        /// IsKeyStored first.
        /// </summary>
        public static string GetKey(string key)
        {
            return (string)Application.Current.Properties[key];
        }

        public static void RemoveKey(string key)
        {
            if (IsKeyStored(key))
            {
                Application.Current.Properties.Remove(key);
                // The save is started but not awaited, so it may still be running when the method
                // returns.
                Application.Current.SavePropertiesAsync();
            }
        }

        /// <summary>
        /// Same write as StoreKeyAsync, but without awaiting the save; the async form is for
        /// callers that must wait for the data to be persisted.
        /// </summary>
        public static void StoreKey(string key, string data)
        {
            Application.Current.Properties[key] = data;
            Application.Current.SavePropertiesAsync();
        }

        public static async Task StoreKeyAsync(string key, string data)
        {
            Application.Current.Properties[key] = data;
            await Application.Current.SavePropertiesAsync();
        }
        /// <summary>
        /// Blocks on SecureStorage. If that throws, it falls back to the plain Properties value
        /// that StoreSecureKey writes when secure storage fails.
        /// </summary>
        public static string GetSecureKey(string key)
        {
            try
            {
                return SecureStorage.GetAsync(key).Result;
            }
            catch (Exception ex)
            {
                return GetKey(key);
            }
        }

        public static void RemoveSecureKey(string key)
        {
            SecureStorage.Remove(key);
        }
        /// <summary>
        /// When SecureStorage throws, the value goes to plain Properties through StoreKey.
        /// </summary>
        public static async void StoreSecureKey(string key, string data)
        {
            try
            {
                await SecureStorage.SetAsync(key, data);
            }catch(Exception ex)
            {
                StoreKey(key, data);
            }
        }

        /// <summary>
        /// Returns true only when a stored user exists and parses to a non-null object; otherwise
        /// User is left untouched. A missing reservation id becomes "0".
        /// </summary>
        public static bool GetUserData()
        {
            if (IsKeyStored(TheKeys.KEYUSUARIO))
            {
                string data = GetKey(TheKeys.KEYUSUARIO);
                try
                {
                    var usuario = JsonConvert.DeserializeObject<Usuario>(data);
                    if (usuario == null) return false;
                    if (usuario.IDReserva == null) usuario.IDReserva = "0";
                    User = usuario;
                } catch (Exception)
                {
                    return false;
                }
                
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Reads the XML stored under KEYGLOBALCONFIGURATION, which must already be stored because
        /// GetKey does not check.
        /// </summary>
        public static ConfiguracionGeneral CargarGlobalConfiguration()
        {
            string data = GetKey(TheKeys.KEYGLOBALCONFIGURATION);

            XmlSerializer ser = new XmlSerializer(typeof(ConfiguracionGeneral));
            using (TextReader reader = new StringReader(data))
            {
                return (ConfiguracionGeneral)ser.Deserialize(reader);
            }
        }

        /// <summary>
        /// Maps each comma-separated code to its Idiomas value and keeps its position. Unrecognised
        /// entries, including ones with spaces such as " ING", stay at the int default 0. Example:
        /// "ESP,FRA" gives { (int)Castellano, (int)Frances }.
        /// </summary>
        public static int[] ConvertIdiomas(string idiomas)
        {
            var p = idiomas.Split(',');

            var idiomasint = new int[p.Length];

            int spot = 0;
            foreach (string s in p)
            {
                if (s == "ESP") { idiomasint[spot] = (int)Idiomas.Castellano; }
                if (s == "ING") { idiomasint[spot] = (int)Idiomas.Ingles; }
                if (s == "ALE") { idiomasint[spot] = (int)Idiomas.Aleman; }
                if (s == "FRA") { idiomasint[spot] = (int)Idiomas.Frances; }
                spot++;
            }
            return idiomasint;
        }

        /// <summary>
        /// Takes the hotel entry at Configuracion.HotelItemIndexSelected. It then sets storage
        /// paths from Storage.UrlBase, fills empty colours from their counterparts, parses the
        /// languages, and assigns the legal-text template, the fixed connection string and the
        /// function URL.
        /// </summary>
        static void GetHotelDataFromGlobalConfig()
        {
            var configuracionGeneral = CargarGlobalConfiguration();

            Hotel = configuracionGeneral.Hoteles[Configuracion.HotelItemIndexSelected].Hotel;

            Hotel.GarvaNiaContainerName = "garvania";
            Hotel.PathGarvaNiaStorage = Storage.UrlBase + "garvania";
            Hotel.PathStorage = Storage.UrlBase + Hotel.ContainerName;

            // These fallbacks run before InitializeHotel passes the colours to Color.FromHex.
            if (string.IsNullOrEmpty(Hotel.BackGroundMainPageColor))
            {
                Hotel.BackGroundMainPageColor = Hotel.BackGroundPrimaryColor;
            }

            if (string.IsNullOrEmpty(Hotel.LabelPrimaryColor))
            {
                Hotel.LabelPrimaryColor = Hotel.LabelHeaderColor;
            }

            if (string.IsNullOrEmpty(Hotel.BackGroundPagesColor))
            {
                Hotel.BackGroundPagesColor = Hotel.BackGroundPrimaryColor;
            }

            Hotel.Idiomas = ConvertIdiomas(configuracionGeneral.Hoteles[Configuracion.HotelItemIndexSelected].Idiomas);
            // The XXX placeholder is what GetStringWithLanguaje replaces with the language suffix,
            // for example LOPD_ING.html for ING.
            Hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            Hotel.AzureBlobCadenaConexion1 = AzureStorage.BASICSTORAGECONECTION;

            Hotel.PathFunctionGarvaNia = AzureFunction.GARVANIA_FUNCTION_URL;
        }

        /// <summary>
        /// Loads texts and hotel data first, so the colour fallbacks are in place before the
        /// resources are set. It then sets the storage connection used by later AzureStorage calls,
        /// restores both update stamps (fresh ones when missing), and finally reloads the stored
        /// usage records.
        /// </summary>
        public static void InitializeHotel()
        {
            AppLocation.LoadTextLocation();

            GetHotelDataFromGlobalConfig();

            // Empty function paths become null, so later code sees null rather than an empty
            // string.
            if (Hotel.PathFunction == "") Hotel.PathFunction = null;

            if (Hotel.PathFunctionGarvaNia == "") Hotel.PathFunctionGarvaNia = null;

            // Publishes fonts and colours as application-wide resources, which pages reference by
            // key.
            Application.Current.Resources["TitularFont"] = Hotel.TitularFont;
            Application.Current.Resources["TextoLightFont"] = Hotel.TextoLightFont;

            Application.Current.Resources["BackGroundPrimaryColor"] = Color.FromHex(Hotel.BackGroundPrimaryColor);
            Application.Current.Resources["LabelPrimaryColor"] = Color.FromHex(Hotel.LabelPrimaryColor);

            Application.Current.Resources["BackGroundPages"] = Color.FromHex(Hotel.BackGroundPagesColor);
            Application.Current.Resources["BackGroundMainPage"] = Color.FromHex(Hotel.BackGroundMainPageColor);
            Application.Current.Resources["LabelHeaderColor"] = Color.FromHex(Hotel.LabelHeaderColor);
            Application.Current.Resources["LabelDescriptionColor"] = Color.FromHex(Hotel.LabelDescriptionColor);
            Application.Current.Resources["LabelMainPageColor"] = Color.FromHex(Hotel.LabelMainPageColor);
            Application.Current.Resources["TextMainPageColor"] = Color.FromHex(Hotel.TextMainPageColor);

            Application.Current.Resources["SimpleListViewPageBackGroundColor"] = Color.FromHex(Hotel.SimpleListViewPageBackGroundColor);
            Application.Current.Resources["SimpleListViewPageTextColor"] = Color.FromHex(Hotel.SimpleListViewPageTextColor);
            Application.Current.Resources["HotelDetailPageBackGroundColor"] = Color.FromHex(Hotel.HotelDetailPageBackGroundColor);
            Application.Current.Resources["BigImageHeaderPageBackGroundColor"] = Color.FromHex(Hotel.BigImageHeaderPageBackGroundColor);
            Application.Current.Resources["BigImageHeaderPageTextColor"] = Color.FromHex(Hotel.BigImageHeaderPageTextColor);
            
            AzureStorage.StorageConnection = Hotel.AzureBlobCadenaConexion1;
            if (IsKeyStored(TheKeys.KEYULTIMAACTUALIZACION))
            {
                UltimaActualizacion = JsonConvert.DeserializeObject<UltimaActualizacion>(GetKey(TheKeys.KEYULTIMAACTUALIZACION));
            }
            else
            {
                UltimaActualizacion = new UltimaActualizacion();
            }

            if (IsKeyStored(TheKeys.KEYULTIMAACTUALIZACIONSERVER))
            {
                UltimaActualizacionServer = JsonConvert.DeserializeObject<UltimaActualizacion>(GetKey(TheKeys.KEYULTIMAACTUALIZACIONSERVER));
            }
            else
            {
                UltimaActualizacionServer = new UltimaActualizacion();
            }

            TheKeys.GetUsoApp();
        }

        public static void CreateUser()
        {
            User = new Usuario();
        }

        /// <summary>
        /// A reload is requested once HorasEntreRecargaTexto hours have passed since the last
        /// download, or when no script is loaded.
        /// </summary>
        public static bool ComprobarSiHayQueRecargar()
        {
            // Example: with HorasEntreRecargaTexto 24 and the last download 25 hours ago,
            // TotalHours 25 ≥ 24 returns true; after 23 hours it returns false.
            var diferenciaHoras = DateTime.Now - Configuracion.DownloadGuionTime;

            if (Guion != null)
            {
                if (diferenciaHoras.TotalHours >= Guion.HorasEntreRecargaTexto)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads only when no script text is cached or ComprobarSiHayQueRecargar says a reload
        /// is due. Otherwise it returns without touching Guion or the other parsed objects.
        /// </summary>
        public static async Task CargarArchivosAzure()
        {
            // forceReload ends up null exactly when a download should happen.
            string forceReload = Configuracion.GuionTexto;

            if (forceReload != null)
            {
                if (ComprobarSiHayQueRecargar())
                { 
                    forceReload = null;
                }
            }

            if (forceReload == null)
            {
                if (await CargarJSONXML())
                {
                    ProcesarArchivosAzure();
                }
            }
        }

        /// <summary>
        /// Parses the cached script and text files from Configuracion into the live objects. If the
        /// script fails to parse, TheKeys.RemoveAll(true) is called and processing continues with
        /// the previous Guion.
        /// </summary>
        public static void ProcesarArchivosAzure()
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Guion));

                using (TextReader reader = new StringReader(Configuracion.GuionTexto))
                {
                    Guion = (Guion)xmlSerializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                TheKeys.RemoveAll(true);
            }

            ArchivosTexto = new Dictionary<string, PaginaTipo1>();

            if (Configuracion.ArchivosTexto != null)
            {
                int index = 0;
                foreach (var texto in Configuracion.ArchivosTexto)
                {
                    // ArchivosTexto entries line up by position with Guion.Main.ArchivosStorage,
                    // because CargarJSONXML filled them in that order.
                    var page = JsonConvert.DeserializeObject<PaginaTipo1>(Configuracion.ArchivosTexto[index]);

                    page.UpdatePathImg();

                    // The key is the file name up to its first dot, lower-cased, so "Spa.json"
                    // becomes "spa". A name without a dot makes Substring throw, and two names
                    // with the same stem make Add throw.
                    string key = GlobalVars.Guion.Main.ArchivosStorage[index];
                    int period = key.IndexOf('.');
                    key = key.Substring(0, period).ToLower();

                    ArchivosTexto.Add(key, page);

                    index++;
                }
            }

            if (Configuracion.ContactarTexto != null)
            {
                Contactar = JsonConvert.DeserializeObject<ContactarJsonParent>(Configuracion.ContactarTexto);

            }

            if (Configuracion.AnimacionTexto != null)
            {
                Animacion = JsonConvert.DeserializeObject<List<AnimacionItem>>(Configuracion.AnimacionTexto);
            }

            // Each completed processing is logged as an app start in the usage records.
            AddUsoApp("*AppInit");
        }

        /// <summary>
        /// Runs the upload on the thread pool and blocks the caller until it finishes.
        /// </summary>
        public static void SubirUsoApp()
        {
            if (UsoApp.Count > 0)
            {
                Task.Run(async () =>
                {
                    await EnviarUsoApp();
                }).Wait();
            }
        }

        public static async Task EnviarUsoApp()
        {
            if (UsoApp == null) return;
            if (UsoApp.Count == 0) return;



            // Uploads a copy of the list. The sent records are removed only when the upload
            // succeeds, so records added meanwhile stay; otherwise all stay for a later attempt.
            var data = new List<UsoApp>(UsoApp);

            if (await AzureFunction.SendUsoApp(Hotel.LocalizadorInternoHotel, User.IDReserva, data))
            {
                UsoApp.RemoveAll(data.Contains);
                TheKeys.StoreUsoApp();
            }
        }

        /// <summary>
        /// Downloads guion.xml from the hotel container, stamps the download time, caches and
        /// parses the text, then downloads each listed file in order into
        /// Configuracion.ArchivosTexto. Other failures propagate, so the result is true whenever no
        /// exception escapes. The configuration is saved at the end.
        /// </summary>
        private static async Task<bool> CargarJSONXML()
        {
            var container = AzureStorage.GetContainer(Hotel.ContainerName);

            string guionTexto = await AzureStorage.DownloadTextFile(container, "guion.xml");

            // Stamped before parsing, so ComprobarSiHayQueRecargar measures from this attempt.
            Configuracion.DownloadGuionTime = DateTime.Now;

            Configuracion.GuionTexto = guionTexto;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(Guion));

            using (TextReader reader = new StringReader(Configuracion.GuionTexto))
            {
                Guion = (Guion)xmlSerializer.Deserialize(reader);
            }

            if (Guion.Main.ArchivosStorage.Count > 0)
            {
                Configuracion.ArchivosTexto = new string[Guion.Main.ArchivosStorage.Count];

                int index = 0;
                foreach (string item in Guion.Main.ArchivosStorage)
                {
                    Configuracion.ArchivosTexto[index] = item;
                    Configuracion.ArchivosTexto[index] = await AzureStorage.DownloadTextFile(container, item);

                    index++;
                }
            }

            // If contactar.json fails, neither value changes; if only animacion.json fails, the
            // new contact text is kept.
            try
            {
                Configuracion.ContactarTexto = await AzureStorage.DownloadTextFile(container, "contactar.json");

                Configuracion.AnimacionTexto = await AzureStorage.DownloadTextFile(container, "animacion.json");
            }
            catch (Exception ex) { }

            SaveConfiguration();

            return true;
        }

        /// <summary>
        /// Extension on Usuario that builds a summary. Identified users get name, room and
        /// reservation, and others get name and stay dates as yyyy-MM-dd; html chooses &lt;br/&gt;
        /// or newline breaks.
        /// </summary>
        public static string GetTextToSendData(this Usuario usuario, bool html = true)
        {
            if (usuario.Identified())
            {
                if (html)
                {
                    return "Nombre: " + usuario.NCliente + ".<br/>Habitación: " + usuario.NHabitacion + ".<br/>Reserva: " + usuario.IDReserva;
                }
                else
                {
                    return "Nombre: " + usuario.NCliente + ".\nHabitación: " + usuario.NHabitacion + ".\nReserva: " + usuario.IDReserva;
                }
            }
            else
            {
                if (html)
                {
                    return "Nombre: " + usuario.NCliente + ".<br/>Estancia: " + usuario.FechaLlegada.ToString("yyyy-MM-dd") + " " + usuario.FechaSalida.ToString("yyyy-MM-dd") + ".<br/>";
                }
                else
                {
                    return "Nombre: " + usuario.NCliente + ".\nEstancia: " + usuario.FechaLlegada.ToString("yyyy-MM-dd") + " " + usuario.FechaSalida.ToString("yyyy-MM-dd") + ".\n";
                }
            }
        }

        public static void SaveUser()
        {
            GlobalVars.StoreKey(TheKeys.KEYUSUARIO, JsonConvert.SerializeObject(User));
        }

        public static void SaveHotel()
        {
            GlobalVars.StoreKey(TheKeys.KEYHOTEL, JsonConvert.SerializeObject(Hotel));
        }

        public static void SaveUltimaActualizacion()
        {
            GlobalVars.StoreKey(TheKeys.KEYULTIMAACTUALIZACION, JsonConvert.SerializeObject(UltimaActualizacion));
        }

        public static void SaveUltimaActualizacionServer()
        {
            GlobalVars.StoreKey(TheKeys.KEYULTIMAACTUALIZACIONSERVER, JsonConvert.SerializeObject(UltimaActualizacionServer));
        }


        /// <summary>
        /// Serialises the whole Configuracion, including the cached script and file texts, under
        /// KEYCONFIGURATION.
        /// </summary>
        public static void SaveConfiguration()
        {
            if (AppLocked) return;

            GlobalVars.StoreKey(TheKeys.KEYCONFIGURATION, JsonConvert.SerializeObject(Configuracion));
        }

        /// <summary>
        /// Returns true and replaces Configuracion only when the stored JSON parses. With no stored
        /// key or a parse error, the current object stays.
        /// </summary>
        public static bool CheckConfiguration()
        {
            if (IsKeyStored(TheKeys.KEYCONFIGURATION))
            {
                string data = GetKey(TheKeys.KEYCONFIGURATION);

                try
                {
                    Configuracion = JsonConvert.DeserializeObject<Configuration>(data);
                } catch (Exception ex)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the first day in the stay whose weekday letter is in the action's comma-separated
        /// list. The search starts today, or at arrival if that is later, and stops before
        /// departure. Only the first letter of each entry counts, looked up in DiasSemana, whose
        /// positions equal DayOfWeek values. Example: "L,V" starting on a Wednesday picks that
        /// Friday if departure is later. An empty list returns true with a null date, and no match
        /// in the stay returns false.
        /// </summary>
        public static bool GetNextEventDay(Guion_Accion currentAction, out DateTime? fechaEvento)
        {
            var fecha = DateTime.Today;

            if (fecha < User.FechaLlegada)
            {
                fecha = User.FechaLlegada;
            }

            fechaEvento = null;
            if (!string.IsNullOrEmpty(currentAction.DiasDeLaSemana))
            {
                var daysOfWeek = currentAction.DiasDeLaSemana.Split(',');

                while (fecha < User.FechaSalida)
                {
                    int of_the_week = (int)fecha.DayOfWeek;

                    foreach (var day in daysOfWeek)
                    {
                        if (DiasSemana.IndexOf(day[0]) == of_the_week)
                        {
                            fechaEvento = fecha;
                            return true;
                        }
                    }

                    fecha = fecha.AddDays(1);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes "1" for true and "0" for false, the only string that String2Bool reads as true.
        /// </summary>
        public static string Bool2String(bool v)
        {
            if (v)
            {
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Only "1" maps to true; any other string, including null, is false.
        /// </summary>
        public static bool String2Bool(string t)
        {
            if (t == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts either decimal mark by turning commas into dots and parsing with en-US, so "3,5"
        /// and "3.5" both give 3.5. Grouping commas, as in "1,234.5", do not parse.
        /// </summary>
        public static double String2Double(string number)
        {
            return double.Parse(number.Replace(',', '.'), GlobalVars.SaveCulture);
        }

        /// <summary>
        /// Formats with the current culture, then swaps a comma decimal mark for a dot so
        /// String2Double can read it back.
        /// </summary>
        public static string Double2String(double number)
        {
            return number.ToString().Replace(',', '.');
        }

        /// <summary>
        /// Strips single quotes, then parses with the current culture.
        /// </summary>
        public static DateTime String2DateTime(string date)
        {
            return DateTime.Parse(date.Replace("'", ""));
        }

        public static string DateTime2String(DateTime d)
        {
            // Uses the current culture's default format, the same culture String2DateTime parses
            // with on the same device.
            return d.ToString();
        }

        public static ImageSource LoadImageFromResource(string foto)
        {
            return ImageSource.FromFile(foto);
        }

        /// <summary>
        /// True only for full internet access; limited, local or unknown access counts as offline.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            NetworkAccess access = Connectivity.NetworkAccess;
            if (access == NetworkAccess.Internet)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any active connection profile is WiFi.
        /// </summary>
        public static bool CheckWifiConnection()
        {
            IEnumerable<ConnectionProfile> profiles = Connectivity.ConnectionProfiles;
            foreach (ConnectionProfile item in profiles)
            {
                if (item == ConnectionProfile.WiFi) return true;
            }
            return false;
        }

        /// <summary>
        /// Shows an alert only for NoInternet. Ask is returned silently when WarnWifi is on and no
        /// WiFi is active, leaving the prompt to the caller.
        /// </summary>
        public static async Task<CheckWifiStates> CheckWifiAndDisplayAlert(Page page)
        {
            if (!CheckInternetConnection())
            {
                await page.DisplayAlert("Internet", AppLocation.GetTextLocation(TextLocationID.Internet_NoHayInternet), "OK");

                return CheckWifiStates.NoInternet;
            }
            if (GlobalVars.Configuracion.WarnWifi && !CheckWifiConnection())
            {
               return CheckWifiStates.Ask;
            }
            return CheckWifiStates.Correct;
        }

        /// <summary>
        /// Fetches the booking for the given code, or for the current user's code when none is
        /// given. If none is found, an alert is shown and User is unchanged. Otherwise the returned
        /// user replaces User, is marked as transmitted if already checked in, gets the code used,
        /// and is saved.
        /// </summary>
        public static async Task<bool> CargarUser(Page page, string codigoReserva = null)
        {
            if (codigoReserva == null)
            {
                codigoReserva = GlobalVars.User.IDReserva;
            }

            var hotelUsuario = await AzureFunction.GetBooking(GlobalVars.Hotel.LocalizadorInternoHotel, codigoReserva);

            if (hotelUsuario.Usuario == null)
            {
                await page.DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Validation_Error), AppLocation.GetTextLocation(TextLocationID.Validation_ReservaNotFound), "OK");
                return false;
            }
            User = hotelUsuario.Usuario;

            if (User.CheckIn)
            {
                User.CardexTransmitido = true;
            }

            User.IDReserva = codigoReserva;
            SaveUser();
            return true;
        }

        /// <summary>
        /// Picks the current language's part from text split by '╬', where each part starts with a
        /// tag such as "[ING]". Example: "[ESP]Hola╬[ING]Hello" with suffix ING returns "Hello".
        /// With no match or no separator, XXX is replaced with the suffix instead, and null returns
        /// null.
        /// </summary>
        public static string GetStringWithLanguaje(string html)
        {
            const char idiomSpliter = '╬';
            if (html == null)
            {
                return null;
            }

            if (html.Contains(idiomSpliter.ToString()))
            {
                var items = html.Split(idiomSpliter);

                foreach (var item in items)
                {
                    if (item.StartsWith("[" + Configuracion.SufijoIdioma + "]"))
                    {
                        // Substring(5) skips a tag built from a three-letter suffix like those in
                        // SufijoIdiomas.
                        return item.Substring(5);
                    }
                }
            }

            return html.Replace("XXX", Configuracion.SufijoIdioma);
        }
    }
}
