using System.Drawing;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
    /// <summary>
    /// This class provides initialization parameters for IncubatorBitmap.
    /// </summary>
    public class IncubatorBitmapLayout
    {
        /// <summary>
        /// Slot rows and columns are fixed at 6 by 5, so a layout holds at most 30 slots whatever
        /// its size.
        /// </summary>
        public const int MaxRowCount = 6;
        public const int MaxColCount = 5;

        // size of entire bitmap
        protected Size m_bitmapSize;

        // size of slot region
        protected Size m_slotRegionSize;

        // size of slot
        protected int m_slotDiameter = 0;

        /// <summary>
        /// The sizes are stored as given with no checks, so the caller must keep the slot region
        /// inside the bitmap and the diameter suited to the grid.
        /// </summary>
        public IncubatorBitmapLayout(Size bitmapSize, Size slotRegionSize, int slotDiameter)
        {
			m_bitmapSize = bitmapSize;
			m_slotRegionSize = slotRegionSize;
			m_slotDiameter = slotDiameter;
        }


		public Size BitmapSize
		{
			get	{ return m_bitmapSize; }
		}

		public Size SlotRegionSize
		{
			get	{ return m_slotRegionSize; }
		}

		public int SlotDiameter
		{
			get	{ return m_slotDiameter; }
		}

		/// <summary>
		/// These return the class constants, so they are the same for every layout instance.
		/// </summary>
		public int MaxRows
		{
			get {return MaxRowCount; }
		}

		public int MaxCols
		{
			get {return MaxColCount; }
		}

    } // class IncubatorBitmapLayout

} // namespace
