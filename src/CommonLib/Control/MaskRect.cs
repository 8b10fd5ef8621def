namespace CommonLib.Control
{
    // A camera's privacy-mask area
    public class MaskRect
    {
    }
}
