/*
 * Holds one set of app settings as plain auto-properties with no logic of its own: feature
 * switches, start text, season and creation dates, the PreciosRegimen and PreciosTipoHab lists,
 * and nested Guion_Main and Guion_SubGuion objects.
 */
namespace GarvaNia
{
    public class Guion
    {
      



        /// <summary>
        /// Starts at 1; every other property keeps its type's default (null, 0, false or
        /// DateTime.MinValue) until something assigns it.
        /// </summary>
        public int Version { get; set; } = 1;
        public int VersionAppNumber { get; set; }
        public bool PermitirEnlaceReserva { get; set; }
        public bool AllowGames { get; set; }
        public bool AllowQuizGame { get; set; }
        public System.DateTime AppStartDate { get; set; }
        public string AppStartDateText { get; set; }
        public string StartText { get; set; }
        public string StartTextFixed { get; set; }
        public int HorasEntreRecargaTexto { get; set; }
        public string CheckInOnlineURL { get; set; }
        public System.DateTime FechaAperturaTemporada { get; set; }
        public System.DateTime FechaCierreTemporada { get; set; }
        public System.DateTime FechaCreacion { get; set; }

        public Guion_Main Main { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both stay null until assigned.
        /// </summary>
        public System.Collections.Generic.List<Guion_PreciosRegimen> PreciosRegimen { get; set; }
        public System.Collections.Generic.List<Guion_PreciosTipoHab> PreciosTipoHab { get; set; }

        public Guion_SubGuion SubGuion { get; set; }

        public bool DemoPopUpInformacion { get; set; }
        public bool UsePopUpInformacion { get; set; }
        public bool SendAppData { get; set; }

    }




}
