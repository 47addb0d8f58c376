/*
 * Holds the fixed numbers that the pages share: the four languages, the results of the connection
 * check made before a download, the page type shown as a list, and the id of every localized text.
 * Pages pass a TextLocationID member to AppLocation.GetTextLocation to get a label in the current
 * language; EventosPage, for example, uses Si and No for its confirmation buttons.
 */
namespace GarvaNia
{
    /// <summary>
    /// Idiomas de la app, en el orden de GlobalVars.SufijoIdiomas.
    /// </summary>
    public enum Idiomas
    {
        /// <summary>
        /// The explicit values 0 to 3 double as positions in the language order, so renumbering or
        /// reordering these members makes an index pick a different language.
        /// </summary>
        Castellano = 0,
        Ingles = 1,
        Aleman = 2,
        Frances = 3
    }

    /// <summary>
    /// Resultado de comprobar la conexión antes de descargar.
    /// </summary>
    public enum CheckWifiStates
    {
        /// <summary>
        /// These values are implicit (0, 1 and 2), so inserting a member before Correct shifts the
        /// number of every member after it.
        /// </summary>
        NoInternet,
        Ask,
        Correct
    }

    /// <summary>
    /// Tipos de PaginaTipo1.TipoPagina; Type1 se muestra como lista.
    /// </summary>
    public static class TipoPagina
    {
        /// <summary>
        /// It is an int constant rather than an enum member, so it can be compared with the int
        /// field PaginaTipo1.TipoPagina without a cast; because it is const, its value is compiled
        /// into the code that uses it.
        /// </summary>
        public const int Type1 = 1;
    }

    /// <summary>
    /// Identificadores de los textos de AppLocation.SetTexts.
    /// </summary>
    public enum TextLocationID
    {
        /// <summary>
        /// The number identifies the text, not the name, so changing a value points the member at
        /// another text or at none. Ids are grouped by screen in blocks: validation from 1, main
        /// from 100, news from 200, first run from 300, and so on up to the general messages from
        /// 9000. The gaps inside a block, such as 103 or 106, have no member here.
        /// </summary>
        Validation_Bienvenido = 1,
        Validation_BotonCheck = 2,
        Validation_Error = 3,
        Validation_Guion = 4,
        Validation_HotelNotFound = 5,
        Validation_ReservaNotFound = 6,
        Validation_CodigoErroneo = 7,
        Validation_Title = 8,
        Main_Nombre = 100,
        Main_Habitacion = 101,
        Main_Llegada = 102,
        Main_Hotel = 104,
        Main_Regimen = 105,
        Main_QuePaxEs = 108,
        Main_ReservaRecargada = 110,
        Animacion_Titulo = 200,
        News_UsandoPosicionHotel = 202,
        News_UsandoPosicionActual = 203,
        News_Update = 204,
        New_Playas = 205,
        News_NoHayEventos = 206,
        News_DatosSonCorrectos = 207,
        FirstTime_TamañoLetra = 302,
        FirstTime_TamañoLetraEt = 303,
        Welcome_BotonAceptar = 304,
        FirstTime_Button = 306,
        Information_PopUP_Hoy = 350,
        Eventos_Titulo = 400,
        Eventos_Opciones = 401,
        Eventos_Cancelar = 402,
        Eventos_Utilizar = 403,
        Eventos_AvisoUtilizar = 404,
        Eventos_SeguroCancelar = 405,
        Eventos_SeguroUtilizar = 406,
        Eventos_Volver = 407,
        Eventos_NoHayDatos = 408,
        Sudoku_Titulo = 601,
        Games_StartNewGame = 602,
        Sudoku_Winner = 603,
        Parejas_Titulo = 650,
        Parejas_Winner = 651,
        Games_Titulo = 700,
        Games_Sudoku = 701,
        Games_Quiz = 702,
        Games_Parejas = 703,
        Games_ElijaNivel = 704,
        Cultura_Titulo = 800,
        Quiz_Siguiente = 1001,
        Quiz_Aciertos = 1002,
        Quiz_Final = 1003,
        Encuesta_Titulo = 1100,
        /// <summary>
        /// These are the generic yes and no labels, shared by every screen rather than kept in a
        /// screen's block.
        /// </summary>
        Si = 1200,
        No = 1201,
        Cardex_Titulo = 1300,
        Cardex_Nombre = 1301,
        Cardex_Apellido1 = 1302,
        Cardex_Apellido2 = 1303,
        Cardex_FNacimiento = 1304,
        Cardex_DNI = 1305,
        Cardex_Pais = 1306,
        Cardex_DatosPersonales = 1307,
        Cardex_Documentacion = 1308,
        Cardex_TipoDoc = 1309,
        Cardex_Transmitir = 1310,
        Cardex_SeguroTransmitir = 1311,
        Cardex_SiDatosCorrectos = 1312,
        Cardex_NoDatosCorrectos = 1313,
        Cardex_Sexo = 1314,
        Cardex_Hombre = 1315,
        Cardex_Mujer = 1316,
        Cardex_FExpedicion = 1317,
        Cardex_Direccion = 1318,
        Cardex_CP = 1319,
        Cardex_Poblacion = 1320,
        Cardex_Provincia = 1321,
        Cardex_DatosIncorrectos = 1322,
        Cardex_FaltanDatosPax1 = 1323,
        Cardex_FaltanDatosPax2 = 1324,
        Cardex_FaltanDatosPax3 = 1325,
        Cardex_FaltanDatosPax4 = 1326,
        Cardex_FaltanDatosPax5 = 1327,
        HoraLLegada_Info = 1400,
        HoraLLegada_OK = 1401,
        HoraLlegada_NoSe = 1402,
        Promocion_Oferta = 3000,
        Promocion_Oferta_Si = 3001,
        Promocion_Oferta_No = 3002,
        News_Titulo = 3100,
        Configuration_DeleteKeys = 3200,
        Configuration_AppExit = 3201,
        Configuration_InformacionMovil = 3202,
        Configuration_CargarReserva = 3203,
        Configuration_Reinicializar = 3204,
        FechasEstancia_Texto = 3205,
        Configuration_TextoLegal = 3206,
        Internet_NoHayInternet = 9000,
        Transmitiendo = 9002,
        Descargando = 9003,
        NoPuedeUsarApp = 9004,
        Ubicacion = 9005,
        UbicacionNoDisponible = 9006,
        Error_VuelvaIntentarlo = 9007,
        DeseaActualizarLista = 9008,
        DatosActualizados = 9009,
        ActualizarApp = 9011,
        /// <summary>
        /// The fourteen allergen names take consecutive ids from 9100 (Altramuces) to 9113
        /// (Sesamo), with the question EsVdAlergicoA right after them at 9114.
        /// </summary>
        Altramuces = 9100,
        Apio = 9101,
        Cacahuetes = 9102,
        Crustaceos = 9103,
        Gluten = 9104,
        Huevos = 9105,
        Leche = 9106,
        Moluscos = 9107,
        Mostaza = 9108,
        NuecesDerivados = 9109,
        Pescado = 9110,
        Soja = 9111,
        Sulfitos = 9112,
        Sesamo = 9113,
        EsVdAlergicoA = 9114,
        Loading_Inicializando = 9200
    }
}
