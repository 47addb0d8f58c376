/*
 * Records a reservation id with its previous and new Regimen strings and a decimal Precio.
 */
namespace NorviDex
{
	public class UpgradeRegimen
	{
		public string IDReserva { get; set; }
		public string RegimenAnterior { get; set; }
		public string NuevoRegimen { get; set; }
		public decimal Precio { get; set; }

	}
}
