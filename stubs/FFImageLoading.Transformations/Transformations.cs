// Stand-in for the FFImageLoading.Transformations package (not served here): the transformations
// are kept on the image; the text screen draws no pixels, so they change nothing there.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
    }

    public class CircleTransformation : ITransformation { }

    public class GrayscaleTransformation : ITransformation { }
}
