// Stand-in for FFImageLoading.Transformations (no registry serves it): the circle crop, named so
// that CachedImage can list it; the device does the drawing.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
