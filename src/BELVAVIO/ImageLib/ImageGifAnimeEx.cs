/*
 * The picture control of the viewer: an Image that, given a GIF decoder with several frames,
 * shows them in turn on a timer, each for the delay its metadata gives.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace BELVAVIO.ImageLib
{
    public class ImageGifAnimeEx : Image, IAnimationControll
    {
        /// <summary> 遅延の記録がないフレームの表示時間 </summary>
        static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// The decoder is non-null only while there is an animation; isAnimation, FrameCount and
        /// the tick all depend on that.
        /// </summary>
        GifBitmapDecoder decoder = null;
        readonly DispatcherTimer timer = new DispatcherTimer();
        int frame = 0;

        public ImageGifAnimeEx()
        {
            // Each tick wraps to the start: with 5 frames, frame 4 goes to (4+1)%5 = 0. The timer
            // only runs with a decoder set, so FrameCount is never 0 here.
            timer.Tick += (s, e) => ShowFrame((frame + 1) % FrameCount);
        }

        /// <summary> デコーダを設定して再生開始。nullか1フレームならアニメーションなし </summary>
        public void Initialize(GifBitmapDecoder dec)
        {
            timer.Stop();
            // For null or a single-frame GIF, Source is left as it is; this class only sets it
            // while animating.
            decoder = (dec != null && dec.Frames.Count > 1) ? dec : null;
            frame = 0;
            if (decoder != null)
            {
                ShowFrame(0);
                timer.Start();
            }
        }

        public bool isAnimation { get { return decoder != null; } }

        /// <summary>
        /// This is also true when there is no animation at all.
        /// </summary>
        public bool isPaused { get { return !timer.IsEnabled; } }

        public int FrameCount { get { return decoder != null ? decoder.Frames.Count : 0; } }

        public int FrameCurrent { get { return frame; } }

        public void PlayAnimation()
        {
            if (decoder != null)
                timer.Start();
        }

        public void StopAnimation()
        {
            timer.Stop();
        }

        public void GotoFrame(int frame)
        {
            // An index out of range is ignored. A valid one does not stop the timer, so playback
            // continues from that frame.
            if (decoder != null && frame >= 0 && frame < FrameCount)
                ShowFrame(frame);
        }

        void ShowFrame(int index)
        {
            frame = index;
            BitmapFrame f = decoder.Frames[index];
            Source = f;
            // The next tick waits for the delay of the frame just shown, so each frame stays up
            // for its own time.
            timer.Interval = Delay(f);
        }

        /// <summary> フレームの遅延(1/100秒単位) </summary>
        static TimeSpan Delay(BitmapFrame f)
        {
            try
            {
                var meta = f.Metadata as BitmapMetadata;
                object delay = meta?.GetQuery("/grctlext/Delay");
                // The GIF delay is counted in hundredths of a second: 5 gives 50 ms. A value of 0,
                // a missing value or a failed query gives DefaultDelay.
                if (delay is ushort d && d > 0)
                    return TimeSpan.FromMilliseconds(d * 10);
            }
            catch (Exception)
            {
            }
            return DefaultDelay;
        }
    }
}
