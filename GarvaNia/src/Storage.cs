/*
 * Turns image names into Xamarin.Forms image sources or URL strings. Names pass through
 * GetImageUrl, which chooses a local file, the shared container under UrlBase, an absolute http
 * address, or a path under the current hotel's storage. The public methods then wrap that result
 * in a FileImageSource or a cached UriImageSource. Storage paths are read from GlobalVars.Hotel at
 * call time, so that state must be set before any lookup.
 */
using System;
using Xamarin.Forms;

namespace GarvaNia
{
    public static class Storage
    {
        /// <summary>
        /// Computed on each read, so a later assignment to UrlBase changes it too; names starting
        /// with '*' resolve under it.
        /// </summary>
        public static string GarvaNiaUrlBase => UrlBase + "hotelcomun/";
        /// <summary>
        /// Dirección de los contenedores del almacenamiento
        /// </summary>
        public static string UrlBase = "https://storage.example/";
        
        /// <summary>
        /// Gets the path for a specific file in the storage of the hotel folder in blob 
        /// </summary>
        /// <returns>The image path from hotel folder.</returns>
        /// <param name="foto">Foto.</param>
        public static string GetImagePathFromHotelFolder(string foto, bool cache = true)
        {
            // Builds the source with the same rules as GetImageSourceFromHotelFolder, then reads
            // its absolute URI through the UriImageSource cast.
            return (GetImageSourceFromHotelFolder(foto, cache) as UriImageSource).Uri.AbsoluteUri;
        }

        public static ImageSource GetImageSourceFromHotelFolder(string foto, bool cache = true)
        {
            if (string.IsNullOrEmpty(foto))
            {
                return null;
            }


            string url = GetImageUrl(foto, GlobalVars.Hotel.PathStorage);
            if (url.StartsWith("file://"))
            {
                return new FileImageSource { File = url };
            }
            else
            {
                // TimeSpan.MaxValue keeps a cached copy valid indefinitely while cache is true.
                return new UriImageSource
                {
                    Uri = new Uri(url),
                    CachingEnabled = cache,
                    CacheValidity = TimeSpan.MaxValue
                };

            }
        }
        public static ImageSource GetImageSourceFromGarvaNiaFolder(string foto, bool cache = true)
        {
            if (string.IsNullOrEmpty(foto))
            {
                return null;
            }
            // Same mapping as the hotel folder, except that plain names resolve under
            // PathGarvaNiaStorage.
            string url = GetImageUrl(foto, GlobalVars.Hotel.PathGarvaNiaStorage);
            if (url.StartsWith("file://"))
            {
                return new FileImageSource { File = url };
            }
            else
            {
                return new UriImageSource
                {
                    Uri = new Uri(url),
                    CachingEnabled = cache,
                    CacheValidity = TimeSpan.MaxValue
                };
            }
        }

        public static UriImageSource GetUri(string path, bool cache = true)
        {
            return new UriImageSource
            {
                Uri = new Uri(path),
                CachingEnabled = cache,
                CacheValidity = TimeSpan.MaxValue
            };
        }


        /// <summary>
        /// imgName must be non-empty, because an empty string throws at imgName[0]. Both callers
        /// check this first.
        /// </summary>
        static string GetImageUrl(string imgName, string pathStorage)
        {
            if (imgName == null) return null;
            if (imgName[0] == '#')
            {
                return imgName.Replace("#", "file://");
            }
            if (imgName[0] == '*')
            {
                // For example, "*logo.png" becomes GarvaNiaUrlBase + "logo.png".
                return GarvaNiaUrlBase + imgName.Substring(1);
            }
            if (imgName.StartsWith("http"))
            {
                return imgName;
            }
            // Plain names are joined to the storage path, so "x" and "a.jpg" give "x/a.jpg".
            return (pathStorage + "/" + imgName);

        }

        /// <summary>
        /// Joins the name to the hotel storage path directly, without the '#', '*' or http handling
        /// that GetImageUrl applies.
        /// </summary>
        public static string GetFullPath(string name)
        {
            if (name == null) return null;
            return GlobalVars.Hotel.PathStorage + "/" + name;
        }
        public static ImageSource GetImageSource(string name)
        {
            if (name == null) return null;
            string url = GlobalVars.Hotel.PathStorage + "/" + name;
            return new UriImageSource
            {
                Uri = new Uri(url),
                CachingEnabled = true,
                CacheValidity = TimeSpan.MaxValue
            };
        }

        public static ImageSource LoadPromocionPhoto(string fileName)
        {
            // The name is first passed through GlobalVars.GetStringWithLanguaje, then resolved
            // with the hotel-folder rules and caching on.
            fileName = GlobalVars.GetStringWithLanguaje(fileName);

            return GetImageSourceFromHotelFolder(fileName);
        }
    }
}
