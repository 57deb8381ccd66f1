/*
 * Walks the interrogator's question tree with replies taken from one shared queue, so each walk
 * consumes the next replies in order. The first walk runs synchronously through Begin, the second
 * through BeginAsync and a reset event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARDETRA.MicrotoxOmni.Core.TestSelection;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	public class TestSelectionTests
	{
		[Fact]
		public void WalkEndsInMethod()
		{
			Interrogator interrogator = new Interrogator();
			List<string> asked = new List<string>();
			// The user's replies, by answer text; the last one is not offered.
			Queue<string> replies = new Queue<string>(new string[] {
				"The toxicity of a sample", "Soil or sediment", "Genotoxicity", "None of these" });
			string method = null;
			ManualResetEvent found = new ManualResetEvent(false);
			interrogator.QuestionEvent += delegate(string question, string[] answers, ref int replyIndex, ref bool abort)
			{
				asked.Add(question);
				// A reply that is not among the answers gives -1, which the final Begin is
				// expected to reject.
				replyIndex = Array.IndexOf(answers, replies.Dequeue());
			};
			interrogator.MethodFoundEvent += delegate(string description)
			{
				method = description;
				found.Set();
			};
			try
			{
				interrogator.Begin();
				Assert.Equal("Solid-phase test", method);
				// The synchronous walk already set the event; without this reset, WaitOne would
				// return before the asynchronous walk finished.
				found.Reset();
				interrogator.BeginAsync();
				Assert.True(found.WaitOne(10000));
				Assert.Equal("Mutatox test", method);
				Assert.Equal(new string[] { "What do you want to test?", "What kind of sample is it?",
					"What do you want to test?" }, asked);
				Assert.Throws<Interrogator.InterrogateReplyException>(() => interrogator.Begin());
			}
			finally
			{
				interrogator.Dispose();
			}
		}
	}
}
