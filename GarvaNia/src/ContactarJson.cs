/*
 * JSON shapes for a contact list: a parent with a title in four languages and a list of entries,
 * each with a header in four languages, a contact value, informational text and a UsoAppKey.
 */
namespace GarvaNia
{
  using System.Collections.Generic;

  public class ContactarJsonParent
  {
    public string Titulo { get; set; }
    public string TituloING { get; set; }
    public string TituloALE { get; set; }
    public string TituloFRA { get; set; }
    public List<ContactarJSon> List { get; set; }
  }
  public class ContactarJSon
  {
    public string CabeceraING { get; set; }
    public string Cabecera { get; set; }
    public string CabeceraALE { get; set; }
    public string CabeceraFRA { get; set; }
    public string Contacto { get; set; }
    public string TextoInformativo { get; set; }
    public string UsoAppKey { get; set; }
  }
}
