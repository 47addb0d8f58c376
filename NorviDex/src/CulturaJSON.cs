using System;

namespace NorviDex
{
	/// <summary>
	/// Pregunta cultural para GarvaNia, con sus tres respuestas y el lugar al que se refiere.
	/// </summary>
	public class CulturaJSON
	{
		public string CabeceraCultural { get; set; }
		public string Pregunta { get; set; }
		public string A { get; set; }
		public string B { get; set; }
		public string C { get; set; }
		public string RespuestaCorrecta { get; set; }
		public string Respuesta { get; set; }
		public string Foto { get; set; }
		public double Longitud { get; set; }
		public double Latitud { get; set; }
	}
}
