/*
 * Names the storage keys the app uses with GlobalVars, and offers helpers that clear groups of
 * those keys or move shared state in and out of storage as JSON. RemoveAll and RemoveAllButUser
 * differ in which keys survive and in whether the secure cardex entry is removed. The Get methods
 * fill GlobalVars.SoftVars and GlobalVars.UsoApp from storage, or give them empty defaults when
 * nothing is stored. The Store methods serialize whatever those shared fields hold at the moment
 * of the call.
 */
using System.Collections.Generic;
using NorviDex;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace GarvaNia
{
    public static class TheKeys
    {
        public const string KEYVERSIONAPP = "versionAPP";

        public const string KEYCONTACTAR = "ContactHotel";
        public const string KEYCULTURAL = "cultural";
        public static string KEYNEWS = "keyNews";

        public const string KEYUSUARIO = "Usuario";
        public const string KEYHOTEL = "Hotel";
        public const string KEYUSOAPP = "UsoApp";
        public const string KEYEVENTOS = "Eventos";
        public const string KEYCONFIGURATION = "Configuracion";
        public const string KEYPLAYA = "playa";
        public const string KEYENCUESTA = "encuesta";
        public const string KEYDIRECTORIO = "directorio";
        public const string KEYULTIMAACTUALIZACION = "lastUpdate";
        public const string KEYULTIMAACTUALIZACIONSERVER = "lastUpdateServer";
        public const string KEYLOCATIONS = "locations";
        public const string KEYSOFT = "softValues";
        public const string KEYCARDEX = "paxes";
        public const string KEYCACHEDFILES = "cachedFiles";
        public const string KEYGLOBALCONFIGURATION = "globalConfiguration";

        /// <summary>
        /// Clears user, configuration and content keys, along with the image cache. The secure
        /// cardex entry is removed only when includeCardex is true. KEYVERSIONAPP, KEYHOTEL,
        /// KEYENCUESTA, KEYDIRECTORIO, KEYULTIMAACTUALIZACIONSERVER, KEYLOCATIONS and
        /// KEYGLOBALCONFIGURATION are not cleared by this method or by RemoveAllButUser.
        /// </summary>
        public static void RemoveAll(bool includeCardex = false)
        {
            GlobalVars.RemoveKey(TheKeys.KEYUSUARIO);
            GlobalVars.RemoveKey(TheKeys.KEYCONFIGURATION);
            GlobalVars.RemoveKey(TheKeys.KEYNEWS);
            GlobalVars.RemoveKey(TheKeys.KEYPLAYA);
            GlobalVars.RemoveKey(TheKeys.KEYCONTACTAR);
            GlobalVars.RemoveKey(TheKeys.KEYCULTURAL);
            GlobalVars.RemoveKey(TheKeys.KEYSOFT);
            GlobalVars.RemoveKey(TheKeys.KEYUSOAPP);
            GlobalVars.RemoveKey(TheKeys.KEYEVENTOS);
            GlobalVars.RemoveKey(TheKeys.KEYULTIMAACTUALIZACION);
            // Clears the cached images as well as the stored KEYCACHEDFILES value on the next
            // line.
            GarvaNia.CachedImage.DeleteAll();
            GlobalVars.RemoveKey(TheKeys.KEYCACHEDFILES);
            if (includeCardex) GlobalVars.RemoveSecureKey(TheKeys.KEYCARDEX);
        }
    
        /// <summary>
        /// Same as RemoveAll, but it keeps KEYUSUARIO and KEYCONFIGURATION and always removes the
        /// secure cardex entry.
        /// </summary>
        public static void RemoveAllButUser()
        {
            GlobalVars.RemoveKey(TheKeys.KEYNEWS);
            GlobalVars.RemoveKey(TheKeys.KEYPLAYA);
            GlobalVars.RemoveKey(TheKeys.KEYCONTACTAR);
            GlobalVars.RemoveKey(TheKeys.KEYCULTURAL);
            GlobalVars.RemoveKey(TheKeys.KEYSOFT);
            GlobalVars.RemoveKey(TheKeys.KEYUSOAPP);
            GlobalVars.RemoveKey(TheKeys.KEYEVENTOS);
            GlobalVars.RemoveKey(TheKeys.KEYULTIMAACTUALIZACION);
            GarvaNia.CachedImage.DeleteAll();
            GlobalVars.RemoveKey(TheKeys.KEYCACHEDFILES);
            GlobalVars.RemoveSecureKey(TheKeys.KEYCARDEX);
        }

        public static void StoreSoftValues()
        {
            // Overwrites the stored value with the current GlobalVars.SoftVars snapshot.
            GlobalVars.StoreKey(TheKeys.KEYSOFT, JsonConvert.SerializeObject(GlobalVars.SoftVars));
        }
        public static void GetSoftValues()
        {
            // When the key is missing, a fresh SoftVars takes its place, so callers get an object
            // to work with; a stored JSON "null" would still deserialize to null.
            if (GlobalVars.IsKeyStored(TheKeys.KEYSOFT))
                GlobalVars.SoftVars = JsonConvert.DeserializeObject<SoftVars>(GlobalVars.GetKey(TheKeys.KEYSOFT));
            else
                GlobalVars.SoftVars = new SoftVars();
        }

        public static void StoreUsoApp()
        {
            GlobalVars.StoreKey(TheKeys.KEYUSOAPP, JsonConvert.SerializeObject(GlobalVars.UsoApp));
        }

        public static void GetUsoApp()
        {
            // A missing key gives an empty list, so a later StoreUsoApp writes "[]" rather than
            // "null".
            if (GlobalVars.IsKeyStored(TheKeys.KEYUSOAPP))
                GlobalVars.UsoApp = JsonConvert.DeserializeObject<List<UsoApp>>(GlobalVars.GetKey(TheKeys.KEYUSOAPP));
            else
                GlobalVars.UsoApp = new List<UsoApp>();
        }
    }
}
