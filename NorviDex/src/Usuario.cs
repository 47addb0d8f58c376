/*
 * Describes a guest's reservation, room and stay state; IDReserva "0" marks a user with no
 * reservation yet, which Identified checks.
 */
using System;

namespace NorviDex
{
	public class Usuario
	{
		/// <summary>
		/// The "0" default is what Identified tests against, so a new Usuario counts as not
		/// identified until IDReserva changes.
		/// </summary>
		public string IDReserva { get; set; } = "0";
		public string NCliente { get; set; }
		public DateTime FechaLlegada { get; set; }
		public DateTime FechaSalida { get; set; }
		public string NHabitacion { get; set; }
		public int NumAD { get; set; }
		public int NumNI { get; set; }
		/// <summary>
		/// TotalDays includes hours, and the cast truncates: arrival at 14:00 and departure three
		/// days later at 12:00 gives 2.92 days, so 2 nights.
		/// </summary>
		public int Noches()
		{
			return (int)(FechaSalida - FechaLlegada).TotalDays;
		}
		public string Regimen { get; set; }
		public string TipoHabitacion { get; set; }
		public bool CardexTransmitido { get; set; }
		public string CodTH { get; set; }
		public bool CheckIn { get; set; }
		public bool CheckOut { get; set; }
		public bool Cancelada { get; set; }
		public string RegimenOriginal { get; set; }

		public string[] Ocupantes { get; set; }
		public string NotificationCurrentState { get; set; }
		public string StartText { get; set; }

		public bool Identified()
		{
			return IDReserva != "0";
		}
	}
}
