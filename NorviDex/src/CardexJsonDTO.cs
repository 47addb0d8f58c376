/*
 * Shapes the check-in data for transfer: guests as PaxDTO, stay dates, adult and child counts,
 * plus a result text and correctness flag.
 */
using NorviDex;
using System;
using System.Collections.Generic;

namespace NorviDex
{
	public class CardexJsonDTO
	{
		/// <summary>
		/// Paxes starts as an empty list, so guests can be added without a null check.
		/// </summary>
		public List<PaxDTO> Paxes { get; set; } = new List<PaxDTO>();
		public string Bono { get; set; }
		public DateTime FechaLlegada { get; set; }
		public DateTime FechaSalida { get; set; }
		public int NumReserva { get; set; }
		public int NumAD { get; set; }
		public int NumNI { get; set; }
		public DateTime HoraLlegada { get; set; }
		public string FunctionResultInfo { get; set; }
		public bool DataCorrect { get; set; }
		
	}
}
