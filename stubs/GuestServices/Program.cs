// Stand-in for the hotel's guest-services functions (GetCustomerInfo?key=value), serving data.json; not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorviDex;

namespace GuestServices
{
    /// <summary>Same JSON shape as EncuestaPage.Encuesta in the app.</summary>
    public class Encuesta
    {
        public int NumLinea { get; set; }
        public string Pregunta { get; set; }
        public int Puntuacion { get; set; }
    }

    /// <summary>Same JSON shape as EncuestaPage.EncuestaList in the app.</summary>
    public class EncuestaList
    {
        public List<Encuesta> List { get; set; }
        public string Comentarios { get; set; }
    }

    /// <summary>Same JSON shape as PeceraPage.ActionResult in the app.</summary>
    public class ActionResult
    {
        public bool Result { get; set; }
    }

    public class Booking
    {
        public string Hotel { get; set; }
        public Guid? GUIDApp { get; set; }
        public Usuario Usuario { get; set; }
        public List<Eventos> Eventos { get; set; } = new List<Eventos>();
        public CardexJson Cardex { get; set; }
    }

    public class Data
    {
        public List<Hotel> Hotels { get; set; } = new List<Hotel>();
        public List<Booking> Bookings { get; set; } = new List<Booking>();
        /// <summary>Survey questions by language number (0 ESP, 1 ING, 2 ALE, 3 FRA).</summary>
        public Dictionary<string, List<string>> Encuesta { get; set; } = new Dictionary<string, List<string>>();
        // What the app sends, kept for later calls.
        public List<object[]> EncuestasRecibidas { get; set; } = new List<object[]>();
        public List<object[]> UsoApp { get; set; } = new List<object[]>();
        public List<string[]> Acciones { get; set; } = new List<string[]>();
    }

    public static class Program
    {
        static Data data;
        static readonly object gate = new object();

        public static async Task<int> Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "upload")
                return await Uploader.Run(args.Skip(1).ToArray());

            string dataFile = Environment.GetEnvironmentVariable("GUESTSERVICES_DATA")
                ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            data = JsonConvert.DeserializeObject<Data>(Template.Expand(File.ReadAllText(dataFile)));

