/*
 * Pairs a string Key with a DateTime Time as one app-usage record.
 */
using NorviDex;
using System;

namespace NorviDex
{
	public class UsoApp
	{
		public string Key { get; set; }
		public DateTime Time { get; set; }
	}
}
