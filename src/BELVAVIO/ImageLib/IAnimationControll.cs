/*
 * Declares playback control over a GIF decoder's frames: Initialize supplies the decoder, then
 * callers play, stop, jump to frames and read state.
 */
namespace BELVAVIO.ImageLib
{
    using System.Windows.Media.Imaging;

    public interface IAnimationControll
    {
        void Initialize(GifBitmapDecoder dec);
        bool isAnimation { get; }
        bool isPaused { get; }
        int FrameCount { get; }
        int FrameCurrent { get; }
        void PlayAnimation();
        void StopAnimation();
        void GotoFrame(int frame);
    }
}