            string port = Environment.GetEnvironmentVariable("GUESTSERVICES_PORT") ?? "7071";
            var builder = WebApplication.CreateBuilder(new string[0]);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.MapMethods("/api/GetCustomerInfo", new[] { "GET", "POST" }, Handle);
            Console.WriteLine("GuestServices listening on http://127.0.0.1:" + port + "/api/GetCustomerInfo");
            await app.RunAsync();
            return 0;
        }

        static async Task Handle(HttpContext ctx)
        {
            string body = null;
            if (HttpMethods.IsPost(ctx.Request.Method))
                using (var reader = new StreamReader(ctx.Request.Body))
                    body = await reader.ReadToEndAsync();

            var q = ctx.Request.Query.FirstOrDefault();
            object reply;
            try
            {
                lock (gate)
                    reply = Answer(q.Key ?? "", ((string)q.Value ?? "").Split('|'), body);
            }
            catch (Exception ex)
            {
                reply = "Error: " + ex.Message;
            }
            Console.WriteLine(ctx.Request.Method + " " + q.Key + "=" + q.Value + " -> " + (reply is string s ? s : reply.GetType().Name));
            if (reply is string text)
            {
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.WriteAsync(text);
            }
            else
            {
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(JsonConvert.SerializeObject(reply, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            }
        }

        static Hotel FindHotel(string id) =>
            data.Hotels.FirstOrDefault(h => h.IDHotel.ToString() == id || h.LocalizadorInternoHotel == id);

        static Booking FindBooking(string hotel, string code)
        {
            var h = FindHotel(hotel);
            if (h == null) return null;
            return data.Bookings.FirstOrDefault(b => FindHotel(b.Hotel) == h && b.Usuario.IDReserva == code);
        }

        static string Part(string[] p, int i) => i < p.Length ? p[i] : "";

        /// <summary>One reply per call of AzureFunction.cs: a string goes out as plain text, anything else as JSON.</summary>
        static object Answer(string key, string[] p, string body)
        {
            switch (key.ToLowerInvariant())
            {
                case "hotel":
                    {
                        var h = FindHotel(Part(p, 0));
                        return h != null ? new HotelUsuario { Hotel = h, FunctionResult = "OK" }
                                         : new HotelUsuario { FunctionResult = "The hotel " + Part(p, 0) + " was not found" };
                    }
                case "booking": // LANG|HOTEL|CODE
                    {
                        var h = FindHotel(Part(p, 1));
                        var b = FindBooking(Part(p, 1), Part(p, 2));
                        if (h == null) return new HotelUsuario { FunctionResult = "The hotel " + Part(p, 1) + " was not found" };
                        if (b == null) return new HotelUsuario { Hotel = h, FunctionResult = "The booking " + Part(p, 2) + " was not found at " + h.NHotel };
                        if (b.Usuario.Cancelada) return new HotelUsuario { Hotel = h, FunctionResult = "The booking " + Part(p, 2) + " is cancelled" };
                        return new HotelUsuario { Hotel = h, Usuario = b.Usuario, FunctionResult = "OK" };
                    }
                case "getapp": // HOTEL|GUID
                    {
                        var h = FindHotel(Part(p, 0));
                        if (h == null || !Guid.TryParse(Part(p, 1), out Guid g)) return "0";
                        var b = data.Bookings.FirstOrDefault(x => FindHotel(x.Hotel) == h && x.GUIDApp == g && !x.Usuario.Cancelada);
                        return b != null ? b.Usuario.IDReserva : "0";
                    }
                case "events": // HOTEL|BOOKING
                    {
                        var b = FindBooking(Part(p, 0), Part(p, 1));
                        return b != null ? new EventosResult { List = b.Eventos, FunctionResult = "OK" }
                                         : new EventosResult { List = new List<Eventos>(), FunctionResult = "The booking " + Part(p, 1) + " was not found" };
                    }
                case "updateevent": // HOTEL|BOOKING|GUID|STATE
                    {
                        var b = FindBooking(Part(p, 0), Part(p, 1));
                        var e = b?.Eventos.FirstOrDefault(x => string.Equals(x.GUIDReservaGarvaNia, Part(p, 2), StringComparison.OrdinalIgnoreCase));
                        if (e == null) return "The event " + Part(p, 2) + " was not found";
                        if (!int.TryParse(Part(p, 3), out int estado)) return "Wrong state";
                        e.Estado = estado;
                        e.FechaHoraUsoCancelacion = DateTime.Now;
                        return "OK";
                    }
                case "addevent": // HOTEL|BOOKING, body EventosAdd
                    {
                        var b = FindBooking(Part(p, 0), Part(p, 1));
                        if (b == null) return "The booking " + Part(p, 1) + " was not found";
                        if (string.IsNullOrWhiteSpace(body)) return "No event";
                        // EventosAdd's fields are named as in Eventos, so the body is read as an Eventos (Estado 0: Pendiente).
                        var e = JObject.Parse(body).ToObject<Eventos>();
                        e.GUIDReservaGarvaNia = Guid.NewGuid().ToString();
                        if (e.FechaHora == default) e.FechaHora = DateTime.Now;
                        b.Eventos.Add(e);
                        return "OK";
                    }
                case "encuesta": // HOTEL|LANG
                    {
                        var list = new EncuestaList { List = new List<Encuesta>() };
                        if (FindHotel(Part(p, 0)) == null) return list;
                        if (!data.Encuesta.TryGetValue(Part(p, 1), out var preguntas)) data.Encuesta.TryGetValue("1", out preguntas);
                        int n = 1;
                        foreach (var pregunta in preguntas ?? new List<string>())
                            list.List.Add(new Encuesta { NumLinea = n++, Pregunta = pregunta });
                        return list;
                    }
                case "resultencuesta": // HOTEL|BOOKING|VERSION, body EncuestaList
                    {
                        if (FindHotel(Part(p, 0)) == null) return "The hotel " + Part(p, 0) + " was not found";
                        var list = JsonConvert.DeserializeObject<EncuestaList>(body ?? "");
                        if (list?.List == null) return "No answers";
                        data.EncuestasRecibidas.Add(new object[] { Part(p, 0), Part(p, 1), Part(p, 2), list });
                        return "OK";
                    }
                case "cardex": // HOTEL|BOOKING|LANG|H|M, body CardexJson
                    {
                        var b = FindBooking(Part(p, 0), Part(p, 1));
                        if (b == null) return "The booking " + Part(p, 1) + " was not found";
                        var c = JsonConvert.DeserializeObject<CardexJson>(body ?? "");
                        if (c?.Paxes == null || c.Paxes.Count == 0) return "No travellers";
                        if (c.Paxes.Any(x => string.IsNullOrWhiteSpace(x.Nombre))) return "A traveller has no name";
                        b.Cardex = c;
                        b.Usuario.CardexTransmitido = true;
                        if (c.GUIDApp != Guid.Empty)
                        {
                            foreach (var other in data.Bookings.Where(x => x.GUIDApp == c.GUIDApp)) other.GUIDApp = null;
                            b.GUIDApp = c.GUIDApp;
                        }
                        return "OK";
                    }
                case "usoapp": // HOTEL|BOOKING, body List<UsoApp>
                    {
                        if (FindHotel(Part(p, 0)) == null) return "The hotel " + Part(p, 0) + " was not found";
                        var list = JsonConvert.DeserializeObject<List<UsoApp>>(body ?? "");
                        if (list == null) return "No records";
                        data.UsoApp.Add(new object[] { Part(p, 0), Part(p, 1), list });
                        return "OK";
                    }
                case "action": // FISH|ACTION
                    data.Acciones.Add(new[] { Part(p, 0), Part(p, 1), DateTime.Now.ToString("s") });
                    return new ActionResult { Result = true };
            }
            return "Unknown call " + key;
        }
    }
}
