/*
 * Supplies per-hotel settings for the app in two steps: Build returns the list of hotel entries to
 * show, choosing one of two sets of three by GlobalVars.IsCalveRix, and FillHotelData later copies
 * the settings of the chosen hotel into the shared GlobalVars.Hotel object. The two steps are
 * linked by the integer Index on each HotelItem, which FillHotelData reads back as
 * GlobalVars.Configuracion.HotelItemIndexSelected and maps to one per-hotel method. Each per-hotel
 * method writes onto the existing GlobalVars.Hotel instance rather than creating a new one. Any
 * property a method does not set keeps the value left by an earlier fill. GlobalVars.Hotel must
 * already exist before FillHotelData or any per-hotel method runs, or the first property write
 * throws.
 */
using System;
using System.Collections.ObjectModel;

namespace GarvaNia
{
    /// <summary>
    /// Holds no state of its own; everything it produces ends up either in the collection Build
    /// returns or in GlobalVars.Hotel.
    /// </summary>
    public static class FillCustomData
    {
         /// <summary>
         /// Creates a new collection on every call, so a caller holding an earlier result does not
         /// see a later call's entries. Either branch adds exactly three items, in ascending Index
         /// order.
         /// </summary>
         public static ObservableCollection<HotelItem> Build()
         {
            ObservableCollection<HotelItem>  collection = new  ObservableCollection<HotelItem>();


            // IsCalveRix chooses which of two disjoint hotel sets this build lists. Index values
            // keep counting across both sets (0 to 5), so a hotel's Index stays unique and maps to
            // one case in FillHotelData.
            if (GlobalVars.IsCalveRix)
            {
                // This is the only entry with two languages; every other entry lists three. Its
                // per-hotel method, IxvaZa, also builds a two-slot Idiomas array.
                collection.Add(new HotelItem
                {
                    ImageName = "HotelIxvaZa",
                    Cabecera = "IxvaZa",
                    Descripcion = "Alcudia, Mallorca",
                    Index = 0,
                    Idiomas = new int[] { 0, 1 }
                });

                collection.Add(new HotelItem
                {
                    ImageName = "HotelObbeDex",
                    Cabecera = "ObbeDex",
                    Descripcion = "Playa de Palma, Mallorca",
                    Index = 1,
                    Idiomas = new int[] { 0, 1, 2 }
                });

                collection.Add(new HotelItem
                {
                    ImageName = "HotelCybeVex",
                    Cabecera = "CybeVex",
                    Descripcion = "Benalmádena, Málaga",
                    Index = 2,
                    Idiomas = new int[] { 0, 1, 2 }
                });
            }
            else
            {
                // The entries in this branch set no Cabecera or Descripcion, so those keep
                // whatever HotelItem gives them by default. Only ImageName and Index differ
                // between the three.
                collection.Add(new HotelItem
                {
                    ImageName = "HotelPSGA",
              
                    Index = 3,
                    Idiomas = new int[] { 0, 1, 2 }
                });
                collection.Add(new HotelItem
                {
                    ImageName = "HotelPSPA",
                 
                    Index = 4,
                    Idiomas = new int[] { 0, 1, 2 }
                });

                collection.Add(new HotelItem
                {
                    ImageName = "HotelPSRE",
            
                    Index = 5,
                    Idiomas = new int[] { 0, 1, 2 }
                });
            }

            return collection;
         }
         /// <summary>
         /// Takes no arguments and returns nothing. Its whole input is HotelItemIndexSelected and
         /// its whole output is the mutated GlobalVars.Hotel, so set the selection before calling
         /// it.
         /// </summary>
         public static void FillHotelData()
         { 
            // Each case must match an Index given in Build: 0 to 2 for the IsCalveRix list, 3 to 5
            // for the other. Any other value matches no case and leaves GlobalVars.Hotel
            // unchanged, still holding whatever was set before.
            switch (GlobalVars.Configuracion.HotelItemIndexSelected)
            {
                // Cases follow Index order, not the order in which the per-hotel methods appear
                // further down.
                case 0:
                    IxvaZa();
                break;
                case 1:
                    ObbeDex();
                break;
                case 2:
                    CybeVex();
                break;
                case 3:
                    Prisalia();
                break;
                case 4:
                    DravoLio();
                break;
                case 5:
                    Residences();
                break;
            }
            

         }
         

