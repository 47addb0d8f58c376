/*
 * Collects the registration details of up to five travellers of a booking, checks them and sends
 * them. The constructor builds the country, document type and sex pickers from an embedded
 * semicolon table. LoadPaxes then restores the travellers from secure storage, or creates five
 * blank ones. Tapping one of five images saves the form into the current Pax, switches to the
 * tapped traveller and redraws. Ct_Changed keeps the current Pax and the red labels in step while
 * the user edits, and procesarOnUpdate stops the page's own redraws from being written back.
 * ctTransmitir_Clicked checks the travellers and asks for the arrival time, then Transmitir sends
 * the list and stores it on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorviDex;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace GarvaNia.Views
{
   public partial class CardexPage : ContentPage
   {
      #region visibility

      /// <summary>
      /// Fields are separated by ';' in groups of six. The first six are column names; after them
      /// each country is ID, Spanish name, language ID, two-letter code, English name and German
      /// name. A row may have an empty field, as with ";;", and still keeps the six-field stride
      /// the constructor depends on.
      /// </summary>
      string tablaPaises = "IDPais;NPais;IDIdioma;Cod347;NPaisIngles;NPaisAleman;1;ESPAÑA;1;ES;SPAIN;SPANIEN;3;FRANCIA;2;FR;FRANCE;FRANKREICH;4;ALEMANIA;4;DE;GERMANY;DEUTSCHLAND;5;RUSIA;2;RU;RUSSIA;RUSSLAND;6;ITALIA;2;IT;ITALY;ITALIEN;7;OTROS;2;QU;OTHER;ANDERE;102;ESLOVAQUIA;2;SK;SLOVAKIA;SLOWAKEI;103;ESLOVENIA;2;SI;SLOVENIA;SLOWENIEN;104;ESTONIA;2;EE;ESTONIA;ESTLAND;105;FINLANDIA;2;FI;FINLAND;FINNLAND;106;GRECIA;2;GR;GREECE;GRIECHENLAND;107;HOLANDA;2;NL;HOLLAND;HOLLAND;108;IRLANDA;2;IE;IRELAND;IRLAND;109;ISLANDIA;2;IS;ICELAND;ISLAND;111;LETONIA;2;LV;LATVIA;LETTLAND;112;LITUANIA;2;LT;LITHUANIA;LITAUEN;113;NORUEGA;2;NO;NORWAY;NORWEGEN;114;PORTUGAL ;2;PT;PORTUGAL;PORTUGAL;115;REPÚBLICA CHECA;2;CZ;CZECH REPUBLIC;TSCHECHISCHE REPUBLIK;116;RUMANIA;2;RO;ROMANIA;RUMÄNIEN;119;UCRANIA;2;UA;UKRAINE;UKRAINE;2000;SUIZA;2;CH;SWITZERLAND;SCHWEIZ;2001;SUECIA;2;SE;SWEDEN;SCHWEDEN;2002;DINAMARCA;2;DK;DENMARK;DÄNEMARK;2005;BÉLGICA;2;BE;BELGIUM;BELGIEN;2007;CROACIA;2;HR;CROATIA;KROATIEN;2009;POLONIA;2;PL;POLAND;POLEN;2010;ARGENTINA;1;AR;ARGENTINA;ARGENTINIEN;2011;ESTADOS UNIDOS;2;US;UNITED STATES;VEREINIGTE STAATEN;2012;CHILE;1;CL;CHILE;CHILE;2014;ALBANIA;2;AL;ALBANIA;ALBANIEN;2015;ANDORRA;2;AD;ANDORRA;ANDORRA;2016;ANGOLA;2;AO;ANGOLA;ANGOLA;2017;ARGELIA;2;DZ;ALGERIA;ALGERIEN;2019;AUSTRALIA;2;AU;AUSTRALIA;AUSTRALIEN;2020;AUSTRIA;2;AT;AUSTRIA;ÖSTERREICH;2022;BIELORRUSIA;2;BY;BELARUS;WEIßRUSSLAND;2023;BRASIL;2;BR;BRAZIL;BRASILIEN;2024;CANADA;2;CA;CANADA;CANADA;2026;CHINA;2;CN;CHINA;CHINA;2029;CUBA;2;CU;CUBA;CUBA;2031;EGIPTO;2;EG;EGYPT;ÄGYPTEN;2034;GANA;2;GH;GANA;GANA;2036;GEORGIA;2;GE;GEORGIA;GEORGIA;2041;JORDANIA;2;JO;JORDAN;JORDANIEN;2043;LUXEMBURG;2;LU;LUXEMBURG;LUXEMBURG;2044;MARRUECOS;2;MA;MOROCCO;MAROKKO;2045;MONACO;2;MC;MONACO;MONACO;2046;MEXICO;2;MX;MEXICO;MEXIKO;2048;NUEVA ZELANDA;2;NZ;NEW ZELAND;NEUSEELAND;2049;PERU;2;PE;PERU;PERU;2052;PUERTO RICO;2;PR;PUERTO RICO;PUERTO RICO;2053;REPUBLICA DOMINICANA;2;DO;DOMINICAN REPUBLIC;DOMINIKANISCHE REPUBLIK;2056;SLOVENIA;2;SI;SLOVENIA;SLOWENIEN;2057;SUDAFRICA;2;ZA;SOUTH AFRICA;SÜDAFRIKA;2061;TUNEZ;2;TN;TUNISIA;TUNESIEN;2064;URUGUAY;2;UY;URUGUAY;URUGUAY;2066;VENEZUELA;2;VE;VENEZUELA;VENEZUELA;2067;ARABIA;2;SA;ARABIA;ARABIEN;8000;BENIN;2;BJ;BENIN;BENIN;8001;BOTSWANA;2;BW;BOTSWANA;BOTSWANA;8002;BURKINA FASO;2;BF;BURKINA FASO;BURKINA FASO;8003;BURUNDI;2;BI;BURUNDI;BURUNDI;8004;CABO VERDE;2;CV;CAPE VERDE;CABO VERDE;8005;CAMERÚN;2;CM;CAMEROON;KAMERUN;8006;CHAD;2;TD;CHAD;CHAD;8007;COMORAS;2;KM;COMOROS;COMORAS;8008;CONGO;2;CG;CONGO;CONGO;8009;CÔTE D'IVOIRE;2;CI;CÔTE D'IVOIRE;CÔTE D'IVOIRE;8010;DJIBOUTI;2;;DJIBOUTI;DJIBOUTI;8011;ERITREA;2;ER;ERITREA;ERITREA;8012;ETIOPÍA;2;ET;ETHIOPIA;ÄTHOPIEN;8013;GABÓN;2;GA;GABON;GABUN;8014;GAMBIA;2;GM;GAMBIA;GAMBIA;8015;GHANA;2;GH;GHANA;GHANA;8016;GUINEA;2;GN;GUINEA;GUINEA;8017;GUINEA-BISSAU;2;GW;GUINEA-BISSAU;GUINEA-BISSAU;8018;GUINEA ECUATORIAL;2;GQ;EQUATORIAL GUINEA;ÄQUATORIALGUINEA;8019;JAMAHIRIYA ARABE LIBIA;2;LY;LIBYAN ARAB JAMAHIRIYA;LIBYSCH-ARABISCHE DSCHAMAHIRIJA;8020;KENYA;2;KE;KENYA;KENIA;8021;LESOTHO;2;LS;LESOTHO;LESOTHO;8022;LIBERIA;2;LR;LIBERIA;LIBERIA;8023;MADAGASCAR;2;MG;MADAGASCAR;MADAGASKAR;8024;MALAWI;2;MW;MALAWI;MALAWI;8025;MALÍ;2;ML;MALI;MALI;8026;MAURICIO;2;MU;MAURICIO;MAURITIUS;8027;MAURITANIA;2;MR;MAURITANIA;MAURETANIEN;8028;MOZAMBIQUE;2;MZ;MOZAMBIQUE;MOSAMBIK;8029;NAMIBIA;2;NA;NAMIBIA;NAMIBIA;8030;NÍGER;2;NE;NIGER;NIGER;8031;NIGERIA;2;NG;NIGERIA;NIGERIA;8032;REPÚBLICA DEMOCRÁTICA DE CONGO;2;CD;DEMOCRATIC REPUBLIC OF CONGO;DEMOKRATISCHE REPUBLIK KONGO;8033;REPÚBLICA CENTROAFRICANA;2;CF;CENTRAL AFRICAN REPUBLIC;ZENTRALAFRIKANISCHE REPUBLIK;8034;REPÚBLICA UNIDA DE TANZANÍA;2;TZ;REPUBLIC OF TANZANIA;VEREINIGTE REPUBLIK TANSANIA;8035;RWANDA;2;RW;RWANDA;RUANDA;8036;SANTO TOMÉ Y PRÍNCIPE;2;ST;SAO TOME AND PRINCIPE;SAO TOME UND PRINCIPE;8037;SENEGAL;2;SN;SENEGAL;SENEGAL;8038;SEYCHELLES;2;SC;SEYCHELLES;SEYCHELLEN;8039;SIERRA LEONA;2;SL;SIERRA LEONE;SIERRA LEONE;8040;SOMALIA;2;SO;SOMALIA;SOMALIA;8041;SUDÁN;2;SD;SUDAN;SUDAN;8042;SWAZILANDIA;2;SZ;SWAZILAND;SWASILAND;8043;TOGO;2;TG;TOGO;TOGO;8044;UGANDA;2;UG;UGANDA;UGANDA;8045;ZAMBIA;2;ZM;ZAMBIA;SAMBIA;8046;ZIMBABWE;2;ZW;ZIMBABWE;ZIMBABWE;8047;AFGANISTÁN;2;AF;AFGHANISTAN;AFGHANISTAN;8048;ARMENIA;2;AM;ARMENIA;ARMENIEN;8049;AZERBAIYÁN;2;AZ;AZERBAIJAN;ASERBAIDSCHAN;8050;BAHREIN;2;BH;BAHRAIN;BAHREIN;8051;BANGLADESH;2;BD;BANGLADESH;BANGLADESH;8052;BHUTÁN;2;BT;BHUTAN;BHUTAN;8053;BRUNEI DARUSSALAM;2;BN;BRUNEI DARUSSALAM;BRUNEI DARUSSALAM;8054;CAMBOYA;2;KH;CAMBODIA;KAMBODSCHA;8055;CHIPRE;2;CY;CYPRUS;CHIPRE;8056;EMIRATOS ARABES UNID.;2;AE;UNITED ARAB EMIRATES;VEREINIGTE ARABISCHE EMIRATE;8057;FILIPINAS;2;PH;PHILIPPINES;PHILIPPINEN;8058;INDIA;2;IN;INDIA;INDIEN;8059;INDONESIA;2;ID;INDONESIA;INDONESIEN;8060;IRÁN;2;IR;IRAN;IRAN;8061;IRAQ;2;IQ;IRAQ;IRAK;8062;ISRAEL;2;IL;ISRAEL;ISRAEL;8063;JAPÓN;2;JP;JAPAN;JAPAN;8064;KAZAJSTÁN;2;KZ;KAZAKHSTAN;KASACHSTAN;8065;KIRGUISTÁN;2;KG;KYRGYZSTAN;KIRGISISTAN;8066;KUWAIT;2;KW;KUWAIT;KUWAIT;8067;LÍBANO;2;LB;LEBANON;LIBANON;8068;MALASIA;2;MY;MALAYSIA;MALAYSIA;8069;MALDIVES;2;MV;MALDIVES;MALEDIVEN;8070;MONGOLIA;2;MN;MONGOLIA;MONGOLEI;8071;MYANMAR;2;MM;MYANMAR;MYANMAR;8072;NEPAL;2;NP;NEPAL;NEPAL;8073;OMÁN;2;OM;OMAN;OMAN;8074;PAKISTÁN;2;PK;PAKISTAN;PAKISTAN;8075;QATAR;2;QA;QATAR;QATAR;8076;REPÚBLICA ARABE SIRIA;2;SY;SYRIAN ARAB REPUBLIC;ARABISCHE REPUBLIK SYRIEN;8077;REPÚBLICA DE COREA;2;KR;REPUBLIC OF KOREA;PEPUBLIK KOREA;8078;REP. DEMOCRÁTICA POPULAR LAO;2;LA;LAO PEOPLE'S DEMOCRATIC REPUBLIC;DEMOKRATISCHE VOLKSREPUBLIK LAOS;8079;REP. POPULAR DEMOCRÁTICA DE COREA;2;KP;DEMOCRATIC PEOPLE'S REPUBLIC OF KOREA;DEMOKRATISCHE VOLKSREPUBLIK KOREAS;8080;SINGAPUR;2;SG;SINGAPORE;SINGAPUR;8081;SRI LANKA;2;LK;SRI LANKA;SRI LANKA;8082;TAILANDIA;2;TH;THAILAND;THAILAND;8083;TAYIKISTÁN;2;TJ;TAJIKISTAN;TADSCHIKISTAN;8084;TURKMENISTÁN;2;TM;TURKMENISTAN;TURKMENISTAN;8085;TURQUÍA;2;TR;TURKEY;TÜRKEI;8086;UZBEKISTÁN;2;UZ;UZBEKISTAN;UZBEKISTAN;8087;VIET NAM;2;VN;VIET NAM;VIETNAM;8088;YEMEN;2;YE;YEMEN;YEMEN;8089;BELARÚS;2;BY;BELARUS;BELARUS;8090;BOSNIA Y HERZEGOVINA;2;BA;BOSNIA AND HERZEGOVINA;BOSNIEN UND HERZEGOWINA;8091;BULGARIA;2;BG;BULGARIA;BULGARIEN;8092;HUNGRÍA;2;HU;HUNGARY;UNGARN;8093;LIECHTENSTEIN;2;LI;LIECHTENSTEIN;LICHTENSTEIN;8094;MALTA;2;MT;MALTA;MALTA;8095;REPÚBLICA ESLOVACA;2;SK;SLOVAK REPUBLIC;SLOWAKISCHE REPUBLIK;8096;REPÚBLICA DE MOLDOVA;2;MD;REPUBLIC OF MOLDOVA;REPUBLIK MOLDAU;8097;EX REPÚBLICA YUGOSLAVA DE MACEDONIA;2;MK;FORMER YUGOSLAV REPUBLIC OF MACEDONIA;EHEMALIGE JUGOSLAWISCHE REPUBLIK MAZEDONIEN;8098;SAN MARINO;2;SM;SAN MARINO;SAN MARINO;8099;ANTIGUA Y BARBUDA;2;AG;ANTIGUA AND BARBUDA;ANTIGUA Y BARBUDA;8100;BAHAMAS;2;BS;BAHAMAS;BAHAMAS;8101;BARBADOS;2;BB;BARBADOS;BARBADOS;8102;BELICE;2;BZ;BELIZE;BELIZE;8103;COSTA RICA;2;CR;COSTA RICA;COSTA RICA;8104;DOMINICA;2;DM;DOMINICA;DOMINICA;8105;EL SALVADOR;2;SV;EL SALVADOR;EL SALVADOR;8106;GRANADA;2;GD;GRANADA;GRANADA;8107;GUATEMALA;2;GT;GUATEMALA;GUATEMALA;8108;HAITÍ;2;HT;HAITI;HAITI;8109;HONDURAS;2;HN;HONDURAS;HONDURAS;8110;JAMAICA;2;JM;JAMAICA;JAMAICA;8111;NICARAGUA;2;NI;NICARAGUA;NICARAGUA;8112;PANAMÁ;2;PA;PANAMA;PANAMA;8113;SAN VICENTE Y LAS GRANADINAS;2;VC;SAINT VINCENT AND THE GRENADINES;ST. VINCENT UND DIE GRENADINEN;8114;SAINT KITTS Y NEVIS;2;KN;SAINT KITTS AND NEVIS;ST. KITTS UND NEVIS;8115;SANTA LUCÍA;2;LC;SANTA LUCIA;SANTA LUCIA;8116;TRINIDAD Y TOBAGO;2;TT;TRINIDAD AND TOBAGO;TRINIDAD UND TOBAGO;8117;FIJI;2;FJ;FIJI;FIJI;8118;ISLAS MARSHALL;2;MH;MARSHALL ISLANDS;MARSCHALLINSELN;8119;ISLAS SALOMÓN;2;SB;SOLOMON ISLANDS;SALOMONEN;8120;MICRONESIA, ESTADOS FEDERADOS DE;2;FM;MICRONESIA, FEDERATED STATES OF;FÖDERIERTE STAATEN VON MIKRONESIEN;8121;PALAU;2;PW;PALAU;PALAU;8122;PAPUA NUEVA GUINEA;2;PG;PAPUA NEW GUINEA;PAPUA-NEUGUINEA;8123;SAMOA;2;WS;SAMOA;SAMOA;8124;VANUATU;2;VU;VANUATU;VANUATU;8125;BOLIVIA;2;BO;BOLIVIA;BOLIVIEN;8126;COLOMBIA;2;CO;COLOMBIA;KOLUMBIEN;8127;ECUADOR;2;EC;ECUADOR;ÄQUATOR;8128;GUYANA;2;GY;GUYANA;GUAYANA;8129;PARAGUAY;2;PY;PARAGUAY;PARAGUAY;8130;SURINAME;2;SR;SURINAME;SURINAME;8131;OVERBOOKING;2;QU;OVERBOOKING;OVERBOOKING;9000;MACEDONIA;2;MK;MACEDONIA;MAZEDONIEN;9010;ANTILLAS NEERL(Caribe);2;BQ;NETHERLANDS ANTILLES;NIEDERLÄNDISCHE ANTILLEN;9012;SERBIA;2;RS;SERBIA;SERBIA;9013;MONTENEGRO;2;ME;MONTENEGRO;MONTENEGRO;9014;ANTILLAS NEERL(Curaçao);2;CW;NETHERLANDS ANTILLES;NIEDERLÄNDISCHE ANTILLEN;9015;ANTILLAS NEERL(San Martín);2;SX;NETHERLANDS ANTILLES;NIEDERLÄNDISCHE ANTILLEN;9500;REINO UNIDO;2;GB;UNITED KINGDOM;VEREINIGTE KÖNIGREICH;9501;TAIWAN;2;TW;TAIWAN;TAIWAN";
      /// <summary>
      /// One recognizer is shared by all five images; the handler tells them apart by the sender.
      /// </summary>
      TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
      #endregion


      public CardexPage()
      {
         GlobalVars.AddUsoApp("*Cardex");

         // Set before InitializeComponent so that bindings declared in the XAML have the page as
         // their source from the start.
         BindingContext = this;
         InitializeComponent();

         GlobalPages.InitializePage(this);

         Title = AppLocation.GetTextLocation(TextLocationID.Cardex_Titulo);

         // Uses the named views created by InitializeComponent, so it must run after it.
         CargarIdioma();

         tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;

         // The order matters: image i belongs to paxes[i] and to the Pax whose Index is i, which
         // both ShowPaxInfo and the tap handler rely on.
         paxImages = new Image[5];
         paxImages[0] = pax1;
         paxImages[1] = pax2;
         paxImages[2] = pax3;
         paxImages[3] = pax4;
         paxImages[4] = pax5;
         foreach (var img in paxImages)
            img.GestureRecognizers.Add(tapGestureRecognizer);

         // The split only happens while camposPaises is null, so the parsed array is reused once it
         // has been set.
         if (camposPaises == null)
            camposPaises = tablaPaises.Split(';');

         Paises = new List<Pais>();
         // posN is the offset of the name column within a six-field row: 1 for Spanish, 4 for
         // English and 5 for German. Any other language falls back to Spanish.
         int posN = 1;
         switch (GlobalVars.Configuracion.Idioma)
         {
            case Idiomas.Ingles:
               posN = 4;
               break;
            case Idiomas.Aleman:
               posN = 5;
               break;
         }
         // Starts at 6 to skip the header row. For example, with English, i = 6 reads the ID "1"
         // and camposPaises[10] = "SPAIN". int.Parse throws if an ID field isn't numeric.
         for (int i = 6; i < camposPaises.Length; i+=6)
         {
            Paises.Add(new Pais() { IDPais = int.Parse(camposPaises[i]), NPais = camposPaises[i + posN] });
         }

         // Ordering by a bool puts false before true, so IDs 1, 4 and 9500 (ESPAÑA, ALEMANIA and
         // REINO UNIDO in the table) come first, and ThenBy sorts each group by name. In English
         // this gives GERMANY, SPAIN, UNITED KINGDOM, then AFGHANISTAN and the rest.
         Paises = Paises.OrderBy(a => (a.IDPais != 1 && a.IDPais != 4 && a.IDPais != 9500)).ThenBy(a => a.NPais).ToList();
         // A picker index equals the index in Paises; CopyFromFormToCurrentPax and BuscarIndexPais
         // depend on this. Both country pickers share the same list.
         ctPais.ItemsSource = Paises.Select(a => a.NPais).ToList();
         ctPaisDoc.ItemsSource = ctPais.ItemsSource;
         // The document type is stored as the picker index: 0 is DNI, 1 is Pasaporte and -1 is
         // none.
         TiposDoc = new List<string>();
         TiposDoc.Add("DNI");
         TiposDoc.Add("Pasaporte");
         TiposDocEspaña = new List<string>();
         TiposDocEspaña.Add("DNI");
         ctTipoDoc.ItemsSource = TiposDoc;
         // Index 0 stands for EsHombre true and index 1 for false, both when showing and when
         // reading the form back.
         Sexos = new List<string>();
         Sexos.Add(AppLocation.GetTextLocation(TextLocationID.Cardex_Hombre));
         Sexos.Add(AppLocation.GetTextLocation(TextLocationID.Cardex_Mujer));
         ctSexo.ItemsSource = Sexos;

         // Birth dates may go back 120 years. A date of today or later counts as missing in
         // ShowPaxInfo, so the default of today shows as unfilled.
         ctFechaNacimiento.MaximumDate = DateTime.Today;
         ctFechaNacimiento.MinimumDate = DateTime.Today.AddYears(-120);

         // LoadPaxes sets images only for the first totalPax slots. The loop below sets all five,
         // and PathImg returns null for slots beyond totalPax, which leaves them without a
         // picture.
         LoadPaxes();
         for (int i = 0; i < 5; i++)
            paxImages[i].Source = PathImg(paxes[i]);
      }

      /// <summary>
      /// Labels Alg00 to Alg13 match by number the switches ctAlg00 to ctAlg13 and Alergenos[0] to
      /// Alergenos[13].
      /// </summary>
      private void CargarIdioma()
      {
         Nombre.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Nombre);
         Apellido1.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Apellido1);
         Apellido2.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Apellido2);
         FechaNacimiento.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_FNacimiento);
         FechaExpedicion.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_FExpedicion);
         DNI.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_DNI);
         etPais.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Pais);
         DatosPersonales.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_DatosPersonales);
         Documentacion.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Documentacion);
         TipoDoc.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_TipoDoc);
         ctTransmitir.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Transmitir);
         Sexo.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Sexo);
         Direccion.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Direccion);
         CP.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_CP);
         Poblacion.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Poblacion);
         Provincia.Text = AppLocation.GetTextLocation(TextLocationID.Cardex_Provincia);
         EMail.Text = "Email";

         Alergenos.Text = AppLocation.GetTextLocation(TextLocationID.EsVdAlergicoA);
         Alg00.Text = AppLocation.GetTextLocation(TextLocationID.Altramuces);
         Alg01.Text = AppLocation.GetTextLocation(TextLocationID.Apio);
         Alg02.Text = AppLocation.GetTextLocation(TextLocationID.Cacahuetes);
         Alg03.Text = AppLocation.GetTextLocation(TextLocationID.Crustaceos);
         Alg04.Text = AppLocation.GetTextLocation(TextLocationID.NuecesDerivados);
         Alg05.Text = AppLocation.GetTextLocation(TextLocationID.Gluten);
         Alg06.Text = AppLocation.GetTextLocation(TextLocationID.Sesamo);
         Alg07.Text = AppLocation.GetTextLocation(TextLocationID.Huevos);
         Alg08.Text = AppLocation.GetTextLocation(TextLocationID.Leche);
         Alg09.Text = AppLocation.GetTextLocation(TextLocationID.Moluscos);
         Alg10.Text = AppLocation.GetTextLocation(TextLocationID.Mostaza);
         Alg11.Text = AppLocation.GetTextLocation(TextLocationID.Pescado);
         Alg12.Text = AppLocation.GetTextLocation(TextLocationID.Soja);
         Alg13.Text = AppLocation.GetTextLocation(TextLocationID.Sulfitos);
      }

      /// <summary>
      /// Any exception while reading or parsing the stored JSON is swallowed. On the first call
      /// paxes is still null then, so five blank travellers are created.
      /// </summary>
      void LoadPaxes()
      {
         try
         {
            string strJSON = GlobalVars.GetSecureKey(TheKeys.KEYCARDEX);
            paxes = JsonConvert.DeserializeObject<List<Pax>>(strJSON);
         }
         catch (Exception) { }
         if (paxes == null)
         {
            // The blank defaults (dates of today, TipoDoc -1) are the very values ShowPaxInfo and
            // PaxCompleto treat as not entered.
            paxes = new System.Collections.Generic.List<Pax>(5);
            for (int i = 0; i < 5; i++)
               paxes.Add(new Pax() { Index = i, FechaNacimiento = DateTime.Today, TipoDoc=-1, FechaExpedicion=DateTime.Today});
         }
         for (int i = 0; i < totalPax; i++)
            paxImages[i].Source = PathImg(paxes[i]);

         // The form always opens on the first traveller. procesarOnUpdate is false during the
         // redraw so that change events raised while the views are filled are ignored, instead of
         // copying a half-filled form back into currentPax.
         currentPax = paxes[0];
         procesarOnUpdate = false;
         ShowPaxInfo();
         procesarOnUpdate = true;
      }

      /// <summary>
      /// The image blinks twice, four fades of 250 ms or about one second, before the switch
      /// happens. The tapped traveller is found by the image's position in paxImages.
      /// </summary>
      private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
      {
         if (sender is Image img)
         {
            for (int i = 0; i < 2; i++)
            {
               await img.FadeTo(0.2, 250);
               await img.FadeTo(1, 250);
            }
            int n = 0;
            foreach (var a in paxImages)
            {
               if (img == a)
                  break;
               n++;
            }
            // The edits of the traveller being left are saved before currentPax changes; otherwise
            // they would be lost.
            if (currentPax != null)
               CopyFromFormToCurrentPax();
            currentPax = paxes[n];
            // Runs before ShowPaxInfo so that the copied address already appears in the form.
            CopyDataFromFirstPax();
            procesarOnUpdate = false;
            ShowPaxInfo();
            procesarOnUpdate = true;
         }
      }

      /// <summary>
      /// Fills only address fields that are null with the first traveller's values, so companions
      /// start with the same address. A field the user emptied ("" rather than null) is left alone.
      /// For the first traveller it copies onto itself and changes nothing.
      /// </summary>
      private void CopyDataFromFirstPax()
      {
         Pax primero = paxes[0];
         if (currentPax.Direccion == null)
            currentPax.Direccion = primero.Direccion;
         if (currentPax.Poblacion == null)
            currentPax.Poblacion = primero.Poblacion;
         if (currentPax.CP == null)
            currentPax.CP = primero.CP;
         if (currentPax.Provincia == null)
            currentPax.Provincia = primero.Provincia;
         if (currentPax.Pais == null)
         {
            // A country's name and ID are copied together, so the name shown and the ID sent stay
            // in agreement.
            currentPax.Pais = primero.Pais;
            currentPax.IDPaisDireccion = primero.IDPaisDireccion;
         }
         if (currentPax.PaisDoc == null)
         {
            currentPax.PaisDoc = primero.PaisDoc;
            currentPax.IDPaisDoc = primero.IDPaisDoc;
         }
      }

      /// <summary>
      /// Opacity is 0.15 for a traveller with no name, 0.6 for a named one and 1 for the current
      /// one. The red labels follow the same rules as PaxCompleto. The loop reads paxes[0] to
      /// paxes[4], so the list must hold five entries.
      /// </summary>
      void ShowPaxInfo(bool soloComprobar = false)
      {
         int j = 0;
         foreach (var img in paxImages)
         {
            img.Opacity = string.IsNullOrEmpty(paxes[j++].Nombre) ? 0.15 : 0.6;
         }
         paxImages[currentPax.Index].Opacity = 1;
         // Refreshed here so that a change of sex shows the matching picture.
         paxImages[currentPax.Index].Source = PathImg(paxes[currentPax.Index]);
         Color negro = Color.Black;
         Color rojo = Color.Red;
         Sexo.TextColor = negro;
         Nombre.TextColor = string.IsNullOrEmpty(currentPax.Nombre) ? rojo : negro;
         Apellido1.TextColor = string.IsNullOrEmpty(currentPax.Apellido1) ? rojo : negro;
         // The second surname is required only when the document country has ID 1.
         Apellido2.TextColor = (currentPax.IDPaisDoc == 1 && string.IsNullOrEmpty(currentPax.Apellido2)) ? rojo : negro;
         DNI.TextColor = string.IsNullOrEmpty(currentPax.DNI) ? rojo : negro;
         FechaNacimiento.TextColor =  currentPax.FechaNacimiento >= DateTime.Today ? rojo : negro;
         etPais.TextColor = string.IsNullOrEmpty(currentPax.Pais) ? rojo : negro;
         // A date equal to today is the default, so it is treated as not entered.
         FechaExpedicion.TextColor = currentPax.FechaExpedicion == DateTime.Today ? rojo : negro;
         TipoDoc.TextColor = currentPax.TipoDoc == -1 ? rojo : negro;
         EMail.TextColor = !IsEmailValid(currentPax) ? rojo : negro;

         currentPax.CalcularEdad(GlobalVars.User.FechaLlegada);
         // The address fields are required only for the first traveller; for the others their
         // labels are always black.
         if (currentPax.Index == 0)
         {
            Direccion.TextColor = string.IsNullOrEmpty(currentPax.Direccion) ? rojo : negro;
            CP.TextColor = string.IsNullOrEmpty(currentPax.CP) ? rojo : negro;
            Poblacion.TextColor = string.IsNullOrEmpty(currentPax.Poblacion) ? rojo : negro;
         }
         else
         {
            Direccion.TextColor = negro;
            CP.TextColor = negro;
            Poblacion.TextColor = negro;
         }

         // With soloComprobar only the labels, opacity and the call above are updated, and the
         // input views are not rewritten while the user edits them.
         if (soloComprobar)
            return;
         ctNombre.Text = currentPax.Nombre;
         ctApellido1.Text = currentPax.Apellido1;
         ctApellido2.Text = currentPax.Apellido2;
         ctDNI.Text = currentPax.DNI;
         ctFechaNacimiento.Date = currentPax.FechaNacimiento;
         // Matching is by name in the current language. A stored name not in that list gives -1,
         // which leaves the picker empty, and CopyFromFormToCurrentPax then keeps the stored
         // country.
         ctPais.SelectedIndex = BuscarIndexPais(currentPax.Pais);
         ctPaisDoc.SelectedIndex = BuscarIndexPais(currentPax.PaisDoc);
         ctFechaExpedicion.Date = currentPax.FechaExpedicion;
         ctTipoDoc.SelectedIndex = currentPax.TipoDoc;
         // Index 0 means EsHombre true.
         ctSexo.SelectedIndex = currentPax.EsHombre ? 0 : 1;
         ctDireccion.Text = currentPax.Direccion;
         ctCP.Text = currentPax.CP;
         ctPoblacion.Text = currentPax.Poblacion;
         ctProvincia.Text = currentPax.Provincia;
         ctEMail.Text = currentPax.Email;
         // Indexes 0 to 13 map to the switches ctAlg00 to ctAlg13.
         for (int i = 0; i <= 13; i++)
            ShowAlergeno(i);

         // For a user who isn't identified, the client name comes from the first traveller's first
         // name and surname. With both null it becomes " ". It is saved only when it differs from
         // the stored name.
         if (!GlobalVars.User.Identified())
         {
            string nombreCliente = paxes[0].Nombre + " " + paxes[0].Apellido1;
            if (nombreCliente != GlobalVars.User.NCliente)
            {
               GlobalVars.User.NCliente = nombreCliente;
               GlobalVars.SaveUser();
            }
         }
      }

      /// <summary>
      /// Exact, case-sensitive linear search that returns the first match. A null or unknown name
      /// gives -1, which clears a picker's selection.
      /// </summary>
      int BuscarIndexPais(string npais)
      {
         for (int i = 0; i < Paises.Count; i++)
         {
            if (npais == Paises[i].NPais)
               return i;
         }
         return -1;
      }

      #region miembros

      /// <summary>
      /// One table row reduced to its ID and the name in the page's language.
      /// </summary>
      public class Pais
      {
         public int IDPais { get; set; }
         public string NPais { get; set; }
      }

      // Static, so the split of tablaPaises is done once and reused by every later page.
      static string[] camposPaises;
      List<Pais> Paises;
      List<string> TiposDoc;
      List<string> TiposDocEspaña;
      List<string> Sexos;

      /// <summary>
      /// Created here with five entries; position i matches Pax.Index and paxImages[i].
      /// </summary>
      List<Pax> paxes;
      Image[] paxImages;
      /// <summary>
      /// The traveller the form currently shows; edits are copied into it.
      /// </summary>
      Pax currentPax;
      /// <summary>
      /// False while the page fills the views itself, so Ct_Changed ignores those changes.
      /// </summary>
      bool procesarOnUpdate;
      // Travellers of the booking, at least one and at most the five images of the page.
      int totalPax = Math.Max(1, Math.Min(5, GlobalVars.User.NumAD + GlobalVars.User.NumNI));
      #endregion

      /// <summary>
      /// Slots beyond totalPax get no image, so they take no room and can't be tapped.
      /// </summary>
      ImageSource PathImg(Pax pax)
      {
         if (pax.Index >= totalPax)
            return null;
         // The string converts implicitly to a file ImageSource.
         return pax.EsHombre ? "PaxHombre.png" : "PaxMujer.png";
      }

      /// <summary>
      /// Only the first traveller must give an email; the others may leave it empty.
      /// </summary>
      bool IsEmailValid(Pax pax)
      {
         // Email is required only at Index 0. An empty email on any other traveller is accepted.
         if (string.IsNullOrEmpty(pax.Email))
            return pax.Index != 0;
         return System.Text.RegularExpressions.Regex.IsMatch(pax.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
      }

      void ShowAlergeno(int i)
      {
         // The name is built from the index, for example i = 5 gives "ctAlg05".
         Switch sw = this.FindByName<Switch>("ctAlg" + i.ToString("00"));
         // A missing or too-short array counts as switched off.
         sw.IsToggled = currentPax.Alergenos != null && i < currentPax.Alergenos.Length && currentPax.Alergenos[i];
      }

      /// <summary>
      /// Reads every input back into currentPax. A name typed in the form overwrites the stored one
      /// even when empty.
      /// </summary>
      void CopyFromFormToCurrentPax()
      {
         currentPax.Nombre = ctNombre.Text;
         currentPax.Apellido1 = ctApellido1.Text;
         currentPax.Apellido2 = ctApellido2.Text;
         currentPax.DNI = ctDNI.Text;
         currentPax.FechaNacimiento = ctFechaNacimiento.Date;
         // With no country selected (-1) the stored one is kept, e.g. a name saved in another
         // language.
         if (ctPais.SelectedIndex >= 0)
         {
            currentPax.Pais = Paises[ctPais.SelectedIndex].NPais;
            currentPax.IDPaisDireccion = Paises[ctPais.SelectedIndex].IDPais;
         }
         if (ctPaisDoc.SelectedIndex >= 0)
         {
            currentPax.PaisDoc = Paises[ctPaisDoc.SelectedIndex].NPais;
            currentPax.IDPaisDoc = Paises[ctPaisDoc.SelectedIndex].IDPais;
         }
         currentPax.FechaExpedicion = ctFechaExpedicion.Date;
         // -1 when no document type is chosen, which PaxCompleto rejects.
         currentPax.TipoDoc = ctTipoDoc.SelectedIndex;
         currentPax.EsHombre = ctSexo.SelectedIndex == 0;
         currentPax.Direccion = ctDireccion.Text;
         currentPax.CP = ctCP.Text;
         currentPax.Poblacion = ctPoblacion.Text;
         currentPax.Provincia = ctProvincia.Text;
         currentPax.Email = ctEMail.Text;
         // The array is replaced when it is missing or holds fewer than 14 values; slots 0 to 13
         // are then filled from the switches below.
         if (currentPax.Alergenos == null || currentPax.Alergenos.Length < 14)
            currentPax.Alergenos = new bool[15];
         for (int i = 0; i <= 13; i++)
            currentPax.Alergenos[i] = this.FindByName<Switch>("ctAlg" + i.ToString("00")).IsToggled;
      }

      /// <summary>
      /// Shared by every view of the form. Changes made by ShowPaxInfo itself are ignored.
      /// </summary>
      void Ct_Changed(object sender, EventArgs e)
      {
         if (!procesarOnUpdate)
            return;
         CopyFromFormToCurrentPax();
         // true, so only the labels and images are refreshed and the inputs being edited are left
         // untouched.
         ShowPaxInfo(true);
      }

      /// <summary>
      /// Same rules as the red labels of ShowPaxInfo.
      /// </summary>
      bool PaxCompleto(Pax pax)
      {
         // Each check matches a red label in ShowPaxInfo, so the user can see why a traveller
         // failed.
         if (string.IsNullOrEmpty(pax.Nombre) || string.IsNullOrEmpty(pax.Apellido1) || string.IsNullOrEmpty(pax.DNI))
            return false;
         if (pax.IDPaisDoc == 1 && string.IsNullOrEmpty(pax.Apellido2))
            return false;
         if (pax.FechaNacimiento >= DateTime.Today || pax.FechaExpedicion == DateTime.Today)
            return false;
         if (string.IsNullOrEmpty(pax.Pais) || pax.TipoDoc == -1 || !IsEmailValid(pax))
            return false;
         if (pax.Index == 0 && (string.IsNullOrEmpty(pax.Direccion) || string.IsNullOrEmpty(pax.CP) || string.IsNullOrEmpty(pax.Poblacion)))
            return false;
         return true;
      }

      private async void ctTransmitir_Clicked(object sender, EventArgs e)
      {
         // Saves the form first so that the edits on screen are included in the checks.
         CopyFromFormToCurrentPax();
         // The first traveller is always checked; the others only once they have a name, as
         // SendCardex leaves out the ones without it.
         for (int i = 0; i < 5; i++)
         {
            if ((i == 0 || !string.IsNullOrEmpty(paxes[i].Nombre)) && !PaxCompleto(paxes[i]))
            {
               // The message ID is Cardex_FaltanDatosPax1 plus i, so the messages for travellers 1
               // to 5 must be consecutive IDs. For example, i = 2 picks the third traveller's
               // message.
               await DisplayAlert(AppLocation.GetTextLocation(TextLocationID.Cardex_DatosIncorrectos), AppLocation.GetTextLocation(TextLocationID.Cardex_FaltanDatosPax1 + i), "OK");
               // The form moves to that traveller so the red labels show what is missing.
               currentPax = paxes[i];
               procesarOnUpdate = false;
               ShowPaxInfo();
               procesarOnUpdate = true;
               return;
            }
         }
         // DisplayAlert with accept and cancel buttons returns true only for accept; otherwise
         // nothing is sent.
         if (!await DisplayAlert(Title, AppLocation.GetTextLocation(TextLocationID.Cardex_SeguroTransmitir), AppLocation.GetTextLocation(TextLocationID.Cardex_SiDatosCorrectos), AppLocation.GetTextLocation(TextLocationID.Cardex_NoDatosCorrectos)))
            return;
         // Transmitir runs once the time popup has closed.
         await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new HoraLlegadaPopup(Transmitir));
      }

      /// <summary>
      /// Shows a progress popup, sends every entry of paxes and removes the popup before reacting
      /// to the result.
      /// </summary>
      async void Transmitir(DateTime horaLlegada)
      {
         await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new TransmitiendoPopup(AppLocation.GetTextLocation(TextLocationID.Transmitiendo)));
         bool ok = await AzureFunction.SendCardex(GlobalVars.Hotel.LocalizadorInternoHotel, GlobalVars.User.IDReserva, horaLlegada, paxes);
         await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
         // On failure nothing is stored and the page stays open, so the user can press the button
         // again.
         if (ok)
         {
            // Stored under the same key LoadPaxes reads, so the form comes back filled.
            GlobalVars.StoreSecureKey(TheKeys.KEYCARDEX, JsonConvert.SerializeObject(paxes));
            // Marks the booking's form as sent and saves the user before leaving the page.
            GlobalVars.User.CardexTransmitido = true;
            GlobalVars.SaveUser();
            await Navigation.PopAsync();
         }
         else
         {
            await DisplayAlert("Error", AppLocation.GetTextLocation(TextLocationID.Error_VuelvaIntentarlo), "OK");
         }
      }
   }
}
