using System;
using System.Collections.Generic;
using System.Linq;
using GarvaNia.Models;
using NorviDex;
using Sudoku;
using Xunit;

namespace GarvaNia.Tests.App
{
    [Collection("GlobalVars")]
    public class RulesTests
    {
        [Fact]
        public void SudoGenMakesCompleteValidGrids()
        {
            SudoGen.GenerateGrid();
            var primero = SudoGen.Sudoku.Select(s => s.Value).ToArray();
            foreach (var grupo in new Func<SudoGen.Square, int>[] { s => s.Across, s => s.Down, s => s.Region })
                foreach (var casillas in SudoGen.Sudoku.GroupBy(grupo))
                    Assert.Equal(Enumerable.Range(1, 9), casillas.Select(s => s.Value).OrderBy(v => v));
            Assert.All(SudoGen.Sudoku, s => Assert.Equal((s.Down / 3) * 3 + s.Across / 3 + 1, s.Region));

            SudoGen.GenerateGrid();
            Assert.NotEqual(primero, SudoGen.Sudoku.Select(s => s.Value).ToArray());
        }

        [Fact]
        public void SudokuGameJudgesCollisionsAndWin()
        {
            var game = new SudokuGame();
            game.InitGame();
            game.CheckCollide();
            Assert.True(game.CheckWin());
            Assert.DoesNotContain(game.Groups.SelectMany(g => g.Cells), c => c.Collide);

            // Same number twice in a row of the board: both cells collide and the game is not won.
            var a = game.Groups[0].Cells[0];
            var b = game.Groups[1].Cells[0];
            b.NumberToShow = a.NumberToShow;
            game.CheckCollide();
            Assert.True(a.Collide && b.Collide);
            Assert.False(game.CheckWin());
            Assert.Equal(1, game.CellsLeft());
        }

        static void UsarHotel()
        {
            Xamarin.Forms.Device.PlatformServices = new PhoneHost.PhonePlatform();
            GlobalVars.Hotel = new Hotel { PathStorage = "http://127.0.0.1/hotel", IDHotel = 1 };
        }

        [Fact]
        public void NoticiaFromNoticiaJSON()
        {
            UsarHotel();
            var json = new NoticiaJSON
            {
                idNoticia = "12", cabecera = "Mercado", lugarHora = "Plaza 9:00", texto = new string('x', 200),
                PathImagen = "Noticias/mercado.png", fechaDesde = DateTime.Today, fechaHasta = DateTime.Today.AddDays(3),
                latitud = 39.5, longitud = 2.6, SoloEstosDias = "", Web = "https://example.org", Tipo = 0
            };
            var n = new Noticia(json);
            Assert.Equal(12, n.IDNoticia);
            Assert.False(n.EsCabeceraFecha);
            Assert.Null(n.CabeceraFecha);
            Assert.Equal("Mercado", n.CabeceraItem);
            Assert.Equal(153, n.TextoLimitado.Length);
            Assert.Equal("http://127.0.0.1/hotel/Noticias/mercado.png", n.ImageName);
            Assert.Null(n.SoloEstosDias);
            Assert.Equal(39.5, n.Latitud);
            Assert.Equal(DateTime.Today.AddDays(3), n.FechaHasta);

            var cabecera = new Noticia { Cabecera = "Lunes" };
            Assert.True(cabecera.EsCabeceraFecha);
            Assert.Equal("Lunes", cabecera.CabeceraFecha);
            Assert.Equal(25, cabecera.Height);
        }

        [Fact]
        public void NoticiaFromCulturaJSON()
        {
            UsarHotel();
            Storage.UrlBase = "http://127.0.0.1/";
            var n = new Noticia(new CulturaJSON { CabeceraCultural = "Catedral", Respuesta = "Gótica", Foto = "07", Latitud = 39.56, Longitud = 2.64 });
            Assert.Equal("Catedral", n.CabeceraItem);
            Assert.Equal("Gótica", n.TextoLimitado);
            Assert.Equal("http://127.0.0.1/hotelcomun/Cultural/ZQuiz07.jpg", n.ImageName);
            Assert.Equal(2.64, n.Longitud);
        }

        [Fact]
        public void GetTextLocationFallsBackToEnglish()
        {
            AppLocation.TextLocations = new Dictionary<int, TextLocation>
            {
                [1] = new TextLocation("1|Hola|Hello|Hallo"),
                [2] = new TextLocation("2|Sí|Yes|"),
            };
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
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, GlobalVars.ConvertIdiomas("ESP,ING,ALE,FRA,XX"));

            GlobalVars.Configuracion.IdiomaInt = (int)Idiomas.Ingles;
            Assert.Equal("/LOPD/LOPD_ING.html", GlobalVars.GetStringWithLanguaje("/LOPD/LOPD_XXX.html"));
            Assert.Equal("Hello", GlobalVars.GetStringWithLanguaje("[ESP]Hola╬[ING]Hello"));
            Assert.Null(GlobalVars.GetStringWithLanguaje(null));
        }
    }
}
