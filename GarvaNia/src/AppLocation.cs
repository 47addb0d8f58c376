/*
 * Keeps the app's translated interface texts in one static dictionary keyed by numeric ID and
 * returns them in the language the user has chosen. At start, LoadTextLocation uses a JSON copy
 * cached on the device when there is one. Otherwise it fills the built-in table and starts a
 * background download of a '|'-separated file from the "garvania" blob container, which replaces
 * the table and is cached for the next start. Every load writes the shared TextLocations field.
 * GetTextLocation reads that field on each call, picks the field for GlobalVars.Idioma and falls
 * back to English.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using NorviDex;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;

namespace GarvaNia
{
    /// <summary>
    /// All state lives in the static TextLocations field, so every page reads the same table and a
    /// load done for one caller is seen by all of them.
    /// </summary>
    public static class AppLocation
    {
        /// <summary>
        /// Null until SetTexts, CopyFromList with a non-null list, or a successful download assigns
        /// it. Until then GetTextLocation returns null. The keys must equal the numeric values of
        /// TextLocationID, because GetTextLocation casts the enum value to int for the lookup.
        /// </summary>
        public static Dictionary<int, TextLocation> TextLocations;

        /// <summary>
        /// Downloads the translation file from the "garvania" container and rebuilds TextLocations
        /// from it. On any failure the exception is only written to the console, so the previous
        /// dictionary stays in use and nothing is cached.
        /// </summary>
        public static async Task CargarTextosDeAzure()
        {
            // The blob name is fixed, so a new translation file only takes effect when it is
            // uploaded under this same name.
            string txtSingleFileName = "TextoTraducidoApp.txt";

            // The connection string must be set before GetContainer is called, because the
            // container is resolved from it.
            AzureStorage.StorageConnection = AzureStorage.BASICSTORAGECONECTION;

            // GetContainer runs before the try, so an exception from it is not caught by the catch
            // below. It ends the method through the returned Task instead.
            CloudBlobContainer container = AzureStorage.GetContainer("garvania");

            // The download, the parsing, the swap and the caching all sit inside this one try, so
            // a failure at any of these steps is handled the same way.
            try
            {
                // The file holds one text per line, with fields separated by '|' and the numeric
                // ID in the first field.
                string texto = await AzureStorage.DownloadTextFile(container, txtSingleFileName);
                // The new table is filled apart and replaces the current one only once every
                // line has parsed, so a failed load leaves the texts in use whole.
                var nuevas = new Dictionary<int, TextLocation>();
                // If the download returns null, Split throws a NullReferenceException and the
                // catch keeps the old table. An empty file splits into one empty piece, which the
                // length check below skips. The loop then finishes with no entries.
                foreach (string linea in texto.Split('\n'))
                {
                    // For example, "2|Comprobar|Check|Überprüfen" gives four fields, and "2"
                    // becomes the key. The full line, not the split fields, is passed to
                    // TextLocation.
                    string[] campos = linea.Split('|');
                    // A line with no '|' is skipped, such as the empty piece after a trailing
                    // newline. A line ending in "\r" keeps that character in its last field.
                    if (campos.Length == 1) continue;
                    // Add throws on a duplicate ID and int.Parse throws on a non-numeric first
                    // field. Either one ends the whole load in the catch below, so one bad line
                    // discards the downloaded table.
                    nuevas.Add(int.Parse(campos[0]), new TextLocation(linea));
                }
                // This also runs when nothing was parsed, such as for an empty file. An empty
                // dictionary then replaces the current texts, and the cache step below stores it.
                // After that, every lookup returns null.
                TextLocations = nuevas;
                // Caches the downloaded table on the device, so LoadTextLocation can use it on the
                // next start without going online.
                StoreTextLocation();
            }
            catch (Exception e)
            {
                // Only the message is written. The stack trace is lost, and callers get no sign
                // that the load failed. If StoreTextLocation was what threw, the new table stays
                // in memory but is not cached.
                System.Console.WriteLine(e.Message);
            }
        }
    
        /// <summary>
        /// Fills the built-in texts and replaces any table already loaded. Each string is
        /// "ID|Spanish|English|German"; none of these entries gives a French field, so French
        /// lookups here fall back to English in GetTextLocation.
        /// </summary>
        public static void SetTexts()
        {
            // Each key must match the number at the start of its string and appear only once,
            // since Add throws on a duplicate key.
            TextLocations = new Dictionary<int, TextLocation>();

            // inicialización y textos gobales
            TextLocations.Add(1, new TextLocation("1|Bienvenido a la aplicación. Por favor, introduzca el código que la recepción le ha suministrado|Welcome to our mobile app. Please enter the code that the reception provided you|Willkommen in der APP. Bitte geben Sie den Code ein, den die Rezeption Ihnen zur Verfügung gestellt haben"));
            // The number at the start of each string and the dictionary key are written
            // separately, so both must be changed together when an entry is renumbered.
            TextLocations.Add(2, new TextLocation("2|Comprobar|Check|Überprüfen"));
            TextLocations.Add(3, new TextLocation("3|Error|Failure|Fehler"));
            TextLocations.Add(4, new TextLocation("4|El código que le han proporcionado debe incluir un -|The code you have been given must include the middle score -|Der Code, den Sie erhalten haben, muss einen Bindestrich beinhalten "));
            TextLocations.Add(5, new TextLocation("5|Código de hotel no encontrado, por favor vuelva a intentarlo|Hotel code not found, please try again|Hotelcode nicht gefunden.Bitte versuchen Sie es erneut"));
            TextLocations.Add(6, new TextLocation("6|Código de reserva no encontrado, por favor vuelva a intentarlo|Booking code not found, please try again|Reservierungscode nicht gefunden. Bitte versuchen Sie es erneut"));
            TextLocations.Add(7, new TextLocation("7|El código de reserva que ha introducido no es correcto, por favor vuelva a intentarlo|Booking code incorrect, please try again|Der eingegebene Reservierungscode ist falsch.Bitte versuchen Sie es erneut"));
            TextLocations.Add(8, new TextLocation("8|Asignar reserva|Set Booking code|Hotelreservierung zuweisen"));
            // The IDs skip numbers, and 9 has no entry. Asking for an unused ID makes
            // GetTextLocation return null rather than throw.
            TextLocations.Add(10, new TextLocation("10|Estoy de acuerdo con la política de privacidad|I agree with the privacy policy|Ich stimme der Datenschutzerklärung zu"));
            TextLocations.Add(100, new TextLocation("100|Nombre|Name|Name"));
            TextLocations.Add(101, new TextLocation("101|Habitación|Room|Zimmer"));
            TextLocations.Add(102, new TextLocation("102|Llegada|Arrival Date|Ankunftstag"));
            TextLocations.Add(103, new TextLocation("103|Salida|Departure Date|Abreisetag"));
            TextLocations.Add(104, new TextLocation("104|Hotel|Hotel|Hotel"));
            TextLocations.Add(105, new TextLocation("105|Regimen|Meal board|Verpflegung"));
            TextLocations.Add(106, new TextLocation("106|Tipo Hab|Room type|Zimmerkategorie"));
            TextLocations.Add(107, new TextLocation("107|Por favor, rellene sus datos personales para agilizar su llegada al hotel|Please fill in your personal information for a quicker check in on arrival at the hotel|Bitte geben Sie Ihre persönlichen Daten ein, um Ihre Ankunft im Hotel zu beschleunigen"));
            TextLocations.Add(108, new TextLocation("108|Seleccione su nombre|Select your name|Wählen Sie Ihren Namen aus"));
            TextLocations.Add(109, new TextLocation("109|¿Desea recargar su reserva?|Do you want to reload your booking?|Möchten Sie Ihre Reservierung aufladen?"));
            TextLocations.Add(110, new TextLocation("110|Datos de la reserva actualizados|Booking updated|Buchung aktualisiert"));

            // IDs come in blocks of a hundred or more, so a new text can take a free number inside
            // its block without moving others.
            TextLocations.Add(200, new TextLocation("200|Actividades|Activities|Aktivitäten"));
            TextLocations.Add(201, new TextLocation("201|Buscando la posición para calcular la distancia|Looking for the location to calculate the distance|Suche nach der Position, um die Entfernung zu berechnen"));
            TextLocations.Add(202, new TextLocation("202|Usando la posición de hotel para calcular distancias|Using the hotel's location to calculate distances|Verwendung der Hotelposition zur Berechnung der Entfernungen"));
            TextLocations.Add(203, new TextLocation("203|Usando la posición actual para calcular distancias|Using the current location to calculate distances|Verwendung der aktuellen Position zur Berechnung der Entfernungen"));
            TextLocations.Add(204, new TextLocation("204|Actualizar|Update|Update"));
            TextLocations.Add(205, new TextLocation("205|Playas|Beaches|Strände"));
            TextLocations.Add(206, new TextLocation("206|No hay eventos|There are no events|Keine Events "));
            TextLocations.Add(207, new TextLocation("207|Intentamos que los datos sean lo más fiables posible, pero recuerde que es responsabilidad suya asegurarse que los datos que aquí aparecen son correctos|We try to make the data as reliable as possible, but remember that it is your responsibility to ensure that the information shown here is correct|Wir versuchen, die Daten so zuverlässig wie möglich zu machen, bedenken Sie jedoch, dass Sie selbst dafür verantwortlich sind, dass die hier angezeigten Informationen korrekt sind"));

            TextLocations.Add(300, new TextLocation("300|Necesitamos conectarnos a internet.|We need to connect to Internet.|Verbinden Sie sich bitte mit dem Internet."));
            TextLocations.Add(301, new TextLocation("301|Asegurese de tener los datos WIFI conectados.|Make sure you have the WIFI connected.|Stellen Sie sicher, dass Sie Ihre W-LAN Daten eingeschaltet haben."));
            TextLocations.Add(302, new TextLocation("302|Este texto debería caber en una línea|This text should fit in one line.|Der Text sollte in eine Zeile passen"));
            TextLocations.Add(303, new TextLocation("303|Tamaño de letra:|Font size:|Schriftgröße:"));
            TextLocations.Add(304, new TextLocation("304|Acepto la política de privacidad|I accept the Privacy Policy|Ich akzeptiere die Datenschutzerklärung"));
            TextLocations.Add(305, new TextLocation("305|Ver la política de privacidad|See the Privacy Policy|Link zur Datenschutzerklärung"));
            TextLocations.Add(306, new TextLocation("306|Entrar|Enter|Geben Sie die App ein"));
            // 350 sits apart from the 300-306 run. Any free integer works as a key, as long as it
            // matches a TextLocationID value.
            TextLocations.Add(350, new TextLocation("350|HOY|TODAY|HEUTE"));

            TextLocations.Add(400, new TextLocation("400|Agenda|Diary|Agenda"));
            TextLocations.Add(401, new TextLocation("401|Opciones|Options|Optionen"));
            TextLocations.Add(402, new TextLocation("402|Cancelar este ticket|Cancel this booking|Diese Buchung stornieren"));
            TextLocations.Add(403, new TextLocation("403|Utilizar|Use now|Optionen"));
            TextLocations.Add(404, new TextLocation("404|Cuidado, si lo marca como utilizado, no podrá utilizarlo|Beware, if you mark it as used, you will not be able to use it again|Achtung, wenn Sie es als verwendet markieren, können Sie es nicht mehr benutzen"));
            TextLocations.Add(405, new TextLocation("405|¿Está seguro que desea cancelar el ticket?|Are you sure you want to cancel the reservation ?|Möchten Sie diese Buchung wirklich stornieren?"));
            TextLocations.Add(406, new TextLocation("406|¿Está seguro que desea utilizar el ticket?|Are you sure you want to use the booking voucher ?|Möchten Sie dies wirklich verwenden?"));
            TextLocations.Add(407, new TextLocation("407|Volver atrás|Go back|Zurück"));
            TextLocations.Add(408, new TextLocation("408|No hay datos en la agenda|There is no data in the agenda|Es gibt keine Daten in der Agenda"));

            TextLocations.Add(500, new TextLocation("500|Información del hotel.|Hotel information.|Hotelinformationen."));

            TextLocations.Add(600, new TextLocation("600|Mostrar errores:|Show Errors:|Fehler anzeigen"));
            TextLocations.Add(601, new TextLocation("601|SUDOKU|Sudoku|SUDOKU"));
            TextLocations.Add(602, new TextLocation("602|¿Desea empezar un nuevo juego?|Do you want to start a new game?|Möchten Sie ein neues Spiel starten?"));
            TextLocations.Add(603, new TextLocation("603|Enhorabuena, ha completado el Sudoku|Congratulations, you have completed the Sudoku|Herzlichen Glückwunsch, Sie haben das Sudoku abgeschlossen"));

            TextLocations.Add(650, new TextLocation("650|Parejas|Memory|Paare"));
            TextLocations.Add(651, new TextLocation("651|Enhorabuena, ha completado el juego|Congratulations, you have completed the game|Herzlichen Glückwunsch, Sie haben das Spiel abgeschlossen"));

            TextLocations.Add(700, new TextLocation("700|Juegos|Games|Spiele"));
            TextLocations.Add(701, new TextLocation("701|Consigue resolver un sudoku de 9x9 con 3 niveles de dificultad.|Manage to solve a 9x9 sudoku with 3 levels of difficulty.|Spiele ein 9x9-Sudoku mit 3 Schwierigkeitsgraden"));
            TextLocations.Add(702, new TextLocation("702|El juego de preguntas y respuestas sobre Mallorca|The question and answer game about Majorca|Das Frage-und Antwortspiel über Mallorca"));
            TextLocations.Add(703, new TextLocation("703|Busca las parejas|Find the pairs|Finden Sie die Paare"));
            TextLocations.Add(704, new TextLocation("704|Elija el nivel|Choose the level|Wählen Sie das Level"));

            TextLocations.Add(800, new TextLocation("800|Cultura|Culture|Kultur"));

            TextLocations.Add(1000, new TextLocation("1000|Quiz|Quiz|Quiz"));
            TextLocations.Add(1001, new TextLocation("1001|Siguiente|Next|Weiter"));
            TextLocations.Add(1002, new TextLocation("1002|aciertos de |right our of |Richtige von"));
            // The '*' is stored as part of each language field, and GetTextLocation returns it
            // unchanged.
            TextLocations.Add(1003, new TextLocation("1003|Ha realizado * aciertos de |You have got * right out of |Sie haben * Richtige von "));

            TextLocations.Add(1100, new TextLocation("1100|Encuesta|Survey|Umfrage"));

            TextLocations.Add(1200, new TextLocation("1200|Sí|Yes|Ja"));
            TextLocations.Add(1201, new TextLocation("1201|No|No|Nein"));
            TextLocations.Add(1202, new TextLocation("1202|SIEMPRE, y no volver a preguntarlo.|Always, and never ask again.|Ja, immer und diese Frage nicht mehr stellen."));
            TextLocations.Add(1203, new TextLocation("1203|Estoy de acuerdo|I agree|Ich stimme zu"));

            TextLocations.Add(1300, new TextLocation("1300|Cardex|Cardex|Cardex"));
            TextLocations.Add(1301, new TextLocation("1301|Nombre|First Name|Vorname"));
            TextLocations.Add(1302, new TextLocation("1302|1er apellido|Last name|Name"));
            TextLocations.Add(1303, new TextLocation("1303|2º apellido|2nd last name|2. Name "));
            TextLocations.Add(1304, new TextLocation("1304|F. Nacimiento|Date of birth|Geburtsdatum"));
            TextLocations.Add(1305, new TextLocation("1305|Doc. Identidad|Passport number|Passnummer"));
            TextLocations.Add(1306, new TextLocation("1306|País|Country|Land"));
            TextLocations.Add(1307, new TextLocation("1307|Datos personales|Personal data|Persönliche Daten"));
            TextLocations.Add(1308, new TextLocation("1308|Documentación|Documentation|Dokument"));
            TextLocations.Add(1309, new TextLocation("1309|Tipo Doc|DOC type|DOC-Typ"));
            TextLocations.Add(1310, new TextLocation("1310|Transmitir|Send|Senden"));
            TextLocations.Add(1311, new TextLocation("1311|¿Está seguro que desea transmitir los datos? ¿Ha indicado TODOS los ocupantes?|Are you sure you want to send the data? Have you inserted ALL the occupants of this booking?|Sind Sie sicher, dass Sie die Daten übermitteln wollen? Haben alle Reisenden angegeben?"));
            TextLocations.Add(1312, new TextLocation("1312|Sí, los datos son correctos|Yes, data is correct|Ja, Daten sind korrekt"));
            // The same text may be stored under several IDs, as 1201, 1313 and 3002 show. Each ID
            // is a separate key, so changing one leaves the others as they are.
            TextLocations.Add(1313, new TextLocation("1313|No|No|Nein"));
            TextLocations.Add(1314, new TextLocation("1314|Sexo|Gender|Geschlecht"));
            TextLocations.Add(1315, new TextLocation("1315|Hombre|Man|Mann"));
            TextLocations.Add(1316, new TextLocation("1316|Mujer|Woman|Frau"));
            TextLocations.Add(1317, new TextLocation("1317|F. Expedición|Valid from|Gültig ab"));
            TextLocations.Add(1318, new TextLocation("1318|Dirección|Street Address|Straße"));
            TextLocations.Add(1319, new TextLocation("1319|Cod. Postal|Post Code|Postleitzahl"));
            TextLocations.Add(1320, new TextLocation("1320|Población|City|Stadt"));
            TextLocations.Add(1321, new TextLocation("1321|Provincia|Region|Region"));
            TextLocations.Add(1322, new TextLocation("1322|Algunos datos no son correctos, por favor, corríjalos|Some data is not correct, please correct it|Einige Daten sind nicht korrekt, bitte korrigieren Sie diese"));
            TextLocations.Add(1323, new TextLocation("1323|Faltan datos del primer pax|Missing first pax data|Daten der ersten Person fehlen"));
            TextLocations.Add(1324, new TextLocation("1324|Faltan datos del segundo pax|Missing second pax data|Daten der zweiten Person fehlen"));
            TextLocations.Add(1325, new TextLocation("1325|Faltan datos del tercer pax|Missing third pax data|Fehlende Daten für Dritte Personen"));
            TextLocations.Add(1326, new TextLocation("1326|Faltan datos del cuarto pax|Data missing from the fourth pax|Fehlende Daten der vierten Person"));
            TextLocations.Add(1327, new TextLocation("1327|Faltan datos del quinto pax|Missing fifth pax data|Fehlende Daten der fünften Personen"));

            TextLocations.Add(1400, new TextLocation("1400|Indique la hora de llegada prevista a Mallorca|Enter the estimated landing time in Palma|Geben Sie die voraussichtliche Ankunftszeit auf Mallorca an."));
            TextLocations.Add(1401, new TextLocation("1401|OK|OK|OK"));
            TextLocations.Add(1402, new TextLocation("1402|No la sé|I dont know it yet|Ich weiß es nicht"));

            TextLocations.Add(2000, new TextLocation("2000|Volver|Back| zurück"));
            TextLocations.Add(2001, new TextLocation("2001|Elija una opción|Choose an option|Wähle eine Option"));

            TextLocations.Add(3000, new TextLocation("3000|Oferta|Offer|Angebot"));
            TextLocations.Add(3001, new TextLocation("3001|Reservar|Book|Reservieren"));
            TextLocations.Add(3002, new TextLocation("3002|No|No|Nein"));

            TextLocations.Add(3100, new TextLocation("3100|Entretenimiento|Entertainment|Unterhaltung"));

            TextLocations.Add(3200, new TextLocation("3200|¿Está seguro que desea reiniciar la app y volver a introducir el código de reserva?|Are you sure you want to restart the app and re enter the booking code ?|Möchten Sie die App wirklich neu starten und den Sicherungscode erneut eingeben?"));
            TextLocations.Add(3201, new TextLocation("3201|Por favor, salga y vuelva a iniciar la aplicación|The app will now go to the system. Please, start it again|Bitte schließen Sie die App. Bitte starten Sie es erneut"));
            TextLocations.Add(3202, new TextLocation("3202|Información del móvil|Mobile information|Mobile Informationen"));
            TextLocations.Add(3203, new TextLocation("3203|Cargar reserva de nuevo|Load booking again|Laden Sie die Reservierung erneut"));
            TextLocations.Add(3204, new TextLocation("3204|Reinicializar app|Reinitialize app|App neu initialisieren"));
            TextLocations.Add(3205, new TextLocation("3205|Indique las fechas de estancia|Your booking days|Reservierungsdaten eingeben"));

            TextLocations.Add(3206, new TextLocation("3206|Política de privacidad|Privacy policy|Datenschutz-Bestimmungen"));

            TextLocations.Add(9000, new TextLocation("9000|No hay internet, no podemos conectarnos para recuperar datos|There is no Internet connection, we can't connect to recover data|Kein Internetverbindung, die App kann sich nicht verbinden, um Daten wiederherzustellen"));
            TextLocations.Add(9001, new TextLocation("9001|No está conectado a ninguna WIFI. Si continuamos, su operador podría realizar cargos por conexión. ¿Desea continuar?|You are not connected to WIFI. If we continue, your operator may charged for the connection. Do you want to continue?|Sie sind nicht mit dem WIFI verbunden. Wenn Sie fortfahren, kann Ihr Betreiber  die Internetverbindung in Rechnung stellen. Möchten Sie fortfahren?"));
            TextLocations.Add(9002, new TextLocation("9002|Transmitiendo datos...|Sending data...|Daten übermitteln ..."));
            TextLocations.Add(9003, new TextLocation("9003|Descargando datos...|Downloading data...|Daten herunterladen..."));

            TextLocations.Add(9004, new TextLocation("9004|Lo sentimos, la app no está disponible si está en Check-Out|Sorry, the app is not available if you have already checked out|Leider ist die App nicht verfügbar, wenn Sie ausgecheckt haben."));

            TextLocations.Add(9005, new TextLocation("9005|Ubicación|Location|Standort"));
            TextLocations.Add(9006, new TextLocation("9006|No tengo disponible la ubicación del dispositivo|Device location not available|Der Standort des Geräts ist nicht verfügbar"));

            TextLocations.Add(9007, new TextLocation("9007|Ha ocurrido un error, por favor, vuelva a intentarlo pasados unos segundos|An error has occurred, please try again after a few seconds|Es ist ein Fehler aufgetreten. Bitte versuchen Sie es nach einigen Sekunden erneut"));

            TextLocations.Add(9008, new TextLocation("9008|¿Desea actualizar la lista?|Do you want to update the list ?|Möchten Sie die Liste aktualisieren?"));
            TextLocations.Add(9009, new TextLocation("9009|La lista ya está actualizada|The list is already up to date|Die Liste ist bereits aktuell"));

            TextLocations.Add(9010, new TextLocation("9010|Información|Information|Information"));
            TextLocations.Add(9011, new TextLocation("9011|Hay una nueva versión de la app. Por favor actualícela en la store para disponer de las últimas mejoras.|There is a new version of the app. Please update it in the store to have the latest improvements|Es gibt eine neue Version der App. Bitte aktualisieren Sie es im Store, um die neuesten Verbesserungen zu erhalten"));

            // Entries 9100-9113 form a run of consecutive IDs, and 9114 follows right after.
            // Inserting a text inside this run would need a renumbering.
            TextLocations.Add(9100, new TextLocation("9100|Altramuces|Sweet Lupin|Süße Lupin"));
            TextLocations.Add(9101, new TextLocation("9101|Apio|Celery|Sellerie"));
            TextLocations.Add(9102, new TextLocation("9102|Cacahuetes|Peanuts|Erdnüsse"));
            TextLocations.Add(9103, new TextLocation("9103|Crustáceos|Crustaceans|Krebstiere"));
            TextLocations.Add(9104, new TextLocation("9104|Gluten|Gluten|Gluten"));
            TextLocations.Add(9105, new TextLocation("9105|Huevos|Eggs|Eiern"));
            TextLocations.Add(9106, new TextLocation("9106|Leche|Milk|Milch"));
            TextLocations.Add(9107, new TextLocation("9107|Moluscos|Molluscs|Weichtiere"));
            TextLocations.Add(9108, new TextLocation("9108|Mostaza|Mustard|Senf"));
            TextLocations.Add(9109, new TextLocation("9109|Nueces y derivados|Nuts|Muttern"));
            TextLocations.Add(9110, new TextLocation("9110|Pescado|Fish|Fisch"));
            TextLocations.Add(9111, new TextLocation("9111|Soja|Soya|Soja"));
            TextLocations.Add(9112, new TextLocation("9112|Sulfitos|Sulphites|Sulfite"));
            TextLocations.Add(9113, new TextLocation("9113|Sésamo|Sesame|Sesam"));
            TextLocations.Add(9114, new TextLocation("9114|¿Es usted alérgico a...?|Are you allergic to ...?|Bist du allergisch gegen ...?"));

            // No download or caching happens here. LoadTextLocation pairs this call with the
            // download, and StoreTextLocation is only called after a download, so the built-in
            // table alone is never cached.
            TextLocations.Add(9200, new TextLocation("9200|Inicializando|Initializing|Initialisierung"));
                
        }

        /// <summary>
        /// True once a table has been cached under the "locations" key by StoreTextLocation.
        /// </summary>
        static bool HasBeenDownloaded ()
        {
            // The check only tests that the key exists, not that its JSON can be read. A stored
            // but broken value still takes the cached path.
            return GlobalVars.IsKeyStored(TheKeys.KEYLOCATIONS);
        }
        /// <summary>
        /// Returns true only when a cached table was applied. Otherwise it fills the built-in texts,
        /// starts the download without awaiting it and returns false at once, so the downloaded
        /// table replaces them later, or not at all if the download fails.
        /// </summary>
        public static bool LoadTextLocation()
        {
            // Once a cache exists, this method never starts a download again. A newer file in blob
            // storage is then not fetched through this path.
            if (HasBeenDownloaded())
            {
                // Only StoreTextLocation writes this key, and it serializes the whole table as a
                // JSON list of TextLocation.
                string textJson = GlobalVars.GetKey(TheKeys.KEYLOCATIONS);
                // If the stored JSON deserializes to null, CopyFromList leaves the current table
                // untouched, but this method still returns true.
                List<TextLocation> list = JsonConvert.DeserializeObject<List<TextLocation>>(textJson);
                // Malformed JSON makes DeserializeObject throw before this line. That exception is
                // not caught in this method and reaches the caller.
                CopyFromList(list);
                // True here means only that the cached path was taken, not that the table changed.
                return true;
            }
            else
            {
                // The built-in texts are shown until the download replaces them. The task is
                // discarded, so exceptions that escape CargarTextosDeAzure are not observed here.
                SetTexts();
                // The discard lets the method return at once. The built-in table from SetTexts is
                // in place before the download can replace it, so lookups never see an empty table
                // while it runs.
                _ = CargarTextosDeAzure();
                // False tells the caller that the texts in use are the built-in ones for now.
                return false;
            }

        }
        /// <summary>
        /// Rebuilds the table from a deserialized list and keys each entry by its own ID property.
        /// It does not use any key from when the table was stored, so ID must match the number the
        /// entry was stored under.
        /// </summary>
        public static void CopyFromList (List<TextLocation> list)
        {
            // A null list keeps the existing table instead of clearing it.
            if (list == null) return;
            // The field is replaced before the loop. A reader running at the same time can
            // therefore see the new dictionary while it is still only partly filled.
            TextLocations = new Dictionary<int, TextLocation>();
            // A null element in the list makes tx.ID throw. Like a duplicate ID, this leaves a
            // partial table and passes the exception to the caller.
            foreach (TextLocation tx in list)
            {
                // Duplicate IDs in the list make Add throw, leaving a partly filled table.
                TextLocations.Add (tx.ID, tx);
            }
        }
        /// <summary>
        /// Serializes the values as a JSON list, which is the same form LoadTextLocation reads
        /// back. TextLocations must be non-null here.
        /// </summary>
        public static void StoreTextLocation()
        {
            // Only the values are copied, because each TextLocation carries its own ID.
            // CopyFromList rebuilds the keys from that ID.
            List<TextLocation> list = new List<TextLocation>();
            // The order follows the dictionary's own enumeration order. This does not matter,
            // since CopyFromList keys entries by ID and not by their position.
            foreach (var n in TextLocations.Values) {
                list.Add(n);
            }
            // Only members that the JSON serializer writes survive the round trip. Anything else
            // in TextLocation is lost between starts.
            string json = JsonConvert.SerializeObject(list);
            // Each call overwrites the cached value, so the last table stored is the one
            // LoadTextLocation reads on the next start.
            GlobalVars.StoreKey(TheKeys.KEYLOCATIONS, json);
        }

        /// <summary>
        /// Returns the text for the current language, or English when that field is null or empty.
        /// It returns null when the ID is missing or the table is not loaded, because those
        /// exceptions are swallowed.
        /// </summary>
        public static string GetTextLocation(TextLocationID id)
        {
            // Starting at null is what makes every failed lookup return null instead of an empty
            // string.
            string textOut = null;
            // The lookup and every field read sit inside the try. A missing ID, a null table or a
            // null entry all end in the empty catch.
            try
            {
                // The table is read at call time, so a download that finishes later changes what
                // the next call returns.
                TextLocation tex = TextLocations[(int)id];
                // An Idiomas value not listed here leaves textOut null, so it also falls back to
                // English.
                switch (GlobalVars.Idioma)
                {
                    // GlobalVars.Idioma is read on every call, so a language change shows up on
                    // the next lookup without reloading the table.
                    case Idiomas.Castellano:
                        textOut = tex.Castellano;
                        break;
                    case Idiomas.Ingles:
                        textOut = tex.Ingles;
                        break;
                    case Idiomas.Aleman:
                        textOut = tex.Aleman;
                        break;
                    // The built-in entries give no French field, so with the built-in table this
                    // case falls through to the English fallback below. Only a downloaded or
                    // cached table can supply French.
                    case Idiomas.Frances:
                        textOut = tex.Frances;
                        break;
                }
                // An empty string counts as missing, just like null. For example, a French lookup
                // of ID 2 in the built-in table gives "Check".
                if (string.IsNullOrEmpty(textOut))
                {   
                    // If the English field is also null or empty, that value is returned as it is,
                    // so the caller may get null or an empty string.
                    textOut = tex.Ingles;       // en inglés por configuración
                }
            }
            catch (Exception)
            {
            }
            // The result is null when the ID or the table is missing. It can also be null or empty
            // when both the chosen language and English are blank. Callers must handle all of
            // these cases.
            return textOut;
        }
    }
}
