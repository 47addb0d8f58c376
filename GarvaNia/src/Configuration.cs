/*
 * Per-install settings object: an app GUID, the selected language index, a Wi-Fi warning flag,
 * cached text blobs, a download time, a text scale factor and the selected hotel index.
 */
namespace GarvaNia
{
  using System;
  using Newtonsoft.Json;
  using Xamarin.Forms;
  using System.Runtime.CompilerServices;
  using Rg.Plugins.Popup.Services;

  public class Configuration
  {
    /// <summary>
    /// A new GUID is made on construction, and a deserialized value replaces it.
    /// </summary>
    public Guid GUIDApp { get; set; } = Guid.NewGuid();
    public Idiomas Idioma { get { return (Idiomas)IdiomaInt; } }
    public int IdiomaInt { get; set; }
    /// <summary>
    /// Indexes GlobalVars.SufijoIdiomas by IdiomaInt, so an index outside that array throws.
    /// </summary>
    public string SufijoIdioma { get { return GlobalVars.SufijoIdiomas[IdiomaInt]; } }
    public bool WarnWifi { get; set; } = true;
    public string GuionTexto { get; set; }
    public string[] ArchivosTexto { get; set; }
    public string ContactarTexto { get; set; }
    public string AnimacionTexto { get; set; }
    public DateTime DownloadGuionTime { get; set; }
    public double ScaleText { get; set; } = 1.0;
    /// <summary>
    /// Starts at -1, which is below any valid array index.
    /// </summary>
    public int HotelItemIndexSelected { get; set; } = -1;
  }
}
