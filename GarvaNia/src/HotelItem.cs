/*
 * Holds one hotel entry's image name, heading, description, Idiomas array, Hotel reference and
 * Index, and raises change notifications only when OnPropertyChanged is called.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NorviDex;
using Xamarin.Forms;

namespace GarvaNia
{
    public class HotelItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters never call this, so bindings see a change only when a caller raises it;
        /// CallerMemberName supplies the caller's name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
       
        public string ImageName { get; set; }
        public string Cabecera { get; set; }
        public string Descripcion { get; set; }
        public int[] Idiomas { get; set; }
        public Hotel Hotel { get; set; }
        public int Index;
    }    
}
