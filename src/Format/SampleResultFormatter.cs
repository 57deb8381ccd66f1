/*
 * Builds a set of calculation and presentation objects for each test time of a sample result's
 * protocol, then runs the calculations that feed them. CreateFormatObjects picks reduction,
 * regression, grid, graph and statistics classes by protocol type and fills five parallel arrays,
 * indexed by test-time position. RunCalculations calculates each reduction before its regression,
 * then hands the results and any non-fatal calculation error to the grid, statistics and graph
 * formats. Refresh reruns only the calculations, so CreateFormatObjects must have filled the
 * arrays first.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class SampleResultFormatter
	{
		/// <summary>
		/// The sample whose protocol decides both how many test times there are and which
		/// calculation classes are used; every other field is derived from it.
		/// </summary>
		private readonly SampleResult m_result = null;
		/// <summary>
		/// Five parallel arrays where slot i belongs to the protocol's i-th test time. They are
		/// sized for three test times, matching the TestTime1 to TestTime3 lookup in GetTimePeriod,
		/// and stay null until CreateFormatObjects runs.
		/// </summary>
		private readonly Reduction[] m_reductions = new Reduction[3];
		private readonly Regression[] m_regressions = new Regression[3];
		private readonly GridFormat[] m_gridFormats = new GridFormat[3];
		private readonly GraphFormat[] m_graphFormats = new GraphFormat[3];
		private readonly StatFormat[] m_statFormats = new StatFormat[3];

		public SampleResultFormatter ( SampleResult result )
		{
			m_result = result;
		}

		/// <summary>
		/// Recalculates with the existing objects without rebuilding them, so CreateFormatObjects
		/// must have run at least once.
		/// </summary>
		public void Refresh ()
		{
			RunCalculations ();
		}

		public void CreateFormatObjects ()
		{
			int testCount = m_result.Protocol.TestTimeCount;
			for ( int i = 0; i < testCount; i++ )
			{
				int testTime = m_result.Protocol.GetTestTime ( i );
				Reduction.TimePeriod timePeriod = GetTimePeriod ( testTime );

				// Some protocol types share parts: Comparison and Confirmation both use
				// ComparisonRegression and the comparison grid and graph formats.
				switch ( m_result.Protocol.ProtocolType )
				{
					case ProtocolEnum.Basic:
					{
						m_reductions [ i ] = new TimeZeroReduction ( timePeriod, m_result );
						m_regressions [ i ] = new Regression ( m_reductions [ i ] );
						m_gridFormats [ i ] = new TimeZeroGridFormat ( m_result, testTime );
						m_graphFormats [ i ] = new GraphFormat ( m_result, testTime );
						m_statFormats [ i ] = new StatFormat ( m_result, testTime );
						break;
					}
					case ProtocolEnum.SolidPhase:
					{
						m_reductions [ i ] = new TimeTReduction ( timePeriod, m_result );
						m_regressions [ i ] = new Regression ( m_reductions [ i ] );
						m_gridFormats [ i ] = new TimeTGridFormat ( m_result, testTime );
						m_graphFormats [ i ] = new GraphFormat ( m_result, testTime );
						m_statFormats [ i ] = new StatFormat ( m_result, testTime );
						break;
					}
					case ProtocolEnum.HundredPercent:
					{
						m_reductions [ i ] = new WETReduction ( timePeriod, m_result );
						m_regressions [ i ] = new WETRegression ( m_reductions [ i ] );
						m_gridFormats [ i ] = new TimeTGridFormat ( m_result, testTime );
						m_graphFormats [ i ] = new GraphFormat ( m_result, testTime );
						m_statFormats [ i ] = new WETStatFormat ( m_result, testTime );
	                    break;
					}
					case ProtocolEnum.Comparison:
					{
						m_reductions [ i ] = new ComparisonReduction ( timePeriod, m_result );
						m_regressions [ i ] = new ComparisonRegression ( m_reductions [ i ] );
						m_gridFormats [ i ] = new ComparisonGridFormat ( m_result, testTime );
						m_graphFormats [ i ] = new ComparisonGraphFormat ( m_result, testTime );
						m_statFormats [ i ] = new ComparisonStatFormat ( m_result, testTime );
	                    break;
					}
					case ProtocolEnum.Confirmation:
					{
						m_reductions [ i ] = new ConfirmationReduction ( timePeriod, m_result );
						m_regressions [ i ] = new ComparisonRegression ( m_reductions [ i ] );
						m_gridFormats [ i ] = new ComparisonGridFormat ( m_result, testTime );
						m_graphFormats [ i ] = new ComparisonGraphFormat ( m_result, testTime );
						m_statFormats [ i ] = new ConfirmationStatFormat ( m_result, testTime );
	                    break;
					}
					case ProtocolEnum.Screening:
					{
						// With a zero-time reading, Screening reuses the time-zero reduction;
						// without one it uses the screening time-T reduction. Either way the null
						// regression and null statistics objects compute nothing.
						if(m_result.Protocol.ZeroTimeReading)
						{
							m_reductions[i] = new TimeZeroReduction( timePeriod, m_result );
						}
						else
						{
							m_reductions[i] = new ScreeningTimeTReduction( timePeriod, m_result );
						}
						m_gridFormats[i] = new ScreeningGridFormat( m_result, testTime );
						m_regressions[i] = new NullRegression( m_reductions[i] );
						m_graphFormats[i] = new ComparisonGraphFormat( m_result, testTime );
						m_statFormats[i] = new NullStatFormat( m_result, testTime );
	                        
						break;
					}
					case ProtocolEnum.DIN:
					{
						m_reductions [ i ] = new DINReduction ( timePeriod, m_result );
						m_regressions [ i ] = new DINRegression ( m_reductions [ i ] );
						m_gridFormats[i] = new DINGridFormat(m_result, testTime);
						m_graphFormats [ i ] = new GraphFormat ( m_result, testTime );
					    m_statFormats[i] = new DINStatFormat(m_result, testTime);

					    break;
					}
					case ProtocolEnum.WMP:
					{
                        m_reductions[i] = new TimeZeroReduction(timePeriod, m_result);
                        m_gridFormats[i] = new WMPGridFormat(m_result, testTime);
					    m_regressions[i] = new NullRegression(m_reductions[i]);
					    m_graphFormats[i] = new WMPGraphFormat(m_result, testTime);
					    m_statFormats[i] = new WMPStatFormat(m_result, testTime);
	                    break;
					}
					case ProtocolEnum.Mutatox:
					{
						m_reductions[i] = new MutatoxReduction( timePeriod, m_result );
						m_regressions[i] = new NullRegression( m_reductions[i] );
						m_gridFormats[i] = new MutatoxGridFormat( m_result, testTime );
						m_graphFormats[i] = new MutatoxGraphFormat( m_result, testTime );
						m_statFormats[i] = new MutatoxStatFormat( m_result, testTime );
	                        
						break;
					}
					default:
					{
						throw new NotSupportedException ();
					}
				}
			}
			try 
			{
				// Calculations start only after every slot is filled, because RunCalculations
				// walks all test times and the graph data collects series from each of them.
				RunCalculations ();
			}
			catch ( MicrotoxOmniException e )
			{
				throw e;
			}
		}

		/// <summary>
		/// Calculates each test time in order and gathers all regressions into one gamma graph data
		/// object and one percent-effect graph data object. Both are plotted once at the end, so
		/// every test time appears on the same graphs.
		/// </summary>
		private void RunCalculations ()
		{
			MicrotoxOmniException calculationException = null;
			GammaGraphData gammaGraphData = null;
			PercentEffectGraphData percentEffectGraphData = null;
	
			var ecxxValue = MicrotoxOmniSettings.Instance ().Calculations.DefaultECValue;

			// Graph data classes are chosen by the protocol's runtime type. Mutatox gets null
			// variants, and any other protocol falls through to the standard percent-effect data.
			if ( m_result.Protocol is ComparisonTestProtocol || m_result.Protocol is ConfirmationTestProtocol )
			{
				percentEffectGraphData = new ComparisonGraphData ();
				gammaGraphData = new GammaGraphData ();
			}
			else if ( m_result.Protocol is WMPTestProtocol )
			{
				percentEffectGraphData = new WMPGraphData ();
				gammaGraphData = new GammaGraphData ();
			}
			else if (m_result.Protocol is ScreeningTestProtocol)
			{
                percentEffectGraphData = new ScreeningGraphData();
                gammaGraphData = new GammaGraphData();
			}
			else if ( m_result.Protocol is MutatoxTestProtocol )
			{
				percentEffectGraphData = new NullPercentEffectGraphData ();
				gammaGraphData = new NullGammaGraphData ();
			}
			else
			{
				percentEffectGraphData = new PercentEffectGraphData ();
				gammaGraphData = new GammaGraphData ();
			}

			int testCount = m_result.Protocol.TestTimeCount;
			for ( int i = 0; i < testCount; i++ )
			{
				int testTime = m_result.Protocol.GetTestTime ( i );
				double ecxx;

				try 
				{
					ecxx = MicrotoxOmniSettings.Instance().Calculations.DefaultECValue;

					// Reduction must run before regression, because each regression was built
					// around the reduction in the same slot. Clearing the stored exception on
					// success stops an earlier test time's error from being reported for this one.
					m_reductions [ i ].Calculate ();
					m_regressions [ i ].Calculate ( ecxx );
					calculationException = null;
				}
				catch ( ReductionException re )
				{
					// Fatal reduction or regression errors abort the whole run. Non-fatal ones are
					// kept and passed on, so the formats can still show partial results together
					// with the error.
					if (re.IsFatal)
						throw re;
					calculationException = re;
				}
				catch ( RegressionException re )
				{
					if (re.IsFatal)
						throw re;
					calculationException = re;
				}
			
				m_gridFormats [ i ].SetCalculations ( m_reductions [ i ], m_regressions [ i ], calculationException );
				m_statFormats [ i ].SetCalculations ( m_reductions [ i ], m_regressions [ i ], calculationException );

				// Series are added for every test time, including failed ones. Test times the
				// result does not plot are then switched off by their period rather than left out.
				gammaGraphData.AddSeries ( m_regressions [ i ] );
				percentEffectGraphData.AddSeries ( m_regressions [ i ] );
			
				bool plotTestTime = m_result.GetPlotTestTime ( testTime );
				if ( !plotTestTime )
				{
					gammaGraphData.EnableSeries ( m_reductions [ i ].Period, false, false );
					percentEffectGraphData.EnableSeries ( m_reductions [ i ].Period, false, false );
				}

				// All graph formats receive the same shared graph data objects, which are filled
				// completely and plotted only after the loop. CalculationErrors is raised when the
				// regression is not good or the reduction reports hormesis.
				m_graphFormats [ i ].SetGraphData ( gammaGraphData, percentEffectGraphData, calculationException );
				m_graphFormats [ i ].CalculationErrors = !m_regressions [ i ].GoodRegression || m_reductions [ i ].Hormesis;
				m_graphFormats [ i ].LimitLinePercentEffect = ecxxValue.ToString();
			}
	
			gammaGraphData.Plot ();
			percentEffectGraphData.Plot ();
		}

		public GridFormat [] GridFormats
		{
			get
			{
				return m_gridFormats;
			}
		}

		public GraphFormat [] GraphFormats
		{
			get
			{
				return m_graphFormats;
			}
		}

		public StatFormat [] StatFormats
		{
			get
			{
				return m_statFormats;
			}
		}

		/// <summary>
		/// Compares the test time with the protocol's three configured times in order. With times
		/// 5, 15 and 30, a testTime of 15 gives Time2, and a value matching none of them falls back
		/// to Time1.
		/// </summary>
		public Reduction.TimePeriod GetTimePeriod ( int testTime )
		{
			var timePeriod = Reduction.TimePeriod.Time1;
			if ( m_result.Protocol.TestTime1 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time1;
			}
			else if ( m_result.Protocol.TestTime2 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time2;
			}
			else if ( m_result.Protocol.TestTime3 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time3;
			}
			return timePeriod;
		}
	}
}
