/*
 * Defines the news and event rows shown in lists, plus the classes that map "root"/"row" XML onto
 * objects through XmlSerializer attributes. A Noticia is either a date header or an event item,
 * and the EsCabeceraFecha flag picks its caption, colors and height. The parameterless constructor
 * makes a header, and OnCreate later turns it into an event. The two JSON constructors copy their
 * fields and then call Update, which derives TextoLimitado and ImageName from Texto and
 * PathImagen. The H2D classes keep every XML value as text, except Tipo, which is parsed as a
 * byte.
 */
using Syncfusion.SfPdfViewer.XForms;
using NorviDex;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarvaNia.Models
{
    public class Noticia
    {
        public DateTime? Fecha { get; set; }
        public string Cabecera { get; set; }
        public string CabeceraING { get; set; }
        public string CabeceraALE { get; set; }
        public string Texto { get; set; }
        public string TextoING { get; set; }
        public string TextoALE { get; set; }
        public string LugarHora { get; set; }
        public string ImageName { get; set; }
        public string TextoLimitado { get; set; }
        public byte Tipo { get; set; }
        public string PathImagen { get; set; }
        public string Dia { get; set; }
        public int IDNoticia { get; set; }
        public DateTime FechaDesde { get; set; }
        public DateTime FechaHasta { get; set; }
        public double Latitud { get; set; }
        public double Longitud { get; set; }
        public string Distancia { get; set; }
        public double DistanciaNumerico { get; set; }
        /// <summary>
        /// Letras de los días de la semana (DLMXJVS) en que se repite; null si no se repite.
        /// </summary>
        public string SoloEstosDias { get; set; }
        public string Web { get; set; }
        public string Video360 { get; set; }

        /// <summary>
        /// Starts false, so rows built from JSON are event items; only the parameterless
        /// constructor sets it to true.
        /// </summary>
        public bool EsCabeceraFecha = false;
        /// <summary>
        /// Returns Cabecera only for header rows. CabeceraItem below does the reverse, so a row
        /// with a Cabecera fills exactly one of the two.
        /// </summary>
        public string CabeceraFecha
        {
            get
            {
                if (EsCabeceraFecha)
                    return Cabecera;
                return null;
            }
        }
        public string CabeceraItem
        {
            get
            {
                if (!EsCabeceraFecha)
                    return Cabecera;
                return null;
            }
        }


        /// <summary>
        /// Header rows get the "LabelHeaderColor" resource as background with white text, while
        /// event rows have a transparent background and text in that color.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                if (EsCabeceraFecha)
                    return (Color)Application.Current.Resources["LabelHeaderColor"];

                return Color.Transparent;
            }
        }

        public Color TextColor
        {
            get
            {
                if (EsCabeceraFecha)
                    return Color.White;

                return (Color)Application.Current.Resources["LabelHeaderColor"];
            }
        }

        /// <summary>
        /// Row height in list units: 25 for a date header and 140 for an event.
        /// </summary>
        public int Height
        {
            get
            {
                if (EsCabeceraFecha)
                    return 25;
                return 140;
            }
        }

        /// <summary>
        /// Una fila creada así es una cabecera de fecha, hasta que OnCreate la convierte en evento.
        /// </summary>
        public Noticia()
        {
            EsCabeceraFecha = true;
        }

        public Noticia(NoticiaJSON json)
        {
            // A null or non-numeric idNoticia leaves IDNoticia at 0 instead of throwing.
            int.TryParse(json.idNoticia, out int id);
            IDNoticia = id;
            Cabecera = json.cabecera;
            LugarHora = json.lugarHora;
            Texto = json.texto;
            PathImagen = json.PathImagen;
            FechaDesde = json.fechaDesde;
            FechaHasta = json.fechaHasta;
            Latitud = json.latitud;
            Longitud = json.longitud;
            DistanciaNumerico = (double)json.distancia;
            SoloEstosDias = json.SoloEstosDias;
            Web = json.Web;
            Video360 = json.Video360;
            Tipo = json.Tipo;
            // Update runs last because it reads Texto and PathImagen, which are set above.
            Update();
        }

        public Noticia(CulturaJSON json)
        {
            Cabecera = json.CabeceraCultural;
            Texto = json.Respuesta;
            // The image path is built from the quiz photo id, so Foto "12" gives
            // "*Cultural/ZQuiz12.jpg". IDNoticia and the dates keep their default values.
            PathImagen = "*Cultural/ZQuiz" + json.Foto + ".jpg";
            Latitud = json.Latitud;
            Longitud = json.Longitud;
            Update();
        }

        /// <summary>
        /// Completa un evento creado con sus datos: deja de ser cabecera y prepara texto e imagen.
        /// </summary>
        public void OnCreate()
        {
            EsCabeceraFecha = false;
            // Update derives its values from the fields as they are now, so data set after this
            // call does not reach TextoLimitado or ImageName.
            Update();
        }

        public Noticia Clonar()
        {
            // The copy is shallow, but every member is a value type or an immutable string, so
            // changing the clone leaves the original unchanged.
            return (Noticia)MemberwiseClone();
        }

        /// <summary>
        /// Guarda la imagen en la caché de CachedImage.
        /// </summary>
        public async Task CargarCache()
        {
            // Only http addresses are cached. A header row that never ran Update has a null
            // ImageName and is skipped.
            if (ImageName != null && ImageName.StartsWith("http"))
                await CachedImage.LoadToFileAsync(ImageName);
        }

        private void Update()
        {
            // An empty path is turned into null before it is passed to Storage, so both mean "no
            // image".
            if (PathImagen == string.Empty)
                PathImagen = null;

            // Texto must not be null here. A 200-character text becomes its first 150 characters
            // plus "...", 153 characters in all, and 150 or fewer are kept unchanged.
            if (Texto.Length > 150)
                TextoLimitado = Texto.Substring(0, 150) + "...";
            else
                TextoLimitado = Texto;

            if (Dia == string.Empty)
                Dia = null;

            // Expects Storage to return a UriImageSource. Any other source makes the as-cast null
            // and the Uri access throw.
            ImageName = (Storage.GetImageSourceFromHotelFolder(PathImagen, true) as UriImageSource).Uri.AbsoluteUri;
        }

    }

    /// <summary>
    /// Preguntas culturales guardadas bajo "cultural".
    /// </summary>
    public class Cultural
    {
        /// <summary>
        /// Stores the quiz entries in JSON form, which the CulturaJSON constructor of Noticia can
        /// turn into rows.
        /// </summary>
        public List<CulturaJSON> Items { get; set; }
    }

    /// <summary>
    /// One quiz question with three options (A, B, C), the correct answer and its explanation, in
    /// Spanish, English and German variants.
    /// </summary>
    [XmlRootAttribute(ElementName = "row")]
    public class H2DCulturaItem
    {
        [XmlElementAttribute(ElementName = "IDCultura")]
        public string IDCultura { get; set; }
        [XmlElementAttribute(ElementName = "Foto")]
        public string Foto { get; set; }
        [XmlElementAttribute(ElementName = "pregunta")]
        public string Pregunta { get; set; }
        [XmlElementAttribute(ElementName = "A")]
        public string A { get; set; }
        [XmlElementAttribute(ElementName = "B")]
        public string B { get; set; }
        [XmlElementAttribute(ElementName = "C")]
        public string C { get; set; }
        [XmlElementAttribute(ElementName = "RespuestaCorrecta")]
        public string RespuestaCorrecta { get; set; }
        [XmlElementAttribute(ElementName = "Respuesta")]
        public string Respuesta { get; set; }
        [XmlElementAttribute(ElementName = "CabeceraCultural")]
        public string CabeceraCultural { get; set; }
        /// <summary>
        /// A list so that repeated IDLocalizacion elements inside one row are all collected, one
        /// string each.
        /// </summary>
        [XmlElementAttribute(ElementName = "IDLocalizacion")]
        public List<string> IDLocalizacion { get; set; }
        /// <summary>
        /// Coordinates stay as text here, unlike the double fields of Noticia.
        /// </summary>
        [XmlElementAttribute(ElementName = "Longitud")]
        public string Longitud { get; set; }
        [XmlElementAttribute(ElementName = "Latitud")]
        public string Latitud { get; set; }

        [XmlElementAttribute(ElementName = "PreguntaING")]
        public string PreguntaING { get; set; }
        [XmlElementAttribute(ElementName = "PreguntaALE")]
        public string PreguntaALE { get; set; }
        [XmlElementAttribute(ElementName = "RespuestaING")]
        public string RespuestaING { get; set; }
        [XmlElementAttribute(ElementName = "RespuestaALE")]
        public string RespuestaALE { get; set; }
    }

    [XmlRootAttribute(ElementName = "root")]
    public class H2DCultura
    {
        /// <summary>
        /// Each repeated "row" child of "root" becomes one item. A root with no rows leaves the
        /// list empty or null, depending on the serializer.
        /// </summary>
        [XmlElementAttribute(ElementName = "row")]
        public List<H2DCulturaItem> Row { get; set; }
    }

    /// <summary>
    /// Maps one "row" element of Noticias.xml. Tipo chooses the list the row belongs to.
    /// </summary>
    [XmlRootAttribute(ElementName = "row")]
    public class H2DNoticia
    {
        [XmlElementAttribute(ElementName = "IDNoticia")]
        public string IDNoticia { get; set; }
        [XmlElementAttribute(ElementName = "Cabecera")]
        public string Cabecera { get; set; }
        [XmlElementAttribute(ElementName = "LugarHora")]
        public string LugarHora { get; set; }
        [XmlElementAttribute(ElementName = "Web")]
        public string Web { get; set; }
        [XmlElementAttribute(ElementName = "Longitud")]
        public string Longitud { get; set; }
        [XmlElementAttribute(ElementName = "Latitud")]
        public string Latitud { get; set; }
        /// <summary>
        /// Dates are read as raw text. No format is imposed at this level.
        /// </summary>
        [XmlElementAttribute(ElementName = "FechaDesde")]
        public string FechaDesde { get; set; }
        [XmlElementAttribute(ElementName = "FechaHasta")]
        public string FechaHasta { get; set; }
        [XmlElementAttribute(ElementName = "Texto")]
        public string Texto { get; set; }
        [XmlElementAttribute(ElementName = "TextoING")]
        public string TextoING { get; set; }
        [XmlElementAttribute(ElementName = "TextoALE")]
        public string TextoALE { get; set; }
        [XmlElementAttribute(ElementName = "PathImagen")]
        public string PathImagen { get; set; }
        [XmlElementAttribute(ElementName = "Video360")]
        public string Video360 { get; set; }
        [XmlElementAttribute(ElementName = "SoloEstosDias")]
        public string SoloEstosDias { get; set; }
        [XmlElementAttribute(ElementName = "LocalizacionEsExacta")]
        public string LocalizacionEsExacta { get; set; }
        /// <summary>
        /// The only typed field. XmlSerializer parses the text as a byte, so a non-numeric value or
        /// one outside 0–255 makes deserialization fail.
        /// </summary>
        [XmlElementAttribute(ElementName = "Tipo")]
        public byte Tipo { get; set; }
    }

    [XmlRootAttribute(ElementName = "root")]
    public class H2DNoticias
    {
        [XmlElementAttribute(ElementName = "row")]
        public List<H2DNoticia> Row { get; set; }
    }
}
