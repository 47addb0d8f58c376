/*
 * Checks the app's text and language helpers. Lookups fall back to the English text when the
 * chosen language's entry is empty or missing. The built-in table has an entry for every text
 * identifier. The security-code, language-list and language-tag helpers give the values shown.
 */
using System;
using System.Collections.Generic;
using NorviDex;
using Xunit;

namespace GarvaNia.Tests.App
{
    /// <summary>
    /// Every test in the GlobalVars collection changes the shared static language setting, and
    /// xUnit runs tests of one collection one at a time, so no test here sees another's language
    /// midway.
    /// </summary>
    [Collection("GlobalVars")]
    public class RulesTests
    {
        [Fact]
        public void GetTextLocationFallsBackToEnglish()
        {
            AppLocation.TextLocations = new Dictionary<int, TextLocation>
            {
                [1] = new TextLocation("1|Hola|Hello|Hallo"),
                [2] = new TextLocation("2|Sí|Yes|"),
            };
            // Trace: the rows split on '|' into id, Castellano, Ingles, Aleman. German gives
            // "Hallo" for 1. Row 2's German field is empty, so it falls back to "Yes". No row has
            // a French field, so French gives the English text. An id missing from the table gives
            // null.
            GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Aleman;
            Assert.Equal("Hallo", AppLocation.GetTextLocation((TextLocationID)1));
            Assert.Equal("Yes", AppLocation.GetTextLocation((TextLocationID)2));
            GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Frances;
            Assert.Equal("Hello", AppLocation.GetTextLocation((TextLocationID)1));
            GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Castellano;
            Assert.Equal("Hola", AppLocation.GetTextLocation((TextLocationID)1));
            Assert.Null(AppLocation.GetTextLocation((TextLocationID)3));
        }

        [Fact]
        public void BuiltInTextsCoverEveryTextLocationID()
        {
            AppLocation.SetTexts();
            foreach (TextLocationID id in Enum.GetValues(typeof(TextLocationID)))
                Assert.True(AppLocation.TextLocations.ContainsKey((int)id), id.ToString());
        }

        [Fact]
        public void GlobalVarsCodesAndLanguages()
        {
            Assert.Equal("56", GlobalVars.DevolverCodigoSeguridad("AB"));
            Assert.Equal("05", GlobalVars.DevolverCodigoSeguridad(""));
            // An unknown code such as "XX" maps to 0, the same value as "ESP".
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, GlobalVars.ConvertIdiomas("ESP,ING,ALE,FRA,XX"));

            GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Ingles;
            Assert.Equal("/LOPD/LOPD_ING.html", GlobalVars.GetStringWithLanguaje("/LOPD/LOPD_XXX.html"));
            Assert.Equal("Hello", GlobalVars.GetStringWithLanguaje("[ESP]Hola╬[ING]Hello"));
            Assert.Null(GlobalVars.GetStringWithLanguaje(null));
        }
    }
}
