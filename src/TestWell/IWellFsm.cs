/*
 * Contract that drives a well reading. Callers Transition it between WellState values and step it
 * through the incubator bitmap, read start, per-slot reads, transfer waits and countdowns. Setters
 * configure read timing and the skip and previous options. Getters expose the test protocol,
 * collected sample results, incubator map and bitmap, and a mission clock that ResetMissionClock
 * restarts.
 */
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace  GARDETRA.MicrotoxOmni.Core.TestWell
{
    public interface IWellFsm
    {
        void Transition(WellState state);

        void RefreshIncubatorBitmap();

        void WaitForReadStart();

        void Read(string slot);

        void WaitForTransfer();

        void Countdown(int seconds);

        void DisplaySlotData(IncubatorSlot slot);

        void EndRead();

        int ReadTimePeriod { set; }

        bool ReadSkipOption { set; }

        bool ReadPrevOption { set; }

        TestProtocol Protocol { get; }

        SampleResultCollection SampleResults { get; }

        #region Incubator cycling   
        IncubatorMap GetIncubatorMap();

        IncubatorBitmap GetIncubatorBitmap();
        #endregion
        #region Failure Management   
        void ReagentPrepQCCheckFail();
        #endregion
        #region Date Management   
        void ResetMissionClock();

        int MissionClockElapsed { get; }
        #endregion
}
}
