/*
 * Data model for pricing, room types, regimes and actions. Guion_SubGuion groups general photo
 * actions with a Guion_Regimen and a Guion_TiposHab, and each of those holds a list of
 * Guion_Accion. An action carries its prices, its flags for when it is shown or can be used, photo
 * settings, and localized Guion_TextoIdioma texts for confirmation and thanks. The Test methods
 * replace the lists with fixed sample actions. SubGuion.Test builds the whole tree by calling the
 * two nested Test methods.
 */
namespace GarvaNia
{
  using System.Collections.Generic;

  public class Guion_TipoHab
  {
    public string Tipo {get; set;}
    public List<string> UpdgradeTo { get; set; }
  }
  public class Guion_TextoIdioma
  {
    public string ESP { get; set; }
    public string ING { get; set; }
    public string ALE { get; set; }
      public double FontMultiplier { get; set; }
    /// <summary>
    /// Returns ESP, ING or ALE for Castellano, Ingles or Aleman. Any other index, such as a fourth
    /// language, returns "?". FontMultiplier plays no part in this.
    /// </summary>
    public string GetText(int idioma)
    {
      if (idioma == (int)Idiomas.Castellano) return (ESP);
      if (idioma == (int)Idiomas.Ingles) return (ING);
      if (idioma == (int)Idiomas.Aleman) return (ALE);
      return ("?");
    }
  }
  /// <summary>
  /// A struct, so an element read from a List is a copy. To change it, assign a modified copy back
  /// to its index.
  /// </summary>
  public struct Guion_PreciosRegimenDet
  {
    public string Regimen { get; set; }
    public decimal PrecioAD { get; set; }
    public decimal PrecioNI { get; set; }
  }
  /// <summary>
  /// Also a value type. A null PrecioHab means no price was given for that room type.
  /// </summary>
  public struct Guion_PreciosTipoHabDet
  {
    public string TipoHab { get; set; }
        public double? PrecioHab { get; set; }
  }
    public class Guion_PreciosRegimen
  {
    public string Regimen { get; set; }
    public List<Guion_PreciosRegimenDet> Regimenes { get; set; }
  }
  public class Guion_PreciosTipoHab
  {
    public string TipoHab { get; set; }
    public List<Guion_PreciosTipoHabDet> Regimenes { get; set; }
  }
    public class Guion_Accion
  {
    public string Concepto { get; set; }
    public string Condicion { get; set; }
    public int TipoEvento { get; set; }
    public string DiasDeLaSemana { get; set; }
    public bool MostrarEnCheckIn { get; set; }
    public bool MostrarEnPendiente { get; set; }
    public bool PuedeCancelarse { get; set; }
    public bool PuedeUtilizarse { get; set; }
    public bool PuedeTenerseMasDeUnaVez { get; set; }
    public decimal PrecioAD { get; set; }
    public decimal PrecioNI { get; set; }
    public bool MultiplicarPrecioPorTodasLasNoches { get; set; }
    public string Foto { get; set; }
    public int NumFotos { get; set;  }
    public int FotoIndex { get; set; }
    public bool AnimateText { get; set; }
    public string TextoImg { get; set; }
    public Guion_TextoIdioma TextoFoto { get; set; }
    public bool AccionDirecta { get; set; }
        public bool FotoFija { get; set; }
    public string UsoAppKey { get; set; }
        
