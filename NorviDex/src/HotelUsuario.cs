/*
 * Bundles a Hotel, a Usuario, localized TextLocation entries and a result string.
 */
using System.Collections.Generic;

namespace NorviDex
{
	public class HotelUsuario
	{
		public Hotel Hotel { get; set; }
		public string FunctionResult { get; set; }
		public Usuario Usuario { get; set; }
		public List<TextLocation> TextLocationList { get; set; }
	}
}
