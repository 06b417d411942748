/*
 * XAML markup extension that turns the Source resource name into an embedded-resource ImageSource,
 * or returns null when no name is set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;

            return ImageSource.FromResource(Source);
        }
    }
}
