/*
 * JSON-shaped settings: a version number defaulting to 1, a list row height defaulting to 150, and
 * an array of per-hotel entries, each with an image name, an index, a languages string and a
 * Hotel.
 */
namespace GarvaNia
{
  using System;
  using Newtonsoft.Json;
  using Xamarin.Forms;
  using System.Runtime.CompilerServices;
  using Rg.Plugins.Popup.Services;
  using NorviDex;

  public class ConfiguracionGeneralHotel
  {
    public string ImageName {get; set;}
    public int Index { get; set; }
    public string Idiomas { get; set; }
    public Hotel Hotel { get; set; }
  }
  public class ConfiguracionGeneral
  {
    public int Version { get; set; } = 1;
    public ConfiguracionGeneralHotel[] Hoteles { get; set; }
      public int ListRowHeight { get; set; } = 150;
    }
}
