using System;
using System.Threading;
using System.IO.Ports;
namespace GARDETRA.MicrotoxOmni.Core.Common
{
    /// <summary>
    /// The base class for background procesing that will be called from 
    /// the Thread object. This will handle the start and stop of 
    /// the Worker Thread.
    /// </summary>
    public abstract class WorkerThread
    {	
        /// <summary>
        /// Calling the Start() method on the thread will cause the private member
        /// function to be called from that thread of execution.
        /// </summary>
        private Thread	m_Thread;

        /// <summary>
        /// The thread will terminate after the next processing cycle.
        /// </summary>
        private bool	m_Stop;

        /// <summary>
        /// Signaled while the thread is not running; reset while it is
        /// processing.
        /// </summary>
        private ManualResetEvent m_Stopped;

        /// <summary>
        /// Calling object for the thread. When the process method is called
        /// this is the object that would be calling it. This can be used
        /// by the user class to control the action in the process method.
        /// </summary>
        private object m_Obj = null;


        /// <summary>
        /// Constructor for the worker thread class. Default instance is 1 thread.
        /// </summary>
        public WorkerThread()
        {
            m_Thread = new Thread(new ThreadStart(this.Process));
            m_Stop = false;
            // Starts signaled, so Join before Resume returns immediately.
            m_Stopped = new ManualResetEvent(true);
        }
 
        /// <summary>
        /// Destructor for the class. 
        /// </summary>
        ~WorkerThread()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposeManaged)
        {
            try
            {
                // The finalizer path does nothing, so the loop is only stopped by an explicit
                // Dispose or Stop.
                if (bDisposeManaged)
                {
                    // This only requests the stop; Dispose returns without waiting, so call Join
                    // to wait for the thread to finish.
                    Stop();
                }
            }
            catch
            {
            }
        }
       /// <summary>
       /// This method runs on the worker thread. This
       /// method does the main processing for the thread class and
       /// then calles the UserProcess method on the worker thread.
       /// This method should never be called or overriden.
       /// </summary>
        private void Process()
        {
            // Resume has already reset the event, so a Join called before the worker thread
            // actually begins waits for it.
            m_Stopped.Reset();	// Set state to non-signaled,running
            bool bQuit = false;

            while (bQuit == false)
            {
                // The flag is read only between UserProcess calls, so a call already in progress
                // always runs to completion before the loop exits.
                if (m_Stop == true)
                    bQuit = true;		// Quit
                else
                    UserProcess(Obj);	// Call User Code
            }

            m_Stopped.Set();	// Set state signaled,stopped.
            return;
        }

        /// <summary>
        /// Thread and synchronization safe method for setting 
        /// the calling object for the thread.
        /// </summary>
        public object Obj
        {
            get
            {
                lock (this)
                {
                    return m_Obj;
                }
            }
            set
            {
                lock (this)
                {
                    m_Obj = value;
                }
            }
        }

        /// <summary>
        /// Abstract method that the user code must override. This
        /// method is called on the thread once it is created. 
        /// The function takes a calling object type. The class
        /// casts this object to the type that is used in the class.
        /// </summary>
        public abstract void UserProcess(object CommObject);

        /// <summary>
        /// This method will cause the Worker Thread to exit when the 
        /// user method that is being executed completes.
        /// </summary>
        public void Stop()
        {
            m_Stop = true;
        }

        /// <summary>
        /// This method will start the worker thread.
        /// </summary>
        public void Resume()
        {
            // A Thread can be started only once, so a second Resume, or one after Stop, throws
            // ThreadStateException. The event is reset first, so a Join right after this waits
            // even before the worker thread begins.
            m_Stopped.Reset();
            m_Thread.Start();
        }

        /// <summary>
        /// This method will wait until the thread is not running.
        /// </summary>
        public bool Join()
        {
            // With no timeout this blocks until the loop exits, and then always returns true.
            return m_Stopped.WaitOne();
        }
    }
}
