/*
 * Declares what each recorder offers: a name, an optional options page, checks on what it can
 * record, recording a service now, and reading, stopping or resyncing its recordings.
 */
using System;
using System.Windows.Forms;
using MelvaTec.Data;
using NorveRa;
using CalneRix;
using Recording=MelvaTec.Data.Recording;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Something that records shows: the recording module's recorders
    /// </summary>
    public interface IRecorder
    {
        string Name { get; set; }
        bool HasConfiguration { get; }
        Control GetConfiguration();
        void Initialise();
        bool CanRecord(Channel channel);
        /// <summary>
        /// Unlike the channel overload, this answers with a CanRecordResult rather than a bool.
        /// </summary>
        CanRecordResult CanRecord(Show show);
        CanRecordResult CanRecordNow(Channel channel);
        void RecordNow(Service service, TimeSpan length, string name);
        bool DisplayMaybeRecordUI();
        bool DisplayMaybeRecordNowUI();
        /// <summary>
        /// Both return nullable values, so callers must handle a missing answer.
        /// </summary>
        RecordingStatus? GetStatus(Recording recording);
        bool? IsRunning(Recording recording);
        void UserStop(Recording recording);
        void ResyncRecordings();
        void RefreshRecordings();
    }
}