        /// <summary>
        /// Unlike the other per-hotel methods, this one never sets Localizaciones. Filling IxvaZa
        /// after another hotel therefore leaves that hotel's Localizaciones in place. It is also
        /// the only method that fills Idiomas from the Idiomas enum instead of literal numbers.
        /// </summary>
        public static void IxvaZa()
        {
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            hotel.IDHotel = 1;
            hotel.NHotel = "IxvaZa";
            hotel.Longitud = 3.111676;
            hotel.Latitud = 39.839468;
            hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
            hotel.ContainerName = "ixvaza";
            hotel.GarvaNiaContainerName = "garvania";
            hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
            hotel.PathStorage = "https://garvaniastorage.example/ixvaza"; // WEB APP
            hotel.BackGroundPrimaryColor = "009ed5";
            hotel.LabelHeaderColor = "ffef10";        // WEB APP 
            hotel.LabelMainPageColor = "ffffff";
            hotel.TextMainPageColor = "ffffff";
            // Copies the string held at this moment, so BackGroundMainPageColor ends as "009ed5".
            // It would not follow a later change to BackGroundPrimaryColor.
            hotel.BackGroundMainPageColor = hotel.BackGroundPrimaryColor;
            hotel.SimpleListViewPageBackGroundColor = "009ed5";
            hotel.SimpleListViewPageTextColor = "ffffff";
            hotel.HotelDetailPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageTextColor = "009ed5";

            // Must stay after LabelHeaderColor is assigned above. If it were moved earlier,
            // LabelPrimaryColor would pick up the value left by a previous fill instead of
            // "ffef10".
            hotel.LabelPrimaryColor = hotel.LabelHeaderColor;
            // Same copy-at-assignment rule: BackGroundPagesColor ends as "009ed5".
            hotel.BackGroundPagesColor = hotel.BackGroundPrimaryColor;
            hotel.LabelDescriptionColor = "0";



            // Sized two to hold exactly the two languages assigned on the next lines, matching
            // this hotel's two-language entry in Build.
            hotel.Idiomas = new int[2];
            hotel.Idiomas[0] = (int)Idiomas.Castellano;
            hotel.Idiomas[1] = (int)Idiomas.Ingles;

            // These plain family names are overwritten by the next pair of assignments. Only the
            // file#family form survives the method, so changes must be made there.
            hotel.TitularFont = "Glypha-Bold";             //WEB APP & XAMARIN ANDROID
            hotel.TextoLightFont = "Glypha";               //WEB APP & XAMARIN ANDROID

            // The file#family form gives the font file name, then after the # the family name
            // inside that file.
            hotel.TitularFont = "Glypha-Bold.ttf#Glypha-Bold";
            hotel.TextoLightFont = "Glypha.otf#Glypha";

            hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";


           hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";   //WEB APP -- obtener hotels
           // LocalizadorInternoHotel is a string independent of IDHotel. Both are 1 here, but
           // ObbeDex has IDHotel 2 with "5" and Prisalia has IDHotel 5 with "2", so never derive
           // one from the other.
           hotel.LocalizadorInternoHotel = "1";


           hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.
        }

        /// <summary>
        /// Shared by Residences, DravoLio and Prisalia. It sets only the two font properties and
        /// writes into GlobalVars.Hotel, so call it after that object is the one being filled.
        /// </summary>
        private static void SetGarroVioFont()
        {
            // Reads GlobalVars.Hotel again rather than taking a parameter. It writes into the
            // caller's object only while GlobalVars.Hotel still refers to the same instance.
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            hotel.TitularFont = "adobe-devanagari.otf#adobe-devanagari";             //WEB APP & XAMARIN ANDROID
            hotel.TextoLightFont = "Myriad-Pro-Light.otf#Myriad Pro Light";               //WEB APP & XAMARIN ANDROID
        }

