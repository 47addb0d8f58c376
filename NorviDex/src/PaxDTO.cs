/*
 * Defines the guest record sent with a check-in, its age calculation, and a static list of
 * allergen names.
 */
using System;

namespace NorviDex
{
	public class PaxDTO
	{
		public int Index { get; set; }
		public string Nombre { get; set; }
		public string Apellido1 { get; set; }
		public string Apellido2 { get; set; }
		public int IDPaisDireccion { get; set; }
		public string Pais { get; set; }
		public DateTime FechaNacimiento { get; set; }
		public string DNI { get; set; }
		public string TipoDocumento { get; set; }
		public string NumDocumento { get; set; }
		public string Movil { get; set; }
		public DateTime FechaExpedicion { get; set; }
		public string PaisDoc { get; set; }
		public int IDPaisDoc { get; set; }
		public string Email { get; set; }
		public string Direccion { get; set; }
		public string CP { get; set; }
		public string Poblacion { get; set; }
		public string Provincia { get; set; }
		public int IDIdioma { get; set; }
		/// <summary>
		/// Alergenos starts as a 15-element array of false, so a new guest has every flag unset.
		/// </summary>
		public bool[] Alergenos { get; set; } = new bool[15];
		public bool EsHombre { get; set; }
		/// <summary>
		/// Delegates to the static overload with FechaNacimiento and DateTime.Today; the fecha
		/// argument is not used.
		/// </summary>
		public int CalcularEdad(DateTime fecha)
		{
			return CalcularEdad(FechaNacimiento, DateTime.Today);
		}
		/// <summary>
		/// Starts from the year difference and subtracts one if this year's birthday is still later
		/// than fechaActual, for example a June 15 birthday checked on June 10 gives one year less
		/// than the year difference.
		/// </summary>
		public static int CalcularEdad(DateTime fechaNacimiento, DateTime fechaActual)
		{
			int age = fechaActual.Year - fechaNacimiento.Year;
			int month = fechaNacimiento.Month;
			int day = fechaNacimiento.Day;

			// When fechaActual.Year is not a multiple of 4, a February 29 birthday becomes March 1
			// so the DateTime constructor gets a date that exists; on February 28 such a person is
			// still one year short.
			if ((fechaActual.Year % 4) != 0)
			{
				if (month == 2 && day == 29)
				{
					month = 3;
					day = 1;
				}
			}

			// Time of day in fechaActual counts: on the birthday itself a later hour
			// still gives the full age.
			if (new DateTime(fechaActual.Year, month, day) > fechaActual)
			{
				age--;
			}

			return age;
		}
	}

	public static class GlobalPax
	{
		/// <summary>
		/// A public static mutable array, so any caller can replace or change its entries for
		/// everyone.
		/// </summary>
		public static string[] alergenos =
		{
			"Altramuces",
			"Apio",
			"Cacahuete",
			"Crustaceos",
			"Cascara",
			"Gluten",
			"Sesamo",
			"Huevo",
			"Lacteos",
			"Moluscos",
			"Mostaza",
			"Pescado",
			"Soja",
			"Sulfitos"
		};
	}
}
