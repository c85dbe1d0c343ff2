/*
 * Plays video through a VMR7 mixing renderer in windowed mode inside the host control.
 * AddVideoRenderer adds the renderer and returns its first input pin, which the base class
 * connects to demux video pin 0. OnPreRun then makes the renderer's video window a clipped child
 * of the host that covers its whole area. A windowless path is also present, with paint, resize,
 * move and display-change handlers. The resize and display-change handlers do nothing until the
 * windowless control field is set and the graph is running.
 */
using System;
using System.Windows.Forms;
using DirectShowLib;
using MelvaTec;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Configuration;

namespace NorveRa
{
    public class VMR7ViewingGraphAttachment : ViewingGraphAttachment
    {
        private IBaseFilter videoRenderer;
        private IVMRWindowlessControl videoMixer;

        public VMR7ViewingGraphAttachment(Control host, int videoCount)
            : base(host, videoCount)
        {
        }

        /// <summary>
        /// Unlike the VMR9 version, this never calls ConfigureVMR7. So videoMixer stays null and
        /// the windowed IVideoWindow path in OnPreRun is used instead.
        /// </summary>
        protected override IPin AddVideoRenderer()
        {
            videoRenderer = (IBaseFilter)new VideoMixingRenderer();

            // Add the video renderer to the filter graph
            DsError.ThrowExceptionForHR(Graph.GraphBuilder.AddFilter(videoRenderer, "Video Renderer"));

            // The base class connects demux video pin 0 to this pin. It adds no converters, so the
            // renderer must accept the demux video type directly or through the intelligent
            // connect that ConnectFilters permits.
            return DsFindPin.ByDirection(videoRenderer, PinDirection.Input, 0);
        }

        /// <summary>
        /// There is no guard, so each call applies the owner, style and position again. The window
        /// takes the host's size at that moment, and nothing here follows later changes to the
        /// host's size.
        /// </summary>
        public override void OnPreRun()
        {
            // Set the graph application window host
            IVideoWindow iVideoWindow = (IVideoWindow)videoRenderer;
            DsError.ThrowExceptionForHR(iVideoWindow.put_Owner(host.Handle));
            DsError.ThrowExceptionForHR(iVideoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren));
            DsError.ThrowExceptionForHR(iVideoWindow.SetWindowPosition(0, 0, host.Width, host.Height));
        }

        private void ConfigureVMR7()
        {
            IVMRFilterConfig filterConfig = videoRenderer as IVMRFilterConfig;
            DsError.ThrowExceptionForHR(filterConfig.SetRenderingMode(VMRMode.Windowless));
            DsError.ThrowExceptionForHR(filterConfig.SetNumberOfStreams(VideoStreamCount));

            // Get the windowless control for this VMR
            videoMixer = (IVMRWindowlessControl)videoRenderer;
            DsError.ThrowExceptionForHR(videoMixer.SetVideoClippingWindow(host.Handle));
            DsError.ThrowExceptionForHR(videoMixer.SetAspectRatioMode(VMRAspectRatioMode.LetterBox));
            ResizeMoveHandler(null, null);
            AddWMHandlers();
        }

        /// <summary>
        /// The base class calls this after each video PID is mapped, so the position is set again
        /// once video is actually flowing.
        /// </summary>
        protected override void OnVideoTuned()
        {
            base.OnVideoTuned();

            // Normally VideoMixingRenderer9 does call ResizeMoveHandler on display change
            // but it fails for first viewing and can't work out why - this brute force approach works
            ResizeMoveHandler(null, null);
        }

        /// <summary>
        /// The Paint, Resize and Move handlers are attached only from ConfigureVMR7, and
        /// ConfigureVMR7 is never called.
        /// </summary>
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
            // Tests the renderer, not the windowless control, before it repaints.
            if (videoRenderer != null && Graph.IsRunning)
            {
                // Paints the video if in a paused state
                IntPtr hdc = e.Graphics.GetHdc();
                try
                {
                    try
                    {
                        videoMixer.RepaintVideo(host.Handle, hdc);
                    }
                    catch (COMException ex)
                    {
                        // Only the one error code compared here is swallowed, leaving the frame
                        // unpainted. Any other COM failure shows a message when enabled and then
                        // propagates.
                        if (ex.ErrorCode != unchecked((int)0x8004020C))
                        {
                            string settingValue = ConfigurationManager.AppSettings["TurnOffVMRDebug"];
                            // A missing setting counts as debug on. The message is hidden only
                            // when TurnOffVMRDebug parses as true; a value that isn't a boolean
                            // makes Convert.ToBoolean throw here.
                            bool debugMode = settingValue == null || !Convert.ToBoolean(settingValue);
                            if(debugMode) DevComponents.DotNetBar.MessageBoxEx.Show("No buffer ready for VMR - Hopefully the watching will still work... if not let me know. Turn this off in the MelvaTec.exe.config");
                            throw;
                        }
                    }
                }
                finally
                {
                    // Runs in finally because the Graphics object can't be used while its HDC is
                    // held, even when the repaint rethrows.
                    e.Graphics.ReleaseHdc(hdc);
                }
            }
        }

        private void ResizeMoveHandler(object sender, EventArgs e)
        {
            if (videoMixer != null && Graph.IsRunning)
            {
                // A null source rectangle keeps the whole source frame. The destination is the
                // host's client area in client coordinates.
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
            // Removing a delegate that was never added does nothing, so this is harmless whether
            // or not the handlers were attached.
            RemoveWMHandlers();
        }

        #endregion
    }
}
