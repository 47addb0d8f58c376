/*
 * Button that can carry an arbitrary object and a string tag.
 */
using Xamarin.Forms;

namespace GarvaNia.Views
{
    public class MyButton : Button
    {
        public object TagObject;
        new public string Tag { get; set; }
    }
}
