using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Performs no regression calculations, when the test results in non linear dose response.
	/// </summary>

	public class NullRegression : Regression
	{
		#region Constructors

		/// <summary>
		///	Constructor to accept a dose-response reduction.
		/// </summary>
		/// <param name="reduction">Dose-response reduction.</param>

		public NullRegression(Reduction reduction) 
			: base(reduction) 
		{
		}

		#endregion

		#region Methods

		/// <summary>
		///	Calculate and store no regression statistics.
		/// </summary>
		/// <param name="ec">Effective concentration to compute this EC at (0,100].</param>
		public override void Calculate(double ec)
		{
		}
		#endregion
	}
}
