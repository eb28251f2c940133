// Stand-in for DirectShowInterop.BitCount (the DirectShow interop's pixel depth of the frames a
// video writer takes): the value is the number of bits per pixel.
namespace DirectShowInterop
{
    public enum BitCount
    {
        TwentyFour = 24,
        ThirtyTwo = 32
    }
}
