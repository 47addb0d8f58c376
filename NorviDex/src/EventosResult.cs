/*
 * Carries a list of Eventos with a result string, plus the EventosAdd shape for new entries and
 * the EventosEstados values that Eventos.Icono maps to image file names.
 */
using NorviDex;
using System;
using System.Collections.Generic;

namespace NorviDex
{
	public class EventosResult
	{
		/// <summary>
		/// List is a public field, not a property, and has no initializer, so it stays null until a
		/// caller or deserializer sets it.
		/// </summary>
		public List<Eventos> List;

		public string FunctionResult { get; set; }
	}

	public class Eventos
	{
		public string GUIDReservaGarvaNia { get; set; }
		public DateTime FechaHora { get; set; }
		public string Lugar { get; set; }
		public string Concepto { get; set; }
		public int Estado { get; set; }
		public int Importancia { get; set; }
		public int Tipo { get; set; }
		/// <summary>
		/// PuedeCancelarse and PuedeUtilizarse are byte values, not bool, so any number from 0 to
		/// 255 can arrive here.
		/// </summary>
		public byte PuedeCancelarse { get; set; }
		public byte PuedeUtilizarse { get; set; }
		public DateTime? FechaHoraUsoCancelacion { get; set; }
		public DateTime? FechaEvento { get; set; }
		/// <summary>
		/// Icono is computed on each read from Estado and has no setter, so changing Estado changes
		/// the image name.
		/// </summary>
		public string Icono
		{
			get
			{
				switch (Estado)
				{
					case (int)EventosEstados.Pendiente:
						return "EventoPendiente.png";
					case (int)EventosEstados.Cancelado:
						return "EventoCancel.png";
					case (int)EventosEstados.Solucionado:
						return "EventoVisto.png";
					case (int)EventosEstados.Informativo:
						return "EventoInfo.png";
				}
				// Any Estado outside the four EventosEstados values, such as 7, falls through the
				// switch and yields null rather than a default image.
				return null;
			}
		}
		public string UsoAppKey { get; set; }
	}

	/// <summary>
	/// Evento nuevo que la app envía al hotel; el servidor le da su GUID y su estado.
	/// </summary>
	public class EventosAdd
	{
		public DateTime FechaHora { get; set; }
		public string Lugar { get; set; }
		public string Concepto { get; set; }
		public int Importancia { get; set; }
		public int Tipo { get; set; }
		public byte PuedeCancelarse { get; set; }
		public byte PuedeUtilizarse { get; set; }
		public DateTime? FechaEvento { get; set; }
	}

	/// <summary>
	/// Eventos.Estado is a plain int, so these numbers are what Icono compares it against after
	/// casting.
	/// </summary>
	public enum EventosEstados
	{
		Pendiente = 0,
		Solucionado = 1,
		Cancelado = 2,
		Informativo = 3
	}
}
