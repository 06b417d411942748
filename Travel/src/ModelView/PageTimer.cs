using System;
using Xamarin.Forms;

namespace Travel.ModelView
{
    /// <summary>
    /// A page's repeating timer that runs only while the page is on screen: at the first tick after
    /// the page is left it stops, and it starts again with the same period and work when the page
    /// is shown. Made in the page's constructor, so it sees every Appearing.
    /// </summary>
    public class PageTimer
    {
        bool shown, stopped;
        int seconds;
        Action tick;

        public PageTimer(Page page)
        {
            page.Appearing += (sender, e) =>
            {
                shown = true;
                if (stopped)
                {
                    stopped = false;
                    Start(seconds, tick);
                }
            };
            page.Disappearing += (sender, e) => shown = false;
        }

        public void Start(int seconds, Action tick)
        {
            this.seconds = seconds;
            this.tick = tick;
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                if (!shown)
                {
                    stopped = true;
                    return false;
                }
                tick();
                return true;
            });
        }
    }
}
