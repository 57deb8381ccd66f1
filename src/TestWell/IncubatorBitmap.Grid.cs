using System.Drawing;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public partial class IncubatorBitmap
	{
		/// <summary>
		/// Fills m_grid with the well of every slot: a circle of SlotDiameter centred in the slot
		/// region at (col * width, row * height), the region PointToIndex maps a point back to.
		/// </summary>
		protected void CreateGridTable()
		{
			Size region = m_layout.SlotRegionSize;
			int diameter = m_layout.SlotDiameter;

			m_grid = new Rectangle[m_layout.MaxRows, m_layout.MaxCols];
			for (int r = 0; r < m_layout.MaxRows; r++)
			{
				for (int c = 0; c < m_layout.MaxCols; c++)
				{
					m_grid[r, c] = new Rectangle(c * region.Width + (region.Width - diameter) / 2,
						r * region.Height + (region.Height - diameter) / 2, diameter, diameter);
				}
			}
		}
	}
}
