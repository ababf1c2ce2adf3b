// Stand-in for the JSAM audio package's namespace: three scripts import it and call nothing of it.
namespace JSAM
{
    internal static class Unused { }
}
