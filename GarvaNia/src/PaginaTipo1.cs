/*
 * Describes a page of items with localized titles, HTML styles per platform, an image path, row
 * height, page type and click actions. Each ItemsTipo1 carries per-item text, media, web and map
 * coordinates.
 */
namespace GarvaNia
{
  using System.Net.Http;
  using System.Collections.Generic;

  public class PaginaTipo1
  {
    public string Titulo { get; set; }
    public string TituloING { get; set; }
    public string TituloALE { get; set; }
    public string TituloFRA { get; set; }
    public string UsoAPP { get; set; }
    public string HTMLStyle1 { get; set; }
    public string HTMLStyle2 { get; set; }
    public string HTMLStyle3 { get; set; }
    public string HTMLStyle1_IOS { get; set; }
    public string HTMLStyle2_IOS { get; set; }
    public string HTMLStyle3_IOS { get; set; }
    public string PathImg { get; set; }
    public int ContadorPathImg { get; set; }
    public int RowHeight { get; set; }
    public int TipoPagina { get; set; }
    public string AccionClickDet { get; set; }
    public string AccionClickTexto { get; set; }
    public bool UtilizarNavegadorExternoParaUrl { get; set; }

    public List<ItemsTipo1> Items;
    public string CurrentPathImg;
    /// <summary>
    /// Rewrites each non-null item PathImg through Storage.GetFullPath in place. Items must be set,
    /// and a second call would pass already-rewritten paths through again.
    /// </summary>
    public void UpdatePathImg()
    {
      foreach (ItemsTipo1 i in Items)
      {
        if (i.PathImg != null)
        {
          i.PathImg = Storage.GetFullPath(i.PathImg);
        }
      }
    }
  }
  public class ItemsTipo1
  {
    public string Idioma { get; set; }
    public string Cabecera { get; set; }
    public int UseHtmlStyle { get; set; }
    public string PathImg { get; set; }
    public string UsoAppKey { get; set; }
    public string Video { get; set; }
    public string Video360 { get; set; }
    public string Web { get; set; }
    public bool WebFullScreen { get; set; }
    public bool AbrirNavegador { get; set; }
    public string AspectType { get; set; }
    public double Latitud { get; set; }
    public double Longitud { get; set; }

        /// <summary>
        /// Case-sensitive: "Fill" gives Fill and "Fit" gives AspectFit. Anything else, including
        /// null, gives AspectFill.
        /// </summary>
        public Xamarin.Forms.Aspect Aspect
        {
            get
            {
                if (AspectType == "Fill")
                    return Xamarin.Forms.Aspect.Fill;
                if (AspectType == "Fit")
                    return Xamarin.Forms.Aspect.AspectFit;
                return Xamarin.Forms.Aspect.AspectFill;
            }
        }
    /// <summary>
    /// True when either video field is non-empty.
    /// </summary>
    public bool HayVideos()
    {
      return (!string.IsNullOrEmpty(Video) || !string.IsNullOrEmpty(Video360)); 
    }
    /// <summary>
    /// Copies all thirteen settable properties into a new item. Since these are strings and value
    /// types, changing the copy's fields leaves the source unchanged.
    /// </summary>
    public ItemsTipo1 Clone()
    {
      return new ItemsTipo1
      {
        Idioma = Idioma,
        Cabecera = Cabecera,
        UseHtmlStyle = UseHtmlStyle,
        PathImg = PathImg,
        UsoAppKey = UsoAppKey,
        Video = Video,
        Video360 = Video360,
        Web = Web,
        WebFullScreen = WebFullScreen,
        AbrirNavegador = AbrirNavegador,
        AspectType = AspectType,
        Latitud = Latitud,
        Longitud = Longitud
      };
    }
  }
}
