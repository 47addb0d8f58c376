/*
 * Forwards WhatsApp text sending and notification tag updates to platform implementations resolved
 * through DependencyService on each call.
 */
using Xamarin.Forms;

namespace GarvaNia
{
    class MyCrossLibrary
    {
        public static void SendTextToWhatsApp(string phoneNumber, string text)
        {
            DependencyService.Get<IWhatsApp> ().SendText(phoneNumber, text);
        }

        public static bool UpdateNotification (string[] tags)
        {
            return DependencyService.Get<IUpdateNotifications>().Update(tags);
        }

    }
}
