// Stand-in for FFImageLoading.Work.IBitmap: only named in dialog signatures (the rest of FFImageLoading is in stubs/Android).
namespace FFImageLoading.Work
{
    public interface IBitmap
    {
    }
}