        /// <summary>
        /// Sets the same Idiomas as this hotel's entry in Build, as IxvaZa does.
        /// </summary>
        public static void Residences()
        {
            // hotel is only an alias for the shared instance; every assignment below changes
            // GlobalVars.Hotel directly.
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            hotel.IDHotel = 3;
            hotel.Idiomas = new int[] { 0, 1, 2 };   // como su entrada en Build
            hotel.NHotel = "Residences";
            hotel.Localizaciones = "1";
            hotel.Longitud = 2.741963;
            hotel.Latitud = 39.519647;
            hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
            hotel.ContainerName = "residences";
            hotel.GarvaNiaContainerName = "garvania";
            hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
            hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";
            hotel.PathStorage = "https://garvaniastorage.example/residences"; // WEB APP
            hotel.BackGroundPrimaryColor = "FFFFFF";
            hotel.LabelPrimaryColor = "000000";
            hotel.BackGroundPagesColor = "FFFFFF";
            // Assigned again further down with the same "FFFFFF". The later assignment is the one
            // that holds, so editing only this line changes nothing.
            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.LabelHeaderColor = "000000";        // WEB APP 
            hotel.LabelDescriptionColor = "000000";

            hotel.LabelMainPageColor = "000000";
            hotel.TextMainPageColor = "000000";


            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.SimpleListViewPageBackGroundColor = "FFFFFF";
            hotel.SimpleListViewPageTextColor = "000000";
            hotel.HotelDetailPageBackGroundColor = "FFFFFF";
            hotel.BigImageHeaderPageBackGroundColor = "FFFFFF";
            hotel.BigImageHeaderPageTextColor = "000000";


            // Touches only the two font properties, so its position among the other assignments
            // does not matter. It must still run after GlobalVars.Hotel holds the object being
            // filled.
            SetGarroVioFont();
            hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";

            // "50" has no numeric tie to IDHotel 3; the two are set independently.
            hotel.LocalizadorInternoHotel = "50";                 

            hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.
        }


                    /// <summary>
                    /// IDHotel 20 is also used by CybeVex. Any lookup keyed on IDHotel alone cannot
                    /// tell those two hotels apart.
                    /// </summary>
                    public static void DravoLio()
                    {
                        NorviDex.Hotel hotel = GlobalVars.Hotel;
                        hotel.IDHotel = 20;
                        hotel.Idiomas = new int[] { 0, 1, 2 };   // como su entrada en Build
                        hotel.NHotel = "DravoLio";
                        // Same Localizaciones value as Residences and Prisalia.
                        hotel.Localizaciones = "1";
                        hotel.Longitud = 2.475892;
                        hotel.Latitud = 39.489493;
                        hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
                        hotel.ContainerName = "dravolio";
                        hotel.GarvaNiaContainerName = "garvania";
                        hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
                        hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";
                        hotel.PathStorage = "https://garvaniastorage.example/dravolio"; // WEB APP
                        hotel.BackGroundPrimaryColor = "FFFFFF";
                        hotel.LabelPrimaryColor = "000000";
                        hotel.BackGroundPagesColor = "FFFFFF";
                        // Overridden by the identical assignment a few lines below, which is the
                        // one that takes effect.
                        hotel.BackGroundMainPageColor = "FFFFFF";
                        hotel.LabelHeaderColor = "000000";        // WEB APP 
                        hotel.LabelDescriptionColor = "000000";

                        hotel.LabelMainPageColor = "000000";
                        hotel.TextMainPageColor = "000000";


                        hotel.BackGroundMainPageColor = "FFFFFF";
                        hotel.SimpleListViewPageBackGroundColor = "FFFFFF";
                        hotel.SimpleListViewPageTextColor = "000000";
                        hotel.HotelDetailPageBackGroundColor = "FFFFFF";
                        hotel.BigImageHeaderPageBackGroundColor = "FFFFFF";
                        hotel.BigImageHeaderPageTextColor = "000000";


                        // Gives DravoLio the same font pair as Residences and Prisalia, so a
                        // change inside SetGarroVioFont affects all three hotels at once.
                        SetGarroVioFont();
                        hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";

                        // Here the locator string equals IDHotel, unlike Residences ("50" against
                        // 3) and Prisalia ("2" against 5).
                        hotel.LocalizadorInternoHotel = "20";                 

                        hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.


                    }

