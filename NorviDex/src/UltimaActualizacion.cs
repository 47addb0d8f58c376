/*
 * Carries last-update times for three content sets, a version threshold, and a message in Texto,
 * TextoING and TextoALE.
 */
using System;

namespace NorviDex
{
	public class UltimaActualizacion
	{
		public DateTime Noticias { get; set; }
		public DateTime Playas { get; set; }
		public DateTime Cultura { get; set; }

		public int MenorIgualQueEstaVersion { get; set; }
		public string Texto { get; set; }
		public string TextoING { get; set; }
		public string TextoALE { get; set; }
	}
}
