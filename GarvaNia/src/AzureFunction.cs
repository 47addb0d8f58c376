/*
 * Wraps the remote calls the guest app makes: it builds query URLs for the hotel's server
 * functions, sends GET or JSON POST requests, and reads catalogue XML files from blob storage
 * through AzureStorage. Most calls go through BuildFunction or BuildFunctionString, which read the
 * endpoint prefix from GlobalVars.Hotel, so a hotel must be loaded first; GetHotel and
 * InsertarAccionPecera use the fixed AZURE_FUNCTION_URL instead. Several fields travel in one
 * query value, joined with GlobalVars.FIELDSEPARATOR, so their order must match what the server
 * expects. Most methods catch every exception and return a default: an empty object, "0" or false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GarvaNia.Models;
using GarvaNia.Views;
using NorviDex;
using Newtonsoft.Json;
using static GarvaNia.Views.EncuestaPage;

namespace GarvaNia
{
    /// <summary>
    /// Clase pra acceder a través de peticiones a servicios remotos
    /// </summary>
    public static class AzureFunction
    {
        /// <summary>
        /// Función del servidor de GarvaNia
        /// </summary>
        public static string AZURE_FUNCTION_URL = "https://guestservices.example/api/GetCustomerInfo?";
        /// <summary>
        /// Función de GarvaNia que obtiene los hoteles
        /// </summary>
        public static string GARVANIA_FUNCTION_URL = "https://functions.example/api/GetCustomerInfo?";
        /// <summary>
        /// Indica el servidor que se utiliza para las solicitudes
        /// </summary>
        public enum GarvaNiaFunctionTypes
        {
            /// <summary>
            /// Selects Hotel.PathFunctionGarvaNia in BuildFunctionString, with the fixed URL as
            /// fallback when that path is null.
            /// </summary>
            GarvaNia,
            /// <summary>
            /// Selects Hotel.PathFunction in BuildFunctionString, with AZURE_FUNCTION_URL as
            /// fallback when that path is null. Every call in this file uses it except
            /// SendEncuesta, which uses GarvaNia.
            /// </summary>
            HotelCustomer
        }
        /// <summary>
        /// Obtiene el resultado enviado por el servidor
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        static string CleanResult(string result)
        {
            // Returns the text unchanged. The plain-text replies ("OK" checks and GetAppBooking)
            // pass through here; the JSON responses are deserialized directly without it.
            return result;
        }
        /// <summary>
        /// Construye la cadena que deberá consultarse al servidor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="functionType"></param>
        /// <returns></returns>
        static string BuildFunctionString(string key, string value, GarvaNiaFunctionTypes functionType)
        {
            // The prefix is followed directly by the key, so a configured path must end where a
            // query parameter can begin, as the fixed URLs do. Example: key "events" and value
            // "12", separator, "R7" give prefix + "events=12" + separator + "R7". The value is not
            // URL-encoded.
            if (functionType == GarvaNiaFunctionTypes.HotelCustomer)
            {
                // Reads GlobalVars.Hotel with no null check. A missing hotel throws
                // NullReferenceException, which the calling methods with a try block turn into
                // their default result.
                if (GlobalVars.Hotel.PathFunction == null)
                    return AZURE_FUNCTION_URL + key + "=" + value;
                else
                    return GlobalVars.Hotel.PathFunction + key + "=" + value;
            }
            // Only the GarvaNia type reaches this point. Its fallback is AZURE_FUNCTION_URL, the
            // same as the HotelCustomer branch.
            if (GlobalVars.Hotel.PathFunctionGarvaNia == null)
                return AZURE_FUNCTION_URL + key + "=" + value;
            else
                return GlobalVars.Hotel.PathFunctionGarvaNia + key + "=" + value;
        }
        /// <summary>
        /// Construye la URI que deberá consultarse al servidor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="functionType"></param>
        /// <returns></returns>
        static Uri BuildFunction(string key, string value, GarvaNiaFunctionTypes functionType)
        {
            // new Uri throws UriFormatException when the built string is not an absolute URI. This
            // is why POST callers use BuildFunctionString and pass the string straight to
            // PostAsync.
            return new Uri(BuildFunctionString(key, value, functionType));
        }

        /// <summary>
        /// Looks a hotel up by its code against the fixed URL only. It never reads
        /// GlobalVars.Hotel, so it does not depend on a hotel already being loaded.
        /// </summary>
        public static async Task<HotelUsuario> GetHotel(string codigoHotel)
        {
            // Preset so that any failure returns an empty HotelUsuario rather than null.
            HotelUsuario hotelUsuario = new HotelUsuario();
            try
            {
                using var client = new HttpClient();
                var uri = new Uri(AZURE_FUNCTION_URL + "hotel=" + codigoHotel);
                var response = await client.GetStringAsync(uri);

                // If the download or the deserialization throws, this assignment never runs and
                // the empty object from above is returned.
                hotelUsuario = JsonConvert.DeserializeObject<HotelUsuario>(response);
            }
            catch (Exception ex)
            {
                //Puede que se haya desconectado la red en este momento
            }
            return hotelUsuario;
        }

        /// <summary>
        /// Makes no request. It returns a new UltimaActualizacion with default values and completes
        /// synchronously.
        /// </summary>
        public static async Task<UltimaActualizacion> GetUltimaActualizacion() {
            return new UltimaActualizacion();
        }
        /// <summary>
        /// Value fields are the hotel id, then the app GUID. The raw reply is returned on success
        /// and "0" on any exception, so a reply of "0" from the server looks the same as a failure.
        /// </summary>
        public static async Task<string> GetAppBooking(string idHotel, Guid guidApp)
        {
            string result;
            try
            {
                using var client = new HttpClient();
                var uri = BuildFunction("getapp", idHotel + GlobalVars.FIELDSEPARATOR + guidApp.ToString(), GarvaNiaFunctionTypes.HotelCustomer);
                result = CleanResult(await client.GetStringAsync(uri));
            }
            catch (Exception ex)
            {
                result = "0";
            }

            return result;
        }
        /// <summary>
        /// Obtiene la información correspondiente a la reserva. 
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="codigoReserva"></param>
        /// <returns></returns>
        public static async Task<HotelUsuario> GetBooking(string idHotel, string codigoReserva)
        {
            // Preset so that callers get an empty HotelUsuario, not null, when the request fails.
            HotelUsuario hotelUsuario = new HotelUsuario();
            try
            {
                using var client = new HttpClient();
                // Field order is language number, hotel, booking code. The language goes as the
                // enum's integer value. Any failure leaves the empty HotelUsuario created above.
                var uri = BuildFunction("booking", ((int)GlobalVars.Idioma).ToString() + GlobalVars.FIELDSEPARATOR + idHotel + GlobalVars.FIELDSEPARATOR + codigoReserva, GarvaNiaFunctionTypes.HotelCustomer);
                var response = await client.GetStringAsync(uri);
                hotelUsuario = JsonConvert.DeserializeObject<HotelUsuario>(response);
            }
            catch (Exception ex)
            {
                //Puede que se haya desconectado la red en este momento
            }
            return hotelUsuario;
        }

        /// <summary>
        /// Descarga los ficheros XML desde el Storage de Azure
        /// </summary>
        /// <param name="idLocalizacion"></param>
        /// <param name="idioma"></param>
        /// <returns></returns>
        private static async Task<CulturaParent> GetCulturaStorage(string idLocalizacion, Idiomas idioma)
        {
            // LastUpdate is stamped with the local time before the download, so it records when
            // the read started even if parsing fails later.
            CulturaParent list = new CulturaParent();
            list.LastUpdate = DateTime.Now;
            list.List = new List<CulturaJSON>();

            var containerNameGarvaNia = GlobalVars.Hotel.GarvaNiaContainerName;
            // The container comes from the current hotel, and GetContainer parses
            // AzureStorage.StorageConnection, so both must be set. A missing blob yields null, and
            // StringReader then throws ArgumentNullException, which leaves this method because
            // there is no try here.
            string resultCultural = await AzureStorage.DownloadTextFile(AzureStorage.GetContainer(containerNameGarvaNia), "Cultura.xml");
            var xmlSerializer = new XmlSerializer(typeof(H2DCultura));
            using (System.IO.TextReader reader = new System.IO.StringReader(resultCultural))
            {
                H2DCultura elements = (H2DCultura)xmlSerializer.Deserialize(reader);

                // One CulturaJSON is built for each XML row. Fields that do not depend on language
                // are copied first, and coordinates are parsed through GlobalVars.String2Double.
                foreach (H2DCulturaItem e in elements.Row)
                {
                    CulturaJSON element = new CulturaJSON();

                    element.A = e.A;
                    element.B = e.B;
                    element.C = e.C;
                    element.CabeceraCultural = e.CabeceraCultural;
                    element.Foto = e.Foto;
                    element.Longitud = GlobalVars.String2Double(e.Longitud);
                    element.Latitud = GlobalVars.String2Double(e.Latitud);
                    element.RespuestaCorrecta = e.RespuestaCorrecta;

                    // Castellano takes the base columns and Aleman takes the ALE columns. Every
                    // other language falls to the ING columns.
                    switch (idioma)
                    {
                        case Idiomas.Castellano:
                            element.Pregunta = e.Pregunta;
                            element.Respuesta = e.Respuesta;
                            break;
                        case Idiomas.Aleman:
                            element.Pregunta = e.PreguntaALE;
                            element.Respuesta = e.RespuestaALE;
                            break;
                        default:
                            element.Pregunta = e.PreguntaING;
                            element.Respuesta = e.RespuestaING;
                            break;
                    }

                    list.List.Add(element);
                }
            }

            return list;
        }
        /// <summary>
        /// Obtiene información cultural
        /// </summary>
        /// <param name="idLocalizacion"></param>
        /// <param name="idioma"></param>
        /// <returns></returns>
        public static async Task<CulturaParent> GetCultural(string idLocalizacion, Idiomas idioma)
        {
            // Passes straight through, so storage and XML errors reach the caller.
            return await GetCulturaStorage(idLocalizacion, idioma);
        }

        /// <summary>
        /// Obtiene la lita de preguntas de la encuesta
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="idioma"></param>
        /// <returns></returns>
        public static async Task<EncuestaList> GetEncuesta(int idHotel, Idiomas idioma)
        {
            using HttpClient client = new HttpClient();
            // Field order here is hotel, then language number. This is the reverse of GetBooking,
            // which puts the language first.
            Uri uri = BuildFunction("encuesta", idHotel.ToString() + GlobalVars.FIELDSEPARATOR + ((int)idioma).ToString(), GarvaNiaFunctionTypes.HotelCustomer);
            // No try block: GetStringAsync throws HttpRequestException on a non-success status,
            // and that exception, like any deserialization error, goes to the caller.
            string result = await client.GetStringAsync(uri);

            return JsonConvert.DeserializeObject<EncuestaList>(result);
        }
        /// <summary>
        /// Añade una evento al hotel
        /// </summary>
        /// <param name="evento"></param>
        /// <returns></returns>
        public static async Task<bool> AddEvent(string idHotel, string idReserva, EventosAdd evento)
        {
            try
            {
                // The event object is sent as JSON in the body. Only the hotel and booking ids go
                // in the query value.
                string postBody = JsonConvert.SerializeObject(evento);
                string uriPath = BuildFunctionString("AddEvent", idHotel + GlobalVars.FIELDSEPARATOR + idReserva, GarvaNiaFunctionTypes.HotelCustomer);

                //you can add addtional headers to your post here
                var content = new StringContent(postBody, System.Text.Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.PostAsync(uriPath, content))
                using (HttpContent respContent = response.Content)
                {
                    // Success depends only on the body being exactly "OK". The HTTP status is not
                    // read, so an error reply whose body is anything else returns false.
                    if (CleanResult(await respContent.ReadAsStringAsync()) == "OK")
                        return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Actualiza un evento del hotel. Si el evento ha sido borrado nuevoState será igual a dos
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="idReserva"></param>
        /// <param name="GUIDReservaGarvaNia"></param>
        /// <param name="nuevoState"></param>
        /// <returns></returns>
        public static async Task<bool> UpdateEvent(string idHotel, string idReserva, string GUIDReservaGarvaNia, int nuevoState)
        {
            try
            {
                // Fields are hotel, booking, event GUID and state, in that order. Per the summary,
                // a state of 2 marks a deleted event.
                Uri uri = BuildFunction("UpdateEvent", idHotel + GlobalVars.FIELDSEPARATOR + idReserva + GlobalVars.FIELDSEPARATOR + GUIDReservaGarvaNia+GlobalVars.FIELDSEPARATOR+nuevoState.ToString(), GarvaNiaFunctionTypes.HotelCustomer);
                using HttpClient client = new HttpClient();
                string result = await client.GetStringAsync(uri);
                result = CleanResult(result);
                // Any body other than exactly "OK", including a different case or surrounding
                // whitespace, returns false because CleanResult changes nothing.
                if (result == "OK")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Envía las respuestas de la encuesta de satisfacción
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="idReserva"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool SendEncuesta(int version, string idHotel, string idReserva, EncuestaList list)
        {
            try
            {
                string postBody = JsonConvert.SerializeObject(list);
                // This is the only call in this file that uses the GarvaNia function type, so it
                // goes to Hotel.PathFunctionGarvaNia when that is set. Fields are hotel, booking,
                // then survey version.
                string uriPath = BuildFunctionString("resultencuesta", idHotel + GlobalVars.FIELDSEPARATOR + idReserva + GlobalVars.FIELDSEPARATOR + version.ToString(), GarvaNiaFunctionTypes.GarvaNia);

                //you can add addtional headers to your post here
                var content = new StringContent(postBody, System.Text.Encoding.UTF8, "application/json");
                // The method is synchronous: .Result blocks the calling thread until the POST and
                // the body read finish. Failures arrive wrapped in AggregateException, and the
                // catch below still turns them into false.
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = client.PostAsync(uriPath, content).Result)
                using (HttpContent respContent = response.Content)
                {
                    string result = respContent.ReadAsStringAsync().Result;
                    result = CleanResult(result);
                    if (result == "OK")
                        return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Envía los datos de Cardex al servidor
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="idReserva"></param>
        /// <param name="horaLlegada"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static async Task<bool> SendCardex(string idHotel, string idReserva, DateTime horaLlegada, List<Pax> list)
        {
            try
            {
                // Only passengers with a non-empty Nombre are sent. Example: a list of three where
                // one name is "" posts two Pax entries.
                List<Pax> paxesConNombre = new List<Pax>();
                foreach (Pax p in list)
                {
                    if (!string.IsNullOrEmpty(p.Nombre))
                    {
                        paxesConNombre.Add(p);
                    }
                }
                CardexJson cardex = new CardexJson();
                cardex.Paxes = paxesConNombre;
                // The stay dates come from GlobalVars.User, not from the parameters. Only the
                // arrival time is passed in.
                cardex.FechaLlegada = GlobalVars.User.FechaLlegada;
                cardex.FechaSalida = GlobalVars.User.FechaSalida;
                cardex.HoraLlegada = horaLlegada;
                cardex.GUIDApp = GlobalVars.Configuracion.GUIDApp;
                string postBody = JsonConvert.SerializeObject(cardex);
                // Fields are hotel, booking, language number, arrival hour and arrival minute.
                // Numbers are not zero-padded, so 09:05 is sent as "9" and "5". The full
                // horaLlegada is also carried in the JSON body.
                string uriPath = BuildFunctionString("cardex", idHotel +
                    GlobalVars.FIELDSEPARATOR + idReserva +
                    GlobalVars.FIELDSEPARATOR + GlobalVars.Configuracion.IdiomaInt.ToString() +
                    GlobalVars.FIELDSEPARATOR + horaLlegada.Hour.ToString() +
                    GlobalVars.FIELDSEPARATOR + horaLlegada.Minute.ToString(),
                    GarvaNiaFunctionTypes.HotelCustomer);

                //you can add addtional headers to your post here
                var content = new StringContent(postBody, System.Text.Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.PostAsync(uriPath, content))
                using (HttpContent respContent = response.Content)
                {
                    string result = await respContent.ReadAsStringAsync();
                    if (CleanResult(result) == "OK")
                        return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Envía datos sobre el uso de la app
        /// </summary>
        /// <param name="idHotel"></param>
        /// <param name="idReserva"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static async Task<bool> SendUsoApp(string idHotel, string idReserva, List<UsoApp> list)
        {
            try
            {
                // The whole usage list is serialized as a JSON array in the body.
                string postBody = JsonConvert.SerializeObject(list);
                string uriPath = BuildFunctionString("usoapp", idHotel + GlobalVars.FIELDSEPARATOR + idReserva, GarvaNiaFunctionTypes.HotelCustomer);

                //you can add addtional headers to your post here
                var content = new StringContent(postBody, System.Text.Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.PostAsync(uriPath, content))
                using (HttpContent respContent = response.Content)
                {
                    string result = await respContent.ReadAsStringAsync();
                    if (CleanResult(result) == "OK")
                        return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Descarga los ficheros XML desde el Storage de Azure
        /// </summary>
        /// <param name="idioma"></param>
        /// <param name="tipo"></param>
        /// <param name="localizaciones"></param>
        /// <param name="fechaLlegada"></param>
        /// <param name="fechaSalida"></param>
        /// <returns></returns>
        private static async Task<NoticiaParent> GetNoticiasStorage(Idiomas idioma, byte tipo, string localizaciones, DateTime fechaLlegada, DateTime fechaSalida)
        {
            NoticiaParent list = new NoticiaParent();
            list.LastUpdate = DateTime.Now;
            list.List = new List<NoticiaJSON>();

            var containerNameGarvaNia = GlobalVars.Hotel.GarvaNiaContainerName;
            // Reads Noticias.xml from the hotel's container. A missing blob makes StringReader
            // throw, and the exception reaches the caller, as in GetCulturaStorage.
            string resultText = await AzureStorage.DownloadTextFile(AzureStorage.GetContainer(containerNameGarvaNia), "Noticias.xml");
            var xmlSerializer = new XmlSerializer(typeof(H2DNoticias));
            using (System.IO.TextReader reader = new System.IO.StringReader(resultText))
            {
                H2DNoticias elements = (H2DNoticias)xmlSerializer.Deserialize(reader);

                foreach (H2DNoticia e in elements.Row)
                {
                    // Rows whose Tipo differs from the requested type are skipped entirely.
                    if (e.Tipo == tipo)
                    {
                        NoticiaJSON element = new NoticiaJSON();
                        element.idNoticia = e.IDNoticia;
                        element.cabecera = e.Cabecera;
                        element.lugarHora = e.LugarHora;
                        element.Web = e.Web;
                        element.longitud = GlobalVars.String2Double(e.Longitud);
                        element.latitud = GlobalVars.String2Double(e.Latitud);
                        element.Tipo = tipo;
                        // News items are kept only if at least one day of the stay falls inside
                        // their date range.
                        if (tipo == (byte)NewsPage.NewsType.Noticias)
                        {
                            element.fechaDesde = GlobalVars.String2DateTime(e.FechaDesde);
                            element.fechaHasta = GlobalVars.String2DateTime(e.FechaHasta);
                            bool interseccion = false;
                            // Steps one day at a time from arrival to departure, inclusive.
                            // Example: a stay from the 10th to the 12th and an item valid from the
                            // 12th to the 20th: the 10th and 11th fail, and the 12th matches, so
                            // the item is kept. The day d carries the arrival's time of day into
                            // each comparison.
                            for (DateTime d = fechaLlegada; d <= fechaSalida; d = d.AddDays(1))
                            {
                                if (d >= element.fechaDesde && d <= element.fechaHasta)
                                {
                                    interseccion = true;
                                    break;
                                }
                            }
                            if (!interseccion)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // For the other types, any row that has a FechaDesde is dropped. Only
                            // undated rows survive, and they get today as both bounds.
                            if (!string.IsNullOrEmpty(e.FechaDesde))
                            {
                                continue;
                            }
                            element.fechaDesde = DateTime.Today;
                            element.fechaHasta = DateTime.Today;
                        }
                        // The language rule matches the cultural data: Castellano takes Texto,
                        // Aleman takes TextoALE, and all others take TextoING.
                        switch (idioma)
                        {
                            case Idiomas.Castellano:
                                element.texto = e.Texto;
                                break;
                            case Idiomas.Aleman:
                                element.texto = e.TextoALE;
                                break;
                            default:
                                element.texto = e.TextoING;
                                break;
                        }
                        element.PathImagen = e.PathImagen;
                        element.Video360 = e.Video360;
                        element.SoloEstosDias = e.SoloEstosDias;
                        // Only the exact string "1" counts as true. Any other value, including
                        // null, gives false.
                        element.LocalizacionEsExacta = e.LocalizacionEsExacta == "1" ? true : false;
                        list.List.Add(element);
                    }
                }

            }
            return list;
        }

        /// <summary>
        /// Actualiza la información de novedades y eventos
        /// </summary>
        /// <param name="idioma"></param>
        /// <param name="tipo"></param>
        /// <param name="localizaciones"></param>
        /// <param name="fechaLlegada"></param>
        /// <param name="fechaSalida"></param>
        /// <returns></returns>
        public static async Task<NoticiaParent> GetNewsInfo(Idiomas idioma, byte tipo, string localizaciones, DateTime fechaLlegada, DateTime fechaSalida)
        {
            // Passes straight through, so errors from storage or XML parsing reach the caller.
            return await GetNoticiasStorage(idioma, tipo, localizaciones, fechaLlegada, fechaSalida);
        }

        /// <summary>
        /// Obtiene los eventos que realizará el hotel a la que asiste el huésped
        /// </summary>
        /// <param name="idhotel"></param>
        /// <param name="idReserva"></param>
        /// <returns></returns>
        public static async Task<EventosResult> GetEvents(string idhotel, string idReserva)
        {
            // The events list is preset so that a failed request returns an object with an empty
            // list rather than null.
            EventosResult events = new EventosResult();
            events.List = new List<Eventos>();
            try
            {
                using var client = new HttpClient();
                var uri = BuildFunction("events", idhotel + GlobalVars.FIELDSEPARATOR + idReserva, GarvaNiaFunctionTypes.HotelCustomer);
                var response = await client.GetStringAsync(uri);
                // On success this replaces the preset object entirely, so the list comes only from
                // the server's JSON.
                events = JsonConvert.DeserializeObject<EventosResult>(response);
            }
            catch (Exception ex)
            {

            }

            return events;
        }

        /// <summary>
        /// Inserta una acción en la eBDD relacionada con la pecera
        /// </summary>
        /// <param name="idpez"></param>
        /// <param name="accion"></param>
        /// <returns></returns>
        public static async Task<string> InsertarAccionPecera(int idpez,string accion)
        {
            using HttpClient client = new HttpClient();
            // Uses the fixed URL with the key "action" and joins the fish id and action with the
            // separator. There is no try block, and the raw reply body is returned.
            Uri uri = new Uri(AZURE_FUNCTION_URL + "action=" + idpez.ToString() + GlobalVars.FIELDSEPARATOR + accion);
            return await client.GetStringAsync(uri);
        }


    }

}
