using System.Drawing;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.TestWell;
using Xunit;
using SlotType = GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.SlotType;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Jobs 34 and 35: laying out the incubator for a protocol and drawing it.
	/// </summary>
	public class IncubatorTests
	{
		static string Row(IncubatorMap map, int row)
		{
			string s = "";
			for (int c = 0; c < IncubatorMap.MaxCols; c++)
			{
				s += (int)map.GetSlot(row, c).Type;
			}
			return s;
		}

		[Fact]
		public void BasicMapReservesATimeZeroRowAboveEachSampleAndSolidPhaseDoesNot()
		{
			BasicTestProtocol p = ProtocolTests.Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.Samples = 2;
			p.Validate();
			IncubatorMap map = new IncubatorMap(p);

			// 1 reserved, 3 control, 2 sample: a control then 4 dilutions per sample.
			Assert.Equal("11111", Row(map, 0));
			Assert.Equal("32222", Row(map, 1));
			Assert.Equal("11111", Row(map, 2));
			Assert.Equal("32222", Row(map, 3));
			Assert.Equal("00000", Row(map, 4));
			Assert.Equal(2, map.ReadSequences.Count);
			ReadSequence second = map.ReadSequences[1];
			Assert.Equal(5, second.Count);
			Assert.Equal("D1", second[0].Coordinate);
			Assert.Equal("D5", second[4].Coordinate);
			Assert.Equal(4, second[4].DataIndex);
			Assert.Equal(80, second[4].Concentration);

			// Solid phase has no time-zero row, and each replicate well takes its dilution's
			// concentration.
			SolidPhaseTestProtocol solid = ProtocolTests.Make<SolidPhaseTestProtocol>(ProtocolEnum.SolidPhase);
			solid.InitialConcentration = 100;
			solid.Replicates = 2;
			solid.Validate();
			map = new IncubatorMap(solid);
			Assert.Equal("32222", Row(map, 1));
			Assert.Equal(12.5, map.GetSlot(1, 1).Concentration);
			Assert.Equal(25, map.GetSlot(0, 2).Concentration);
			Assert.Equal(25, map.GetSlot(1, 2).Concentration);
			Assert.Equal(100, map.GetSlot(1, 4).Concentration);

			// With single replicates each sample takes the row below the last one, the fourth too.
			solid.Replicates = 1;
			solid.Samples = 4;
			solid.Validate();
			map = new IncubatorMap(solid);
			Assert.Equal("32222", Row(map, 3));
			Assert.Equal("00000", Row(map, 4));
			Assert.Equal("D1", map.ReadSequences[3][0].Coordinate);
		}

		[Fact]
		public void MutatoxMapFillsControlsSolventsToxicantsThenSamples()
		{
			MutatoxTestProtocol p = ProtocolTests.MakeMutatox();
			p.Validate();
			IncubatorMap map = new IncubatorMap(p);

			// 3 control, 5 solvent control, 6 reference toxicant, 2 sample.
			Assert.Equal("33555", Row(map, 0));
			Assert.Equal("55666", Row(map, 1));
			Assert.Equal("62222", Row(map, 2));
			Assert.Equal("22222", Row(map, 3));
			Assert.Equal("20000", Row(map, 4));
			Assert.Equal(SlotType.SolventControl, map.GetSlot(1, 1).Type);
			Assert.Equal(10, map.GetSlot(1, 1).Concentration);
			Assert.Equal(4, map.GetSlot(2, 0).Concentration);

			// The controls, solvents and toxicants are read first, then each sample on its own.
			Assert.Equal(2, map.ReadSequences.Count);
			Assert.Equal(11, map.ReadSequences[0].Count);
			Assert.Equal("C2", map.ReadSequences[1][0].Coordinate);
			Assert.Equal(10, map.ReadSequences[1].Count);

			// Without solvent controls their places stay in the layout, empty.
			p.SolventControls = 0;
			p.Validate();
			map = new IncubatorMap(p);
			Assert.Equal("33000", Row(map, 0));
			Assert.Equal(SlotType.Empty, map.ReadSequences[0][2].Type);
		}

		[Fact]
		public void BitmapDrawsFocusesAndMapsPointsToSlots()
		{
			IncubatorBitmapLayout layout = new IncubatorBitmapLayout(new Size(150, 180), new Size(30, 30), 20);
			using (IncubatorBitmap bitmap = new IncubatorBitmap(layout))
			{
				Bitmap picture = bitmap.Snapshot;
				// Slot (1, 2) is the 20 px well centred in the region at (60, 30).
				bitmap.DrawSlot(1, 2, Color.Red);
				Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(75, 45).ToArgb());
				Assert.Equal(Color.White.ToArgb(), picture.GetPixel(62, 45).ToArgb());

				// Focus rings the well 2 px out; clearing it paints the ring back to background.
				bitmap.SetFocus(1, 2, Color.Red);
				Assert.Equal(Color.Black.ToArgb(), picture.GetPixel(64, 45).ToArgb());
				bitmap.ClearFocus(1, 2, Color.Red);
				Assert.Equal(Color.White.ToArgb(), picture.GetPixel(64, 45).ToArgb());

				// The blank placeholder symbol is all background, so the well keeps its fill.
				bitmap.DrawLightReadingSymbol(1, 2);
				Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(75, 45).ToArgb());

				int row, col;
				Assert.True(bitmap.PointToIndex(new Point(65, 40), out row, out col));
				Assert.Equal(1, row);
				Assert.Equal(2, col);
				Assert.False(bitmap.PointToIndex(new Point(155, 40), out row, out col));
			}
		}
	}
}
