/*
 * Holds session flags and indexes: whether data-accuracy notices were shown for three categories,
 * photo and promotion positions, a promotion state string, and flags for event and calendar icon
 * alerts.
 */
namespace GarvaNia
{
  public class SoftVars
  {
    public bool AvisoDatosCorrectosMostrado_Cultural { get; set; }
    public bool AvisoDatosCorrectosMostrado_Playa { get; set; }
    public bool AvisoDatosCorrectosMostrado_Fiestas { get; set; }
    public int CulturalIndex { get; set; }
    public int PhotoIndex { get; set; }
    public string PromocionState { get; set; }
    public int PromocionIndexFotoGenerales { get; set; }
    public int PromocionIndexFotoRegimen { get; set; }
    public int PromocionIndexFotoTipoHab { get; set; }
    public bool AvisarIconoEventos { get; set; }
    public bool AvisarIconoCalendario { get; set; }
  }
}