         public static void Prisalia()
        {
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            // IDHotel 5 with LocalizadorInternoHotel "2" mirrors ObbeDex, which has IDHotel 2 and
            // "5". Matching hotels on equal numbers across these two fields would pair the wrong
            // hotels.
            hotel.IDHotel = 5;
            hotel.Idiomas = new int[] { 0, 1, 2 };   // como su entrada en Build
            // NHotel differs from the method name and from the "HotelPSGA" ImageName in Build.
            // Code that looks a hotel up by name must use this exact string.
            hotel.NHotel = "Prisalia Palma";
            hotel.Localizaciones = "1";
            hotel.Longitud = 2.741963;
            hotel.Latitud = 39.519647;
            hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
            hotel.ContainerName = "prisalia";
            hotel.GarvaNiaContainerName = "garvania";
            hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
            hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";
            hotel.PathStorage = "https://garvaniastorage.example/prisalia"; // WEB APP
            hotel.BackGroundPrimaryColor = "FFFFFF";
            hotel.LabelPrimaryColor = "000000";
            hotel.BackGroundPagesColor = "FFFFFF";
            // Overridden by the identical assignment further down, which is the one that takes
            // effect.
            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.LabelHeaderColor = "000000";        // WEB APP 
            hotel.LabelDescriptionColor = "000000";

            hotel.LabelMainPageColor = "000000";
            hotel.TextMainPageColor = "000000";


            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.SimpleListViewPageBackGroundColor = "FFFFFF";
            hotel.SimpleListViewPageTextColor = "000000";
            hotel.HotelDetailPageBackGroundColor = "FFFFFF";
            hotel.BigImageHeaderPageBackGroundColor = "FFFFFF";
            hotel.BigImageHeaderPageTextColor = "000000";


            // Called after all color properties are set. Since it writes only fonts, reordering it
            // within this method does not change the result.
            SetGarroVioFont();
            hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";

           hotel.LocalizadorInternoHotel = "2";                 

           hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.
        }
        /// <summary>
        /// Uses its own fonts and colors rather than SetGarroVioFont. Like IxvaZa, it assigns the
        /// fonts twice, and the second pair wins.
        /// </summary>
        public static void ObbeDex()
        {
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            hotel.IDHotel = 2;
            hotel.Idiomas = new int[] { 0, 1, 2 };   // como su entrada en Build
            hotel.NHotel = "ObbeDex";
            hotel.Localizaciones = "1";
            hotel.Longitud = 2.6500;
            hotel.Latitud = 39.6099;
            hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
            hotel.ContainerName = "obbedex";
            hotel.GarvaNiaContainerName = "garvania";
            hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
            hotel.PathStorage = "https://garvaniastorage.example/obbedex"; // WEB APP
            hotel.BackGroundPrimaryColor = "758772";
            hotel.LabelPrimaryColor = "FFFFFF";
            hotel.BackGroundPagesColor = "FFFFFF";
            // Overwritten below by "ffffff", so BackGroundMainPageColor ends in lower case. Edit
            // the later assignment to change it.
            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.LabelHeaderColor = "758772";        // WEB APP 
            // LabelDescriptionColor is the one-character "0", the same value IxvaZa and CybeVex
            // use, unlike the six-character values Residences, DravoLio and Prisalia give it.
            hotel.LabelDescriptionColor = "0";

            hotel.LabelMainPageColor = "758772";
            hotel.TextMainPageColor = "000000";


            hotel.BackGroundMainPageColor = "ffffff";
            hotel.SimpleListViewPageBackGroundColor = "ffffff";
            hotel.SimpleListViewPageTextColor = "758772";
            hotel.HotelDetailPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageTextColor = "758772";

            // Replaced by the file#family pair two lines down. Only "Lobster-Regular.ttf#Lobster"
            // and "Montserrat-Light.ttf#Montserrat Light" remain after the method returns.
            hotel.TitularFont = "Lobster";             //WEB APP & XAMARIN ANDROID
            hotel.TextoLightFont = "Montserrat";               //WEB APP & XAMARIN ANDROID


            hotel.TitularFont = "Lobster-Regular.ttf#Lobster";
            hotel.TextoLightFont = "Montserrat-Light.ttf#Montserrat Light";


            hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";

            hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";   //WEB APP -- obtener hotels
            // "5" is independent of IDHotel 2; see the note on Prisalia's values.
            hotel.LocalizadorInternoHotel = "5";


            hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.


           
        }


