// Stand-in for the Rg.Plugins.Popup package (not served here): popup pages shown over the current
// page, kept on a real stack that the device stand-in draws on top of everything else.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public Animations.ScaleAnimation Animation { get; set; }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        /// <summary>A tap outside the popup: it closes when OnBackgroundClicked says so.</summary>
        public void SendBackgroundClick()
        {
            if (OnBackgroundClicked())
                Services.PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center, Bottom }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public Easing EasingIn { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page)
        {
            page.Parent = Application.Current;
            stack.Add(page);
            ((IPageController)page).SendAppearing();
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page)
        {
            // A page that is not on the stack is passed over quietly here, where the package
            // throws for it.
            if (stack.Remove(page))
            {
                ((IPageController)page).SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in stack.ToArray())
                await RemovePageAsync(page);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            // animate is dropped, so no animation ever runs; the package passes it on to
            // PushAsync.
            return PopupNavigation.Instance.PushAsync(page);
        }

        public static Task RemovePopupPageAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.RemovePageAsync(page);
        }
    }
}
