/*
 * Provides the shared base for viewing attachments that show a tuned service in a host control.
 * Initialise adds a DirectSound audio renderer and the subclass's video renderer, then creates
 * demux output pins for video, MPEG audio and AC3, connecting only video pin 0 to the renderer.
 * Tune(Service, int) submits the tune request, scans the service's PMT and maps each elementary
 * stream PID onto the matching pin for the given input. Subclasses supply AddVideoRenderer and may
 * react to OnVideoTuned.
 */
using System;
using DirectShowLib;
using DirectShowLib.BDA;
using DirectShowLib.Utils;
using System.Windows.Forms;
using MelvaTec;
using NorveRa.MPEG2SI;

namespace NorveRa
{
    public abstract class ViewingGraphAttachment : GraphAttachment
    {
        protected Control host;
        private IBasicAudio audioRenderer;
        private IMPEG2PIDMap audioPin;
        private IMPEG2PIDMap ac3Pin;
        private IMPEG2PIDMap[] videoPins;

        /// <summary>
        /// The Overlay viewer ignores videoCount and always uses one video stream. A type not
        /// listed returns null.
        /// </summary>
        public static ViewingGraphAttachment CreateViewer(ViewingAttachmentType type, Control host, int videoCount)
        {
            switch (type)
            {
                case ViewingAttachmentType.VMR9: return new VMR9ViewingGraphAttachment(host, videoCount);
                case ViewingAttachmentType.Overlay: return new OverlayViewingGraphAttachment(host);
                case ViewingAttachmentType.VMR7: return new VMR7ViewingGraphAttachment(host, videoCount);
            }
            return null;
        }

        public ViewingGraphAttachment(Control host, int videoCount)
        {
            this.host = host;
            // The array length fixes VideoStreamCount and the number of video demux pins. It is
            // left empty here and filled in by Initialise.
            this.videoPins = new IMPEG2PIDMap[videoCount];
        }

        /// <summary>
        /// The host window for the viewing attachment
        /// </summary>
        public Control Host
        {
            get { return host;}
        }

        public IBasicAudio AudioRenderer
        {
            get { return audioRenderer; }
        }

        public override void Initialise(TVGraph graph)
        {
            // The renderers are added before any demux pins are created, so the pin-0 connection
            // below has a target.
            base.Initialise(graph);
            AddAudioRenderer();

            // Add the video renderer to the filter graph
            IPin videoInPin = AddVideoRenderer();

            if (videoPins.Length > 0)
            {
                // Create the first output pin, and connect it to the video renderer
                videoPins[0] = CreateDemuxOutputPin(Stream.GetVideoMediaType(), "Video 0", false) as IMPEG2PIDMap;
                // Only video pin 0 is connected. Pins 1 and up are created unconnected and are
                // left for subclasses or other code to use.
                FilterGraphTools.ConnectFilters(Graph.GraphBuilder, (IPin)videoPins[0], videoInPin, true);
            }
            else
            {
                // With no video streams kept, the video pin is still made and the graph renders it.
                CreateDemuxOutputPin(Stream.GetVideoMediaType(), "Video 0", true);
            }

            for (int i = 1; i < videoPins.Length; i++)
            {
                // Create the remaining video pins and disconnected
                videoPins[i] = CreateDemuxOutputPin(Stream.GetVideoMediaType(), "Video " + i.ToString()) as IMPEG2PIDMap;
            }

            // Create the audio and AC3 pins
            audioPin = CreateDemuxOutputPin(Stream.GetAudioMediaType(), "Audio") as IMPEG2PIDMap;
            // AC3 gets its own pin next to the MPEG audio pin. Tune fills in whichever one matches
            // the stream.
            ac3Pin = CreateDemuxOutputPin(Stream.GetAC3MediaType(), "AC3", false) as IMPEG2PIDMap;
        }

        private void AddAudioRenderer()
        {
            // Connect the audio renderer
            audioRenderer = (IBasicAudio)new DSoundRender();
            DsError.ThrowExceptionForHR(Graph.GraphBuilder.AddFilter((IBaseFilter)audioRenderer, "Audio Renderer"));
        }

        public int VideoStreamCount
        {
            get { return videoPins.Length; }
        }

        private bool TunePmt(short pmtPid, int input)
        {
            Log.WriteLine("Viewing attachment is scanning for PMT");

            // Find the PMT
            Service service = ScanningManager.ScanPmt(Graph.SectionsFilter, Graph.TuningInfo, pmtPid);

            // A false result means no service was found for the PMT PID, so no streams are mapped.
            if (service == null)
            {
                Log.WriteLine("Unable to find PMT");
                return false; // Couldn't find the PMT
            }

            // Work out how to map the streams from the service to the output pins
            foreach (Stream stream in service.Streams)
            {
                Log.WriteLine("Mapping stream - {0} (PID: {1})", stream.Type, stream.PID);
                Tune(stream, input);
            }

            return true;
        }

        /// <summary>
        /// The tune request is sent before the PMT scan, because the scan reads sections from the
        /// newly tuned stream.
        /// </summary>
        public bool Tune(Service service, int input)
        {
            // Submit the tune request (should be intercepted by the MPEG2 demultiplexer)
            Graph.SubmitTuneRequest(service);

            // Scan the PMT
            return TunePmt(service.PmtPid, input);
        }

        private bool Tune(Stream stream, int input)
        {
            Log.WriteLine("Tuning Stream: {0}({1})", stream.Type, stream.PID);
            switch (stream.Type)
            {
                case StreamType.MPEG1Audio:
                case StreamType.MPEG2Audio:
                    // Audio is mapped only for input 0, so other inputs add video alone. For
                    // example, input 1 with MPEG2 video and audio maps only the video, to pin 1.
                    if (input == 0) MapPid(audioPin, MediaSampleContent.ElementaryStream, stream.PID);
                    break;
                case StreamType.MPEG1Video:
                case StreamType.MPEG2Video:
                    // input must be a valid index into videoPins, from 0 to VideoStreamCount - 1.
                    MapPid(videoPins[input], MediaSampleContent.ElementaryStream, stream.PID);
                    OnVideoTuned();
                    break;
                case StreamType.Private:
                    if (stream.IsAC3)
                    {
                        // A failure while mapping AC3 is swallowed, and the stream still counts as
                        // tuned.
                        try
                        {
                            if (input == 0) MapPid(ac3Pin, MediaSampleContent.ElementaryStream, stream.PID);
                        }
                        catch (Exception) { }
                    }
                    break;
                // Unsupported types return false, but a stream of type None is not logged.
                default:
                    if (stream.Type != StreamType.None) Log.WriteLine("Couldn't tune stream: {0}", stream.Type);
                    return false;
            }
            return true;
        }

        protected abstract IPin AddVideoRenderer();
        protected virtual void OnVideoTuned() { }
    }
}
