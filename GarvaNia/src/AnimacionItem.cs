/*
 * Plain data record for one entry: a header and a body text, each in a base field plus EN, DE and
 * FR variants, along with a place-and-time string, an image path, an optional list of dates and an
 * optional popup image.
 */
namespace GarvaNia 
{
  using System;
  using Xamarin.Forms;
  using GarvaNia.Views;
  using Rg.Plugins.Popup.Services;
  using System.Collections.Generic;
  using Xamarin.Essentials;

  public class AnimacionItem
  {
    public string Cabecera;
    public string CabeceraEN;
    public string CabeceraDE;
    public string CabeceraFR;

    public string Texto;
    public string TextoEN;
    public string TextoDE;
    public string TextoFR;
    public string LugarHora;
    public string PathImagen;
    public List<DateTime> Fecha = null;

    public bool MostrarPopUp = false;
    public string ImgPopUp = null;
  }
}
