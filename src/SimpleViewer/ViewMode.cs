/*
 * Three display modes, implicitly numbered 0, 1 and 2 in declaration order.
 */
namespace SimpleViewer
{
    public enum ViewMode
    {
        Normal,
        FitWinddow,
        FitPicture,
    }
}
