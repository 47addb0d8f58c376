/*
 * Wraps a CulturaJSON list with a last-update time, a no-update flag and a result string.
 */
using NorviDex;
using System;
using System.Collections.Generic;

namespace NorviDex
{
	public class CulturaParent
	{
		#region Encabezado
		public DateTime LastUpdate { get; set; }
		public bool NoNeedToUpdate { get; set; }
		public List<CulturaJSON> List { get; set; }
		public string FunctionResult {get;set;}
		#endregion
	}
}
