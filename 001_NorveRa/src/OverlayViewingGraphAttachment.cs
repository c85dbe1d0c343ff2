using System;
using DirectShowLib;
using System.Windows.Forms;
using DirectShowLib.Utils;
using MelvaTec;

namespace NorveRa
{
    public class OverlayViewingGraphAttachment : ViewingGraphAttachment
    {
        private VideoRenderer videoRenderer;
        private IVideoWindow videoWindow;

        public OverlayViewingGraphAttachment(Control host)
            : base(host, 1)
        {
            
        }

        /// <summary>
        /// The video renderer is added to the graph first, then the overlay mixer is added and its
        /// first output is rendered into the renderer. The returned mixer input pin is the one the
        /// base class connects to video pin 0.
        /// </summary>
        protected override IPin AddVideoRenderer()
        {
            videoRenderer = new VideoRenderer();

            // Add the video renderer to the filter graph
            DsError.ThrowExceptionForHR(Graph.GraphBuilder.AddFilter((IBaseFilter)videoRenderer, "Video Renderer"));
            
            // Add the overlay mixer transform filter
            OverlayMixer overlayMixer = new OverlayMixer();
            DsError.ThrowExceptionForHR(Graph.GraphBuilder.AddFilter((IBaseFilter)overlayMixer, null));
            
            // Get the first output pin of the mixer
            IPin mixerOutput = DsFindPin.ByDirection((IBaseFilter)overlayMixer, PinDirection.Output, 0);

            // Render the mixer output
            Graph.GraphBuilder.Render(mixerOutput);

            // Connect the mixer output to the video renderer input
            IPin overlayPin = DsFindPin.ByDirection((IBaseFilter)videoRenderer, PinDirection.Input, 0);
            FilterGraphTools.ConnectFilters(Graph.GraphBuilder, mixerOutput, overlayPin, false);

            // Return the first input pin of the mixer
            return DsFindPin.ByDirection((IBaseFilter)overlayMixer, PinDirection.Input, 0);
        }

        /// <summary>
        /// The owner window is set only once, on the first run. A later resize of the host does not
        /// move the video window.
        /// </summary>
        public override void OnPreRun()
        {
            // Set the graph application window host
            if (videoWindow == null)
            {
                videoWindow = (IVideoWindow)videoRenderer;
                DsError.ThrowExceptionForHR(videoWindow.put_Owner(host.Handle));
                DsError.ThrowExceptionForHR(videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren));
                DsError.ThrowExceptionForHR(videoWindow.SetWindowPosition(0, 0, host.Width, host.Height));
            }
        }
        #region IDisposable Members

        public override void Dispose()
        {
            // videoWindow is set only in OnPreRun, so nothing is released here if the graph never
            // ran.
            if (videoWindow != null)
            {
                // Hide the window and remove ownership before releasing comobject references
                videoWindow.put_Visible(OABool.False);
                videoWindow.put_Owner(IntPtr.Zero);
            }
            base.Dispose();
        }

        #endregion
    }
}
