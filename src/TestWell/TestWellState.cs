using System;
using System.Drawing;

using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
    // events that can occur in a well state
    // default implementation generates exception for unhandled event
    public class WellStateEvent
    {
        public WellStateEvent()
        {
        }

        /// <summary>
        /// Each event throws a fatal exception unless a state overrides it, so an event arriving in
        /// a state that does not expect it stops the run.
        /// </summary>
        public virtual void OnStart()
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnRead(double lightReading)
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnTransfer()
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnCountdownEnd()
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnSkipRead()
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnCorrectPrevRead()
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }

        public virtual void OnClick(Point point)
        {
            throw new WellStateException(WellStateException.Code.UnhandledStateEvent, MicrotoxOmniException.Severity.Fatal);
        }
    } // class WellStateEvent


    // base for all other states
    // provides default implementation of functions called by derived classes
    // implements all events to display a slot in incubator bitmap event handler
    public class WellState : WellStateEvent
    {
        protected IWellFsm m_fsm = null;

        public WellState(IWellFsm fsm)
        {
            if (fsm == null)
                throw new System.ArgumentNullException();

            m_fsm = fsm;
        }

        public virtual void Entry()
        {
        }

        public virtual void Exit()
        {
        }

        /// <summary>
        /// Clicks are handled in every state, so the user can inspect any slot at any stage of a
        /// test.
        /// </summary>
        public override void OnClick(Point point)
        {
            // determine whether or not the point was inside the incubator bitmap
            int row, col;
            if (!m_fsm.GetIncubatorBitmap().PointToIndex(point, out row, out col))
                return;  // don't throw on out-of-range press

            // get slot at row, col
            IncubatorSlot slot = m_fsm.GetIncubatorMap().GetSlot(row, col);
            // Clicks on empty positions are ignored, so only real slots are shown.
            if (slot.Type == IncubatorSlot.SlotType.Empty)
                return;  // don't throw on empty slot

            m_fsm.DisplaySlotData(slot);
        }

    } // class WellState


    // countdown states
    // derived classes must specify the time remaining and the next state when the countdown elapses
    public abstract class CountdownState : WellState
    {
        protected const int SecPerMin = 60;

        public CountdownState(IWellFsm fsm) : base(fsm)
        {
        }

        protected abstract WellState NextState
        {
            get;
        }

        protected abstract int Time
        {
            get;
        }

        public override void Entry()
        {
            // The countdown is taken from Time when the state is entered, so later changes to the
            // protocol or clock do not change a running countdown.
            m_fsm.Countdown(Time);
        }

        public override void OnCountdownEnd()
        {
            // NextState builds a new state object on every read, so each transition gets a fresh
            // instance.
            m_fsm.Transition(NextState);
        }

        protected int MinToSec(int minutes)
        {
            // For example, a test time of 15 minutes gives 900 seconds.
            return (minutes * SecPerMin);
        }

    } // class CountdownState

    public class Countdown1State : CountdownState
    {
        public Countdown1State(IWellFsm fsm) : base(fsm)
        {
        }

        protected override WellState NextState
        {
            get { return new ReadTime1State(m_fsm); }
        }

        protected override int Time
        {
            // The first countdown uses the full test time 1, unlike the later stages that subtract
            // elapsed mission clock time.
            get { return MinToSec(m_fsm.Protocol.TestTime1); }
        }
    } // class Countdown1State


    public class Countdown2State : CountdownState
    {
        public Countdown2State(IWellFsm fsm) : base(fsm)
        {
        }

        protected override WellState NextState
        {
            get 
            {
                // Mutatox protocols move on to their own read states; every other protocol uses
                // the standard ones.
                if (m_fsm.Protocol is MutatoxTestProtocol)
                    return new MutatoxReadTime2State(m_fsm);
                else
                    return new ReadTime2State(m_fsm); 
            }
        }

        protected override int Time
        {
            get 
            {
                // to determine time remaining, subtract mission clock elapsed time
                // from test time 2. Returns 0 if negative.
                int time = MinToSec(m_fsm.Protocol.TestTime2) - m_fsm.MissionClockElapsed;
                if (time < 0)
                    time = 0;
                
                return time;
            }
        }
    } // class Countdown2State


    public class Countdown3State : CountdownState
    {
        public Countdown3State(IWellFsm fsm) : base(fsm)
        {
        }

        protected override WellState NextState
        {
            get 
            {
                if (m_fsm.Protocol is MutatoxTestProtocol)
                    return new MutatoxReadTime3State(m_fsm);
                else
                    return new ReadTime3State(m_fsm); 
            }
        }

        protected override int Time
        {
            get 
            {
                // to determine time remaining, subtract mission clock elapsed time
                // from test time 3. Returns 0 if negative.
                int time = MinToSec(m_fsm.Protocol.TestTime3) - m_fsm.MissionClockElapsed;
                if (time < 0)
                    time = 0;
                
                return time;
            }
        }
    } // class Countdown3State


    // end of read states
    public class EndReadState : WellState
    {
        public EndReadState(IWellFsm fsm) : base(fsm)
        {
        }

        public override void Entry()
        {
            // Entering this state ends reading for the well; it adds no events of its own apart
            // from clicks.
            m_fsm.EndRead();
        }
    } // class EndReadState

} // namespace
