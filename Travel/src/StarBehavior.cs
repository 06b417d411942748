using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Travel
{
    /// <summary>
    /// Makes a Grid one star of a rating row. A tap on a star stars it and every star of its
    /// GroupName before it, gives the whole group its place (1 for the first) as Rating, and
    /// keeps that rating in App.Rating for the page that sends it.
    /// </summary>
    public class StarBehavior : Behavior<Grid>
    {
        public static readonly BindableProperty IsStarredProperty =
            BindableProperty.Create(nameof(IsStarred), typeof(bool), typeof(StarBehavior), false);

        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(int), typeof(StarBehavior), 0);

        Grid star;

        public string GroupName { get; set; }

        public bool IsStarred
        {
            get => (bool)GetValue(IsStarredProperty);
            set => SetValue(IsStarredProperty, value);
        }

        public int Rating
        {
            get => (int)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        protected override void OnAttachedTo(Grid bindable)
        {
            base.OnAttachedTo(bindable);
            star = bindable;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Choose();
            bindable.GestureRecognizers.Add(tap);
        }

        void Choose()
        {
            var row = ((Layout<View>)star.Parent).Children
                .SelectMany(v => v.Behaviors.OfType<StarBehavior>())
                .Where(b => b.GroupName == GroupName)
                .ToList();
            int rating = row.IndexOf(this) + 1;
            for (int i = 0; i < row.Count; i++)
            {
                row[i].IsStarred = i < rating;
                row[i].Rating = rating;
            }
            App.Rating = rating;
        }
    }

    /// <summary>Turns a star rating into the words shown under the stars.</summary>
    public class RatingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int rating = (int)value;
            return rating == 0 ? "" : rating + (App.LangID == 1 ? " / 5 stars" : " / 5 نجوم");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