    public Guion_TextoIdioma TextoConfirmacion {get; set;}
    public Guion_TextoIdioma TextoGracias {get; set; }
    public Guion_TextoIdioma TextoConfirmacionSinIdentificar { get; set; }
    public Guion_TextoIdioma TextoGraciasSinIdentificar { get; set; }
    public string AsuntoEmail { get; set; }
    public string Email { get; set; }
    public string EmailSinIdentificar { get; set; }
    /// <summary>
    /// An entry counts as an action exactly when it has a confirmation text. Photo-only entries
    /// have none.
    /// </summary>
    public bool EsUnaAccion { get { return (TextoConfirmacion != null); } }
    /// <summary>
    /// Sets Foto to the prefix followed by the concept, so "PULSEPARAUPGRADE_" and "MP" give
    /// "PULSEPARAUPGRADE_MP". It also fills the confirmation and thanks texts, which makes
    /// EsUnaAccion true.
    /// </summary>
    public void Test(string concepto, string prefijoFoto)
    {
      Concepto = concepto;
      Foto = prefijoFoto + Concepto;
      TextoConfirmacion = new Guion_TextoIdioma
      { ESP = "¿Seguro que desea hacer un upgrade a " + Concepto,
        ING = "Sure?",
        ALE = "Sure(Aleman)?" };
      TextoGracias = new Guion_TextoIdioma
      { ESP = "Puede ver el upgrade a " + Concepto + " en su agenda",
        ING = "Puede ver el upgrade a " + Concepto + " en su agenda(ingles)",
        ALE = "Puede ver el upgrade a " + Concepto + " en su agenda(Aleman)?"
      };
    }
  }

    public class Guion_Promocion
  {
    public string Promoción { get; set; }
    public List<string> Fotos { get; set; }
    public Guion_TextoIdioma TextoConfirmacion { get; set; }
    public Guion_TextoIdioma TextoGracias { get; set; }
  }

  public class Guion_Regimen
  {
    
    public List<Guion_Accion> Acciones { get; set; }
        /// <summary>
        /// Replaces any existing list with two sample actions, MP and PC, that share the same photo
        /// prefix.
        /// </summary>
        public void Test()
    {
      Acciones = new List<Guion_Accion>();
      Guion_Accion a = new Guion_Accion();
      a.Test("MP", "PULSEPARAUPGRADE_");
      Acciones.Add(a);
      a = new Guion_Accion();
      a.Test("PC", "PULSEPARAUPGRADE_");
      Acciones.Add(a);
    }
  }
  public class Guion_TiposHab
  {
    public List<Guion_Accion> Acciones { get; set; }
    /// <summary>
    /// Replaces the list with one sample DB action and gives it an email subject.
    /// </summary>
    public void Test()
    {
      Acciones = new List<Guion_Accion>();
      Guion_Accion a = new Guion_Accion();
      a.Test("DB", "UPDAGRE_");
      a.AsuntoEmail = "Update Tipo Habitación";
      Acciones.Add(a);
    }
  }
    public class Guion_SubGuion
  {
    public List<Guion_Accion> FotosGenerales { get; set; }
    public Guion_Regimen Regimen { get; set; }
    public Guion_TiposHab TiposHab { get; set; }
    /// <summary>
    /// The first photo entry sets only Foto, so it is not an action. The second gets confirmation
    /// and thanks texts plus an email subject, so it is one. The Regimen and TiposHab objects are
    /// then created and filled with their own sample data.
    /// </summary>
    public void Test()
    {
      FotosGenerales = new List<Guion_Accion>();
      Guion_Accion a = new Guion_Accion();
      a.Foto = "Carrousel/Foto0";
      FotosGenerales.Add(a);
      a = new Guion_Accion();
      a.Foto = "PromocionArcada_";
      a.TextoConfirmacion = new Guion_TextoIdioma
      {
        ESP = "Ahora se enviará un correo con su reserva. Deberá esperar configrmación",
        ING = "Ahora se enviará un correo con su reserva. Deberá esperar configrmación(Ing)",
        ALE = "Ahora se enviará un correo con su reserva. Deberá esperar configrmación(ale)",
      };
      a.TextoGracias = new Guion_TextoIdioma
      {
        ESP = "Gracias, en breve recibirá confirmación",
        ING = "Gracias, en breve recibirá confirmación(ingles)",
        ALE = "Gracias, en breve recibirá confirmación(Aleman)?"
      };
      a.AsuntoEmail = "Reserva Hotel Demo";
      FotosGenerales.Add(a);
      Regimen = new Guion_Regimen();
      Regimen.Test();
      TiposHab = new Guion_TiposHab();
      TiposHab.Test();
    }
  }
}
