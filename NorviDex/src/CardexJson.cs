using System;
using System.Collections.Generic;

namespace NorviDex
{
	/// <summary>
	/// Check-in form as sent from the app or the web, keyed by booking number.
	/// </summary>
	public class CardexJson
	{
		public List<Pax> Paxes { get; set; }
		public string Bono { get; set; }
		public DateTime FechaLlegada { get; set; }
		public DateTime FechaSalida { get; set; }
		public int NumReserva { get; set; }
		public DateTime HoraLlegada { get; set; }
		/// <summary>
		/// Guid informado desde la App (Nº identificativo de dispositivo) para controlar los envíos
		/// </summary>
		public Guid GUIDApp { get; set; }
		/// <summary>
		/// 0 -> desde la APP del cliente
		/// 1 -> desde la web
		/// </summary>
		public int Origen { get; set; }
	}

	public class Pax
	{
		public int Index { get; set; }
		public string Nombre { get; set; }
		public string Apellido1 { get; set; }
		public string Apellido2 { get; set; }
		public int IDPaisDireccion { get; set; }
		public string Pais { get; set; }
		public DateTime FechaNacimiento { get; set; }
		public string DNI { get; set; }
		/// <summary>
		/// 0 -> DNI, "D"
		/// 1 -> Pasaporte, "P"
		/// </summary>
		public int TipoDoc { get; set; }

		public string GetTipoDoc()
		{
			// Anything other than 1, including unknown codes, is sent as "D".
			switch (TipoDoc)
			{
				case 0:
					return "D";
				case 1:
					return "P";
				default:
					return "D";
			}
		}

		public DateTime FechaExpedicion { get; set; }
		public string PaisDoc { get; set; }
		public int IDPaisDoc { get; set; }
		public string Email { get; set; }
		public string Direccion { get; set; }
		public string CP { get; set; }
		public string Poblacion { get; set; }
		public string Provincia { get; set; }
		public string Comentarios { get; set; }
		/// <summary>
		/// Fifteen flags though GlobalPax.alergenos has fourteen names.
		/// </summary>
		public bool[] Alergenos { get; set; } = new bool[15];
		public bool EsHombre { get; set; }
		public bool EsAdulto { get; set; }
		/// <summary>
		/// The argument is ignored; age is always worked out for today.
		/// </summary>
		public int CalcularEdad(DateTime fecha)
		{
			return CalcularEdad(FechaNacimiento, DateTime.Today);
		}
		/// <summary>
		/// Same calculation as PaxDTO.CalcularEdad; keep both in step.
		/// </summary>
		public static int CalcularEdad(DateTime fechaNacimiento, DateTime fechaActual)
		{
			int age = fechaActual.Year - fechaNacimiento.Year;
			int month = fechaNacimiento.Month;
			int day = fechaNacimiento.Day;

			// In years not divisible by 4, 29 February is moved to 1 March so the DateTime below
			// can be built; the year 1900 is still treated as a leap year.
			if ((fechaActual.Year % 4) != 0)
			{
				if (month == 2 && day == 29)
				{
					month = 3;
					day = 1;
				}
			}

			// Time of day in fechaActual counts, so midnight dates give the usual result.
			if (new DateTime(fechaActual.Year, month, day) > fechaActual)
			{
				age--;
			}

			return age;
		}
	}
}
