/*
 * Holds one text in four languages and can be built from a pipe-separated line.
 */
using System;

namespace NorviDex
{
	public class TextLocation
	{
		public int ID { get; set; }
		public string Castellano { get; set; }
		public string Ingles { get; set; }
		public string Aleman { get; set; }
		public string Frances { get; set; }

		public TextLocation()
		{
			
		}
		/// <summary>
		/// Splits on '|': "5|Hola|Hello" gives ID 5, Castellano and Ingles set, Aleman and Frances
		/// null; a non-numeric first field makes int.Parse throw, and a line without a second field
		/// throws on data[1].
		/// </summary>
		public TextLocation(string dataString)
		{
			var data = dataString.Split('|');
			ID = int.Parse(data[0]);
			Castellano = data[1];
			if (data.Length > 2)
			{
				Ingles = data[2];
			}
			if (data.Length > 3)
			{
				Aleman = data[3];
			}
			if (data.Length > 4)
			{
				Frances = data[4];
			}
		}

	}
}
