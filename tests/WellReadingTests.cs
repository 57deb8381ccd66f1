using System;
using System.Collections.Generic;
using System.Drawing;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.TestWell;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Job 36: the program's test screen drives the well-reading states through a run.
	/// </summary>
	public class WellReadingTests
	{
		/// <summary>
		/// The test screen as the states see it. Each request (start, transfer, countdown, read)
		/// is queued and answered in turn by Run, so no state is re-entered from inside its own
		/// handler. A read is answered by Operator when it returns true (a key pressed instead),
		/// else by the light value for the read period and well.
		/// </summary>
		class Screen : IWellFsm
		{
			readonly Queue<Action> m_requests = new Queue<Action>();
			readonly TestProtocol m_protocol;
			readonly SampleResultCollection m_results;
			readonly IncubatorMap m_map;
			readonly IncubatorBitmap m_bitmap;
			public WellState State;
			public Func<int, string, double> Light = (period, well) => 100;
			public Func<int, bool> Operator = read => false;
			public List<string> Reads = new List<string>();
			public List<int> Countdowns = new List<int>();
			public bool Skip, Prev, Transferred, QCFailed, Ended;
			public int Period, Elapsed;

			public Screen(TestProtocol protocol)
			{
				m_protocol = protocol;
				m_results = SampleResultRepository.Instance().Create(protocol, new string[] { "A", "B", "C", "D" }, "Lab", 0, "");
				m_map = new IncubatorMap(protocol);
				m_bitmap = new IncubatorBitmap(new IncubatorBitmapLayout(new Size(150, 180), new Size(30, 30), 20));
			}

			public void Run()
			{
				Transition(new InitReadState(this));
				while (m_requests.Count > 0)
				{
					m_requests.Dequeue()();
				}
			}

			public void Transition(WellState state)
			{
				if (State != null)
				{
					State.Exit();
				}
				State = state;
				State.Entry();
			}

			public void Read(string slot)
			{
				Reads.Add(slot);
				int read = Reads.Count;
				m_requests.Enqueue(() => { if (!Operator(read)) State.OnRead(Light(Period, slot)); });
			}

			public void WaitForReadStart() { m_requests.Enqueue(() => State.OnStart()); }
			public void WaitForTransfer() { m_requests.Enqueue(() => { Transferred = true; State.OnTransfer(); }); }
			public void Countdown(int seconds) { Countdowns.Add(seconds); m_requests.Enqueue(() => State.OnCountdownEnd()); }
			public void EndRead() { Ended = true; }
			public void ReagentPrepQCCheckFail() { QCFailed = true; }
			public void RefreshIncubatorBitmap() { }
			public void DisplaySlotData(IncubatorSlot slot) { }
			public void ResetMissionClock() { }
			public int MissionClockElapsed { get { return Elapsed; } }
			public int ReadTimePeriod { set { Period = value; } }
			public bool ReadSkipOption { set { Skip = value; } }
			public bool ReadPrevOption { set { Prev = value; } }
			public TestProtocol Protocol { get { return m_protocol; } }
			public SampleResultCollection SampleResults { get { return m_results; } }
			public IncubatorMap GetIncubatorMap() { return m_map; }
			public IncubatorBitmap GetIncubatorBitmap() { return m_bitmap; }
		}

		static double[] Values(ReadingCollection readings)
		{
			List<double> values = new List<double>();
			foreach (Reading reading in readings)
			{
				values.Add(reading.LightReading);
			}
			return values.ToArray();
		}

		static double Ec50(SampleResult result, Reduction.TimePeriod period)
		{
			TimeZeroReduction reduction = new TimeZeroReduction(period, result);
			reduction.Calculate();
			Regression regression = new Regression(reduction);
			regression.Calculate(50);
			return regression.EcConcentration;
		}

		static Screen BasicScreen()
		{
			BasicTestProtocol p = ProtocolTests.Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.Validate();
			return new Screen(p);
		}

		[Fact]
		public void BasicRunReadsTimeZeroThenBothTestTimesIntoTheResult()
		{
			// B1 is the control, B2..B5 the dilutions 10..80. The control drifts to 90 and 80;
			// the dilutions are read so the EC50 is 20 at 5 minutes and 10 at 15.
			Screen screen = BasicScreen();
			screen.Elapsed = 400;
			screen.Light = (period, well) =>
			{
				if (period == 0)
				{
					return 100;
				}
				double control = period == 5 ? 90 : 80;
				return well == "B1" ? control : control / (1 + 10 * Math.Pow(2, well[1] - '2') / (period == 5 ? 20 : 10));
			};
			screen.Run();

			Assert.Equal("B1 B2 B3 B4 B5 B1 B2 B3 B4 B5 B1 B2 B3 B4 B5", string.Join(" ", screen.Reads));
			Assert.True(screen.Transferred);
			// Time 1 counts down in full, time 2 less the 400 s gone since the transfer.
			Assert.Equal(new int[] { 300, 500 }, screen.Countdowns);
			Assert.True(screen.Ended);
			Assert.IsType<EndReadState>(screen.State);

			SampleResult result = screen.SampleResults[0];
			Assert.Equal(new double[] { 100 }, Values(result.Time0Controls));
			Assert.Equal(new double[] { 100, 100, 100, 100 }, Values(result.Time0Samples));
			Assert.Equal(new double[] { 80 }, Values(result.Time2Controls));
			Assert.Equal(90 / 5.0, result.Time1Samples[3].LightReading, 6);
			Assert.Equal(4, result.Time1Samples[3].DataIndex);
			Assert.Equal(20, Ec50(result, Reduction.TimePeriod.Time1), 6);
			Assert.Equal(10, Ec50(result, Reduction.TimePeriod.Time2), 6);
		}

		[Fact]
		public void CorrectingThePreviousWellReplacesItsReadingAndSkipStoresZero()
		{
			Screen screen = BasicScreen();
			List<string> offered = new List<string>();
			screen.Operator = read =>
			{
				offered.Add(screen.Skip + "/" + screen.Prev);
				switch (read)
				{
					case 3:
						// At B3 the operator goes back to B2 and reads it again as 55.
						screen.State.OnCorrectPrevRead();
						return true;
					case 4:
						screen.State.OnRead(55);
						return true;
					case 6:
						// B4 is skipped.
						screen.State.OnSkipRead();
						return true;
				}
				return false;
			};
			screen.Run();

			Assert.Equal("B1 B2 B3 B2 B3 B4 B5", string.Join(" ", screen.Reads.GetRange(0, 7)));
			// Nothing to skip or correct at the first well; back at B2, only skip is offered.
			Assert.Equal("False/False True/True True/True True/False", string.Join(" ", offered.GetRange(0, 4)));
			Assert.Equal(new double[] { 55, 100, 0, 100 }, Values(screen.SampleResults[0].Time0Samples));
			Assert.Equal(new double[] { 100 }, Values(screen.SampleResults[0].Time0Controls));
		}

		[Fact]
		public void WmpRunStopsAfterTimeZeroWhenTheReagentReadingsVaryOver10Percent()
		{
			WMPTestProtocol p = ProtocolTests.Make<WMPTestProtocol>(ProtocolEnum.WMP);
			p.Controls = 0;
			p.Samples = 4;
			p.RetestConfirm = true;
			p.Validate();

			// The positive control and 4 samples in triplicate: 15 wells, read 80, 120, 80...
			Screen screen = new Screen(p);
			screen.Light = (period, well) => screen.Reads.Count % 2 == 1 ? 80 : 120;
			screen.Run();
			Assert.Equal(15, screen.Reads.Count);
			Assert.Equal(15, screen.SampleResults[0].Time0Samples.Count);
			Assert.True(screen.QCFailed);
			Assert.True(screen.Ended);
			Assert.False(screen.Transferred);

			// Even readings pass the check and the run waits for the transfer.
			screen = new Screen(p);
			screen.Run();
			Assert.False(screen.QCFailed);
			Assert.True(screen.Transferred);
			Assert.Equal(45, screen.Reads.Count);
		}

		[Fact]
		public void MutatoxReadsControlsIntoEveryResultAndPassesOverEmptyWells()
		{
			// Contact controls A1-A2, solvent controls A3-B2, reference toxicant B3-C1, then the
			// sample C2-E1; each well reads its read number. At A4 the operator corrects A3 to 33.
			MutatoxTestProtocol p = ProtocolTests.MakeMutatox();
			p.Validate();
			Screen screen = new Screen(p);
			screen.Light = (period, well) => screen.Reads.Count;
			screen.Operator = read =>
			{
				if (read == 4)
				{
					screen.State.OnCorrectPrevRead();
					return true;
				}
				if (read == 5)
				{
					screen.State.OnRead(33);
					return true;
				}
				return false;
			};
			screen.Run();

			Assert.Equal(23, screen.Reads.Count);
			Assert.Empty(screen.Countdowns);
			Assert.False(screen.Transferred);
			Assert.True(screen.Ended);
			SampleResult refTox = screen.SampleResults[0], sample = screen.SampleResults[1];
			double[] controls = { 1, 2, 33, 6, 7, 8, 9 };
			Assert.Equal(controls, Values(refTox.Time1Controls));
			Assert.Equal(controls, Values(sample.Time1Controls));
			Assert.Equal(ReadingTypes.SolventControl, sample.Time1Controls[2].ReadingType);
			Assert.Equal(new double[] { 10, 11, 12, 13 }, Values(refTox.Time1Samples));
			Assert.Equal(ReadingTypes.ReferenceToxicant, refTox.Time1Samples[0].ReadingType);
			Assert.Equal(10, sample.Time1Samples.Count);
			Assert.Equal(23, sample.Time1Samples[9].LightReading);

			// Without solvent controls their five empty places are not read.
			p.SolventControls = 0;
			p.Validate();
			screen = new Screen(p);
			screen.Run();
			Assert.Equal(16, screen.Reads.Count);
			Assert.Equal("B3", screen.Reads[2]);
			Assert.Equal(2, screen.SampleResults[1].Time1Controls.Count);
		}

		[Fact]
		public void AnEventTheStateDoesNotExpectStopsTheRun()
		{
			Screen screen = BasicScreen();
			// Transfer pressed during the time-zero read.
			screen.Operator = read =>
			{
				screen.State.OnTransfer();
				return true;
			};
			WellStateException e = Assert.Throws<WellStateException>(() => screen.Run());
			Assert.Equal(WellStateException.Code.UnhandledStateEvent, e.ErrorCode);
			Assert.True(e.IsFatal);
			Assert.IsType<ReadTime0State>(screen.State);

			// A reading while waiting for the transfer, a skip during a countdown.
			Assert.Throws<WellStateException>(() => new TransferState(screen).OnRead(100));
			Assert.Throws<WellStateException>(() => new Countdown1State(screen).OnSkipRead());
		}
	}
}
