// Stand-in for the Rg.Plugins.Popup package: a popup page is shown as a modal page above the
// current one, and its animation hooks are called around the push and the pop.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public object Animation { get; set; }
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool BackgroundInputTransparent { get; set; }

        protected virtual void OnAppearingAnimationBegin() { }
        protected virtual void OnAppearingAnimationEnd() { }
        protected virtual void OnDisappearingAnimationBegin() { }
        protected virtual void OnDisappearingAnimationEnd() { }
        protected virtual Task OnAppearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationEndAsync() => Task.CompletedTask;

        /// <summary>
        /// True closes the popup; by default it closes when CloseWhenBackgroundIsClicked is set.
        /// </summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>
        /// A tap beside the popup, as the renderer delivers it.
        /// </summary>
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && PopupNavigation.Instance.PopupStack.Contains(this))
                await PopupNavigation.Instance.RemovePageAsync(this);
        }

        internal async Task Appear(INavigation navigation)
        {
            OnAppearingAnimationBegin();
            await OnAppearingAnimationBeginAsync();
            await navigation.PushModalAsync(this, false);
            OnAppearingAnimationEnd();
            await OnAppearingAnimationEndAsync();
        }

        internal async Task Disappear(INavigation navigation)
        {
            OnDisappearingAnimationBegin();
            await OnDisappearingAnimationBeginAsync();
            if (navigation.ModalStack.Count > 0 && navigation.ModalStack[navigation.ModalStack.Count - 1] == this)
                await navigation.PopModalAsync(false);
            OnDisappearingAnimationEnd();
            await OnDisappearingAnimationEndAsync();
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> popupStack = new List<PopupPage>();

        internal IReadOnlyList<PopupPage> PopupStack => popupStack;

        static INavigation Navigation => Application.Current.MainPage.Navigation;

        /// <summary>
        /// The animate argument is ignored, and the popup is pushed onto the main page's modal
        /// stack, so Navigation.ModalStack lists it, unlike the package, which draws popups in a
        /// layer of its own outside that stack.
        /// </summary>
        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            await page.Appear(Navigation);
        }

        public async Task PopAsync(bool animate = true)
        {
            if (popupStack.Count > 0)
                await RemovePageAsync(popupStack[popupStack.Count - 1]);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            // Removing a page that is not on the popup stack goes ahead here without an error,
            // unlike the package, which throws InvalidOperationException.
            popupStack.Remove(page);
            await page.Disappear(Navigation);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Pages;

    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
            => PopupNavigation.Instance.PopAsync(animate);
    }
}