        /// <summary>
        /// Sets its fonts with a single pair of assignments and no overwrite, and does not use
        /// SetGarroVioFont. It is the only per-hotel method whose Localizaciones is not "1".
        /// </summary>
        public static void CybeVex ()
        {
            NorviDex.Hotel hotel = GlobalVars.Hotel;
            hotel.IDHotel = 20;
            hotel.Idiomas = new int[] { 0, 1, 2 };   // como su entrada en Build
            hotel.NHotel = "CybeVex";
            // "20" here differs from the "1" used by ObbeDex, Residences, DravoLio and Prisalia;
            // IxvaZa leaves Localizaciones untouched.
            hotel.Localizaciones = "20";
            hotel.Longitud = -4.511559;
            hotel.Latitud = 36.598686;
            hotel.PathFunction = "https://garvania.example/api/GetCustomerInfo?";
            hotel.ContainerName = "cybevex";
            hotel.GarvaNiaContainerName = "garvania";
            hotel.PathGarvaNiaStorage = "https://garvaniastorage.example/garvania";
            hotel.PathStorage = "https://garvaniastorage.example/cybevex"; // WEB APP
            hotel.BackGroundPrimaryColor = "FFFFFF";
            hotel.LabelPrimaryColor = "03AEDA";
            hotel.BackGroundPagesColor = "FFFFFF";
            // Overwritten below by "ffffff"; only that later value reaches the pages.
            hotel.BackGroundMainPageColor = "FFFFFF";
            hotel.LabelHeaderColor = "03AEDA";        // WEB APP 
            hotel.LabelDescriptionColor = "0";

            hotel.LabelMainPageColor = "03AEDA";
            hotel.TextMainPageColor = "03AEDA";


            hotel.BackGroundMainPageColor = "ffffff";
            hotel.SimpleListViewPageBackGroundColor = "ffffff";
            hotel.SimpleListViewPageTextColor = "03AEDA";
            hotel.HotelDetailPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageBackGroundColor = "ffffff";
            hotel.BigImageHeaderPageTextColor = "03AEDA";

            hotel.TitularFont = "HelveticaNeue-Black.otf#Helvetica 95 Black";             //WEB APP & XAMARIN ANDROID
            hotel.TextoLightFont = "Helvetica Neue Light.ttf";               //WEB APP & XAMARIN ANDROID


            hotel.LegalTextHTML = "/LOPD/LOPD_XXX.html";

            hotel.AzureBlobCadenaConexion1 = "DefaultEndpointsProtocol=https;AccountName=garvania;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";

            hotel.PathFunctionGarvaNia = "https://garvaniafunction.example/api/GetCustomerInfo?";   //WEB APP -- obtener hotels
            // "40" matches neither IDHotel 20 nor Localizaciones "20", so each of the three fields
            // must be kept in step on its own when editing this hotel.
            hotel.LocalizadorInternoHotel = "40";


            hotel.HorasEntreRecargaTexto = 0;                      // si queremos poder actualizar los textos cada X tiempo.
        }
        
    
    }
}
