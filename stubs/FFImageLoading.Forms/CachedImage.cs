// Stand-in for the FFImageLoading.Forms package (not served here): an image view that keeps its
// source and settings; the device stand-in shows it by its source name.
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation { }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public ImageSource Source { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public bool TransformPlaceholders { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
        public int? LoadingDelay { get; set; }
        public List<Work.ITransformation> Transformations { get; set; } = new List<Work.ITransformation>();
    }
}
