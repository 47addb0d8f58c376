/*
 * Top-level layout data: a list of storage files, the icons, a settings icon and a flag to hide
 * the bottom icon.
 */
namespace GarvaNia
{
  using System.Collections.Generic;

  public class Guion_Main
  {
    public List<string> ArchivosStorage { get; set; }
    public List<Guion_Icono> Iconos { get; set; }
    public Guion_Icono IconoSettings { get; set; }
    public bool OcultarIconoInferior { get; set; } = false;
  }
}
