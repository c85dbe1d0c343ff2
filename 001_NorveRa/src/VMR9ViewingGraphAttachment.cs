/*
 * Plays up to VideoStreamCount video streams through a windowless VMR9 mixing renderer that draws
 * into the host control. AddVideoRenderer adds the renderer and configures it before it hands back
 * its first input pin, so the stream count and mixing setup are in place before the base class
 * connects demux video pin 0. ConfigureVMR9 places stream 0 over the full output and stream 1 as
 * an inset. It then attaches handlers that repaint, reposition and react to display changes while
 * the graph runs. Dispose removes those handlers after the base cleanup.
 */
using System;
using System.Windows.Forms;
using DirectShowLib;
using MelvaTec;
using Microsoft.Win32;

namespace NorveRa
{
    public class VMR9ViewingGraphAttachment : ViewingGraphAttachment
    {
        private IBaseFilter videoRenderer;
        private IVMRWindowlessControl9 videoMixer;

        public VMR9ViewingGraphAttachment(Control host, int videoCount)
            : base(host, videoCount)
        {
        }

        protected override IPin AddVideoRenderer()
        {
            videoRenderer = (IBaseFilter)new VideoMixingRenderer9();

            // Add the video renderer to the filter graph
            DsError.ThrowExceptionForHR(Graph.GraphBuilder.AddFilter(videoRenderer, "Video Renderer"));

            // Must run before the pin is returned and connected, because the number of mixer
            // streams is set on the unconnected filter here.
            ConfigureVMR9();
            return DsFindPin.ByDirection(videoRenderer, PinDirection.Input, 0);
        }

        private void ConfigureVMR9()
        {
            IVMRFilterConfig9 filterConfig = videoRenderer as IVMRFilterConfig9;
            DsError.ThrowExceptionForHR(filterConfig.SetRenderingMode(VMR9Mode.Windowless));
            // One mixer input per video demux pin, so the count passed to the constructor decides
            // how many streams can be shown.
            DsError.ThrowExceptionForHR(filterConfig.SetNumberOfStreams(VideoStreamCount));

            // Get the windowless control for this VMR
            videoMixer = (IVMRWindowlessControl9)videoRenderer;
            DsError.ThrowExceptionForHR(videoMixer.SetVideoClippingWindow(host.Handle));
            DsError.ThrowExceptionForHR(videoMixer.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox));

            IVMRMixerControl9 mixerControl = videoRenderer as IVMRMixerControl9;
            // Normalized coordinates run from 0 to 1 across the output, so stream 0 covers the
            // whole picture.
            NormalizedRect fullscreen = new NormalizedRect(0f, 0f, 1f, 1f);
            mixerControl.SetOutputRect(0, ref fullscreen);
            // Stream 1 is drawn over the main picture from 10% to 40% of the width and height, a
            // box 30% of the output on each side near the top-left.
            NormalizedRect secondDisplay = new NormalizedRect(0.1f, 0.1f, 0.4f, 0.4f);
            mixerControl.SetOutputRect(1, ref secondDisplay);

            // Sizes the video to the host's client area at once; it only has an effect if the
            // graph is already running.
            ResizeMoveHandler(null, null);
            AddWMHandlers();
        }

        /// <summary>
        /// The base class calls this each time a video PID is mapped, so the video is positioned
        /// again after every tune.
        /// </summary>
        protected override void OnVideoTuned()
        {
            base.OnVideoTuned();

            // Normally VideoMixingRenderer9 does call ResizeMoveHandler on display change
            // but it fails for first viewing and can't work out why - this brute force approach works
            ResizeMoveHandler(null, null);
        }

        private void AddWMHandlers()
        {
            host.Paint += new PaintEventHandler(PaintHandler);
            host.Resize += new EventHandler(ResizeMoveHandler);
            host.Move += new EventHandler(ResizeMoveHandler);
            SystemEvents.DisplaySettingsChanged += DisplayChangedHandler;
        }

        private void RemoveWMHandlers()
        {
            host.Paint -= new PaintEventHandler(PaintHandler);
            host.Resize -= new EventHandler(ResizeMoveHandler);
            host.Move -= new EventHandler(ResizeMoveHandler);
            SystemEvents.DisplaySettingsChanged -= DisplayChangedHandler;
        }

        private void PaintHandler(object sender, PaintEventArgs e)
        {
            if (videoRenderer != null && Graph.IsRunning)
            {
                // Paints the video if in a paused state
                IntPtr hdc = e.Graphics.GetHdc();
                // The HDC is released in finally because the Graphics object can't be used while
                // it is held, even when RepaintVideo throws.
                try
                {
                    videoMixer.RepaintVideo(host.Handle, hdc);
                }
                finally
                {
                    e.Graphics.ReleaseHdc(hdc);
                }
            }
        }

        private void ResizeMoveHandler(object sender, EventArgs e)
        {
            if (videoMixer != null && Graph.IsRunning)
            {
                // A null source rectangle keeps the full source frame. The destination is the
                // host's client area, so letterboxing fits the video inside it.
                videoMixer.SetVideoPosition(null, DsRect.FromRectangle(host.ClientRectangle));
            }
        }

        private void DisplayChangedHandler(object sender, EventArgs e)
        {
            if (videoMixer != null && Graph.IsRunning)
            {
                videoMixer.DisplayModeChanged();
            }
        }

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();
            // Handlers are removed after the base cleanup and stop host events from reaching the
            // renderer after disposal.
            RemoveWMHandlers();
        }

        #endregion
    }
}
