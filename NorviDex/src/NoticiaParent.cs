using NorviDex;
using System;
using System.Collections.Generic;

namespace NorviDex
{
	/// <summary>
	/// Reply to a news request; when NoNeedToUpdate is set the List can be left out.
	/// </summary>
	public class NoticiaParent
	{
		#region Encabezado
		public DateTime LastUpdate { get; set; }
		public bool NoNeedToUpdate { get; set; }
		public List<NoticiaJSON> List { get; set; }
		public string FunctionResult { get; set; }
		#endregion
	}
	/// <summary>
	/// Noticias para GarvaNia
	/// </summary>
	public class NoticiaJSON
	{
		public DateTime fechaDesde { get; set; }
		public DateTime fechaHasta { get; set; }
		public string idNoticia { get; set; }
		public int numNoticia { get; set; }
		public string cabecera { get; set; }
		/// <summary>
		/// Decimal, while the coordinates below are doubles; converting between them loses
		/// precision.
		/// </summary>
		public decimal distancia { get; set; }
		public string Web { get; set; }
		public double longitud { get; set; }
		public double latitud { get; set; }

		/// <summary>
		/// Se refiere a la hora en el caso de que la noticia sea un evento
		/// </summary>
		public string lugarHora { get; set; }
		public string texto { get; set; }
		public string PathImagen { get; set; }
		public string Video360 { get; set; }

		public byte Tipo { get; set; }
		/// <summary>
		/// Kept as free text; this code does not parse it.
		/// </summary>
		public string SoloEstosDias { get; set; }

		/// <summary>
		/// When false, longitud and latitud give only an approximate place.
		/// </summary>
		public bool LocalizacionEsExacta { get; set; }
	}
}
