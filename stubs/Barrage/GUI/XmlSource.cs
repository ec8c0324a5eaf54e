// Stand-in for the Barrage engine: Barrage.ContentPipeline.XmlSource, the content type of the layout
// files (plain: preloading hands back a blank one; Layout.Load reads Content/Layouts/<name>.xml itself).
namespace Barrage.ContentPipeline
{
    public class XmlSource
    {
    }
}
