/*
 * Describes one icon entry: whether it is enabled or locked, its names, source, type and path, a
 * locked-state message in four languages, and a text file name.
 */
namespace GarvaNia
{
  public class Guion_Icono
  {
    public bool Enabled { get; set; }
    public string Name { get; set; }
    public string Source { get; set; }
    public string Tipo { get; set; }
    public string Path { get; set; }
    public string Title { get; set; }
    public string UsoApp { get; set; }
    public bool Locked { get; set; }
    public string TextoBloqueado_ESP { get; set; }
    public string TextoBloqueado_ING { get; set; }
    public string TextoBloqueado_ALE { get; set; }
    public string TextoBloqueado_FRA { get; set; }
    public string ArchivoTexto { get; set; }
  }
}
