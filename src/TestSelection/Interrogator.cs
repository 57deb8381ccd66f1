/*
 * Walks a question tree from its root node down to a method node, asking each question through
 * QuestionEvent and reporting the method it reaches through MethodFoundEvent. Begin runs the walk
 * on the caller's thread. BeginAsync instead sets a flag in a ThreadControl, which the private
 * BeginThread checks and clears before calling Begin on its own thread. The constructor creates
 * and resumes that worker, and Dispose stops and joins it.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.TestSelection
{
	public class Interrogator : TestSelectionReader
	{
		/// <summary>
		/// The handler sets replyIndex to the position of the chosen entry in answers, which must
		/// lie in 0..answers.Length-1, and sets abort to true to stop the walk.
		/// </summary>
		public delegate void QuestionHandler(string question, string[] answers, ref int replyIndex, ref bool abort);
		public delegate void MethodFoundHandler(string method);

		public class InterrogateReplyException : ApplicationException
		{
			public InterrogateReplyException(string sMessage) : base(sMessage)
			{
			}
			public InterrogateReplyException(string sMessage, Exception InnerException) : base(sMessage, InnerException)
			{
			}
		}

		private BeginThread m_BeginThread = null;
		private QuestionHandler OnQuestion = null;
		private MethodFoundHandler OnMethodFound = null;


		//============================================================================
		public Interrogator() : base()
		{
			m_BeginThread = new BeginThread();
			m_BeginThread.Obj = new ThreadControl(false, this);
			m_BeginThread.Resume();
		}
		//============================================================================
		~Interrogator()
		{
			Dispose(false);
		}
		//============================================================================
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		//============================================================================
		protected void Dispose(bool bDisposeManaged)
		{
			// Any exception thrown while stopping or joining the worker is caught and dropped, so
			// disposing does not throw.
			try
			{
				m_BeginThread.Stop();
				m_BeginThread.Join();
			}
			catch
			{
			}
		}
		//============================================================================
		public void BeginAsync()
		{
			((ThreadControl)m_BeginThread.Obj).m_Run = true;
		}
		//============================================================================
		public void Begin()
		{
			// make sure tree is populated...
			PopulateTree();
			
			// start at the root node...
			BaseNode node = m_RootNode;
			BaseNode.Type nodeType = node.NodeType;
			bool bAbort = false;
			
			// Each pass asks one question and goes down one level; a root that is already a method
			// node skips the loop and is reported at once.
			while(nodeType != BaseNode.Type.Method && !bAbort)
			{
				string[] answers = new string[node.Children.Count];
				int i;
				for( i = 0; i < node.Children.Count; i++)
				{
					answers[i] = OmniResources.LoadString(((BaseNode)node.Children[i]).Answer);
				}
				
				int replyIndex = 0;
				string sQuestion = OmniResources.LoadString(node.Descriptor);
				// A copy, so a handler removed on another thread is not called as null.
				QuestionHandler onQuestion = OnQuestion;
				if(onQuestion != null)
				{
					// Even when the handler sets abort, the reply is still checked and followed.
					// With three answers, a replyIndex of 2 moves to the third child, while 3
					// throws InterrogateReplyException.
					onQuestion(sQuestion, answers, ref replyIndex, ref bAbort);
					
					// validate the selection....
					if(replyIndex < 0 || replyIndex >= node.Children.Count)
					{
						throw new InterrogateReplyException("Invalid selection.");
					}
					node = (BaseNode)node.Children[replyIndex];
					nodeType = node.NodeType;
				}
				else
				{
					// With no question handler the walk cannot go on, so it stops without
					// reporting a method.
					bAbort = true;
				}
			}
			
			MethodFoundHandler onMethodFound = OnMethodFound;
			// The method's Descriptor is passed as it is, while question and answer texts are
			// looked up through OmniResources.
			if(!bAbort && onMethodFound != null)
			{
				onMethodFound(node.Descriptor);
			}
		}
		//============================================================================
		public event QuestionHandler QuestionEvent
		{
			add
			{
				OnQuestion += value;
			}
			remove
			{
				OnQuestion -= value;
			}
		}
		//============================================================================
		public event MethodFoundHandler MethodFoundEvent
		{
			add
			{
				OnMethodFound += value;
			}
			remove
			{
				OnMethodFound -= value;
			}
		}

		private class BeginThread: WorkerThread
		{
			public override void UserProcess(object CommObject)
			{
				// The flag is cleared before Begin runs, so a set flag starts at most one walk,
				// however many BeginAsync calls set it; each call then pauses for 100 ms.
				if(((ThreadControl)CommObject).m_Run)
				{
					((ThreadControl)CommObject).m_Run = false;
					((ThreadControl)CommObject).m_Interrogator.Begin();
				}
				System.Threading.Thread.Sleep(100);
			}
		}
		//============================================================================
		private class ThreadControl
		{
			public bool m_Run;
			public Interrogator m_Interrogator;
			public ThreadControl(bool initialState, Interrogator parent)
			{
				m_Run = initialState;
				m_Interrogator = parent;
			}
		}
	}
}
