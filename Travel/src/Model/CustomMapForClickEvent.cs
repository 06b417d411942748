using System;
using Xamarin.Forms.Maps;

namespace Travel
{
    public class TapEventArgs : EventArgs
    {
        public TapEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    /// <summary>Map that reports a tap on it as Tap, with the tapped position.</summary>
    public class CustomMapForClickEvent : Map
    {
        public event EventHandler<TapEventArgs> Tap;

        public CustomMapForClickEvent()
        {
            MapClicked += (sender, e) => Tap?.Invoke(this, new TapEventArgs(e.Position));
        }
    }
}
