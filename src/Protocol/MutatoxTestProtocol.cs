using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.TestWell;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	/// <summary>
	/// Genotoxicity protocol with test times in hours. Besides controls and samples it may hold
	/// solvent controls and reference toxicants, each with a dilution series of its own.
	/// </summary>
	public class MutatoxTestProtocol : TestProtocol
	{
		#region Constructors

		public MutatoxTestProtocol()
		{
		}

		public MutatoxTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion

		/// <summary>
		/// The source must be a MutatoxTestProtocol, or the cast throws InvalidCastException after
		/// the base members are already copied.
		/// </summary>
		public override void CopyMembers(TestProtocol source)
		{
			base.CopyMembers(source);
			MutatoxTestProtocol mutatoxSource = (MutatoxTestProtocol)source;
			m_solventControls = mutatoxSource.SolventControls;
			m_solventControlReplicates = mutatoxSource.SolventControlReplicates;
			m_solventControlDilutions = mutatoxSource.SolventControlDilutions;
			m_solventControlInitialConcentration = mutatoxSource.SolventControlInitialConcentration;
			m_solventControlDilutionFactor = mutatoxSource.SolventControlDilutionFactor;
			m_solventControlUnits = mutatoxSource.SolventControlUnits;
			m_referenceToxicants = mutatoxSource.ReferenceToxicants;
			m_referenceToxicantReplicates = mutatoxSource.ReferenceToxicantReplicates;
			m_referenceToxicantDilutions = mutatoxSource.ReferenceToxicantDilutions;
			m_referenceToxicantInitialConcentration = mutatoxSource.ReferenceToxicantInitialConcentration;
			m_referenceToxicantDilutionFactor = mutatoxSource.ReferenceToxicantDilutionFactor;
			m_referenceToxicantUnits = mutatoxSource.ReferenceToxicantUnits;
		}

		public override bool TestTimeIsHours
		{
			get { return true; }
		}

		/// <summary>
		/// Base checks first. The run needs a sample or a reference toxicant, a positive dilution
		/// factor for each series it uses, and every well in the incubator: the controls, the
		/// solvent-control places (kept even when there are none, and filled by the solvent
		/// series when there are), the reference toxicants and the samples. The three series are
		/// built only after every check has passed.
		/// </summary>
		public override void Validate()
		{
			base.Validate();

			bool hasSolventControls = m_solventControls > SolventControlsMin;
			bool hasReferenceToxicants = m_referenceToxicants > ReferenceToxicantsMin;

			if (m_samples < 1 && !hasReferenceToxicants)
			{
				throw new TestProtocolException(TestProtocolException.Code.MinSampleRefTox);
			}

			if (m_dilutionFactor <= 0 ||
				(hasSolventControls && m_solventControlDilutionFactor <= 0) ||
				(hasReferenceToxicants && m_referenceToxicantDilutionFactor <= 0))
			{
				throw new TestProtocolException(TestProtocolException.Code.DilutionFactorInvalid);
			}

			int wells = Controls * ControlReps + SolventControlDilutionsMax + m_samples * m_replicates * Dilutions;
			if (hasReferenceToxicants)
			{
				wells += m_referenceToxicantDilutions * m_referenceToxicantReplicates;
			}
			if (wells > IncubatorMap.MaxRows * IncubatorMap.MaxCols ||
				(hasSolventControls && m_solventControlDilutions * m_solventControlReplicates != SolventControlDilutionsMax))
			{
				throw new TestProtocolException(TestProtocolException.Code.MaxSampleRepLengthExceeded);
			}

			m_series = CreateConcentrationSeries(this);
			m_solventControlSeries = hasSolventControls ? new ConcentrationSeries(m_solventControlDilutionFactor,
				m_solventControlInitialConcentration, m_solventControlDilutions, m_solventControlReplicates) : null;
			m_referenceToxicantSeries = hasReferenceToxicants ? new ConcentrationSeries(m_referenceToxicantDilutionFactor,
				m_referenceToxicantInitialConcentration, m_referenceToxicantDilutions, m_referenceToxicantReplicates) : null;
		}

		#region Parameters

		public int SolventControls { get { return m_solventControls; } set { m_solventControls = value; } }
		public int SolventControlReplicates { get { return m_solventControlReplicates; } set { m_solventControlReplicates = value; } }
		public int SolventControlDilutions { get { return m_solventControlDilutions; } set { m_solventControlDilutions = value; } }
		public double SolventControlInitialConcentration { get { return m_solventControlInitialConcentration; } set { m_solventControlInitialConcentration = value; } }
		public double SolventControlDilutionFactor { get { return m_solventControlDilutionFactor; } set { m_solventControlDilutionFactor = value; } }
		public string SolventControlUnits { get { return m_solventControlUnits; } set { m_solventControlUnits = value; } }
		public int ReferenceToxicants { get { return m_referenceToxicants; } set { m_referenceToxicants = value; } }
		public int ReferenceToxicantReplicates { get { return m_referenceToxicantReplicates; } set { m_referenceToxicantReplicates = value; } }
		public int ReferenceToxicantDilutions { get { return m_referenceToxicantDilutions; } set { m_referenceToxicantDilutions = value; } }
		public double ReferenceToxicantInitialConcentration { get { return m_referenceToxicantInitialConcentration; } set { m_referenceToxicantInitialConcentration = value; } }
		public double ReferenceToxicantDilutionFactor { get { return m_referenceToxicantDilutionFactor; } set { m_referenceToxicantDilutionFactor = value; } }
		public string ReferenceToxicantUnits { get { return m_referenceToxicantUnits; } set { m_referenceToxicantUnits = value; } }

		/// <summary>
		/// Built by Validate when there are solvent controls, in the order their wells are read.
		/// </summary>
		public ConcentrationSeries SolventControlSeries { get { return m_solventControlSeries; } }

		/// <summary>
		/// Built by Validate when there are reference toxicants, in the order their wells are read.
		/// </summary>
		public ConcentrationSeries ReferenceToxicantSeries { get { return m_referenceToxicantSeries; } }

		#endregion

		#region Bounds

		/// <summary>
		/// Solvent controls and reference toxicants are used only when their count is above these.
		/// </summary>
		public int SolventControlsMin { get { return 0; } }
		public int ReferenceToxicantsMin { get { return 0; } }

		/// <summary>
		/// The incubator places kept for solvent controls: one row.
		/// </summary>
		public int SolventControlDilutionsMax { get { return IncubatorMap.MaxCols; } }

		#endregion

		#region Members

		private int m_solventControls = 0;
		private int m_solventControlReplicates = 0;
		private int m_solventControlDilutions = 0;
		private double m_solventControlInitialConcentration = 0.0;
		private double m_solventControlDilutionFactor = 0.0;
		private string m_solventControlUnits = "";
		private int m_referenceToxicants = 0;
		private int m_referenceToxicantReplicates = 0;
		private int m_referenceToxicantDilutions = 0;
		private double m_referenceToxicantInitialConcentration = 0.0;
		private double m_referenceToxicantDilutionFactor = 0.0;
		private string m_referenceToxicantUnits = "";
		private ConcentrationSeries m_solventControlSeries = null;
		private ConcentrationSeries m_referenceToxicantSeries = null;

		#endregion
	}
}
