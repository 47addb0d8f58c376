/*
 * Holds one hotel's settings as plain data: storage and function paths, coordinates, colours and
 * fonts as strings, legal HTML, language ids and a text reload interval in hours.
 */
namespace NorviDex
{
	public class Hotel
	{
		/// <summary>
		/// These four members are public fields rather than properties, so a serializer that maps
		/// only properties leaves them at their initial null or false.
		/// </summary>
		public string ContainerName = null;
		public string GarvaNiaContainerName = null;
		public bool SendAppData = false;
		public bool SendAppDataForce = false;
		public int IDHotel { get; set; }
		public string NHotel { get; set; }
		public string Localizaciones { get; set; }
		public double Longitud { get; set; }
		public double Latitud { get; set; }
		public string PathFunction { get; set; }
		public string PathStorage { get; set; }
		public string PathGarvaNiaStorage { get; set; }
        public string TitularFont { get; set; }
        public string TextoLightFont { get; set; }

        /// <summary>
        /// Colours are kept as strings, so their format is whatever the consumer parses.
        /// </summary>
        public string BackGroundPrimaryColor { get; set; }
		public string LabelPrimaryColor { get; set; }
		public string BackGroundPagesColor { get; set; }
		public string BackGroundMainPageColor { get; set; }
        public string LabelMainPageColor { get; set; }

        public string TextMainPageColor { get; set; }

        public string SimpleListViewPageBackGroundColor { get; set; }
        public string SimpleListViewPageTextColor { get; set; }
        public string HotelDetailPageBackGroundColor { get; set; }

        public string BigImageHeaderPageBackGroundColor { get; set; }
        public string BigImageHeaderPageTextColor { get; set; }
        public string LabelHeaderColor { get; set; }
        public string LabelDescriptionColor { get; set; }

        public string LegalTextHTML { get; set; }

        /// <summary>
        /// Idiomas has no initializer and stays null until set.
        /// </summary>
        public int[] Idiomas { get; set; }

		public string AzureBlobCadenaConexion1 { get; set; }

		public string PathFunctionGarvaNia { get; set; }

		public string LocalizadorInternoHotel { get; set; }

		public int HorasEntreRecargaTexto { get; set; }
	}
}
