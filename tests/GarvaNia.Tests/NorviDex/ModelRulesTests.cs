/*
 * Unit tests of the model types. Two age calculations must agree on whole years, TextLocation
 * splits a pipe-separated line into an ID and language texts, and an event's icon follows its
 * state.
 */
using System;
using NorviDex;
using Xunit;

namespace GarvaNia.Tests.NorviDex
{
    public class ModelRulesTests
    {
        /// <summary>
        /// The leap-day rows show that someone born on 29 February is not a year older on 28
        /// February of a common year, only from 1 March.
        /// </summary>
        [Theory]
        [InlineData("2000-06-15", "2020-06-14", 19)]
        [InlineData("2000-06-15", "2020-06-15", 20)]
        [InlineData("2004-02-29", "2023-02-28", 18)]
        [InlineData("2004-02-29", "2023-03-01", 19)]
        public void CalcularEdadCountsFullYears(string nacimiento, string dia, int edad)
        {
            Assert.Equal(edad, PaxDTO.CalcularEdad(DateTime.Parse(nacimiento), DateTime.Parse(dia)));
            Assert.Equal(edad, Pax.CalcularEdad(DateTime.Parse(nacimiento), DateTime.Parse(dia)));
        }

        [Fact]
        public void TextLocationFillsTheLanguagesGiven()
        {
            // Fields fill in order ID, Castellano, Ingles, Aleman, Frances; languages not given
            // stay null.
            var texto = new TextLocation("5|Hola|Hello");
            Assert.Equal(5, texto.ID);
            Assert.Equal("Hola", texto.Castellano);
            Assert.Equal("Hello", texto.Ingles);
            Assert.Null(texto.Aleman);

            var completo = new TextLocation("7|Sí|Yes|Ja|Oui");
            Assert.Equal("Ja", completo.Aleman);
            Assert.Equal("Oui", completo.Frances);

            // With no pipe there is no second field, so indexing throws; a non-numeric ID fails to
            // parse.
            Assert.Throws<IndexOutOfRangeException>(() => new TextLocation("8"));
            Assert.Throws<FormatException>(() => new TextLocation("x|Hola"));
        }

        [Theory]
        [InlineData(EventosEstados.Pendiente, "EventoPendiente.png")]
        [InlineData(EventosEstados.Solucionado, "EventoVisto.png")]
        [InlineData(EventosEstados.Cancelado, "EventoCancel.png")]
        [InlineData(EventosEstados.Informativo, "EventoInfo.png")]
        [InlineData((EventosEstados)9, null)]
        public void EventoIconoFollowsEstado(EventosEstados estado, string icono)
        {
            Assert.Equal(icono, new Eventos { Estado = (int)estado }.Icono);
        }
    }
}
