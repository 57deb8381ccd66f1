/*
 * Paints an incubator's slots as circles on a single bitmap sized by an IncubatorBitmapLayout. Its
 * calls fill a slot, ring or unring the focused slot, and stamp a light reading symbol into a
 * slot. Every drawing call maps a row and column to a rectangle through the m_grid table filled by
 * CreateGridTable, so the constructor builds that table before anything is drawn. PointToIndex
 * goes the other way, from a pixel to a slot. The painted bitmap is exposed through Snapshot and
 * is released, along with the symbol bitmap, by Dispose.
 */
using System;
using System.Drawing;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public partial class IncubatorBitmap : IDisposable
	{
		protected const string SourceBitmapPath = "LightReading.bmp";

		protected const int FocusOriginOffset = 2;
		protected const int FocusDimOffset = 4;

		protected IncubatorBitmapLayout m_layout;

		protected Bitmap m_bitmap;

		/// <summary>
		/// Copy of the light reading resource with white made transparent, so only the symbol's
		/// non-white pixels cover a slot.
		/// </summary>
		protected Bitmap m_lightReadingBitmap; 
		
		protected Rectangle[,] m_grid;

		protected static readonly Color ColorSlotOutline = Color.Black;
		protected static readonly Color ColorBackground  = Color.White;
		protected static readonly Color TransparentColorKey = Color.White;

		// Dispose() calls Dispose(true)
		bool disposed = false;


		public IncubatorBitmap(IncubatorBitmapLayout layout)
		{
			m_layout = layout;
			
			m_bitmap = new Bitmap(m_layout.BitmapSize.Width,
				m_layout.BitmapSize.Height);

			Bitmap sourceLightReadingBitmap;
			// first create a non-transparent bitmap
			sourceLightReadingBitmap = GraphicsHelper.LoadBitmapResource(SourceBitmapPath);
			
			// now create a transparent bitmap version.
			using(Graphics g = Graphics.FromImage(m_bitmap))
			{
				// The Bitmap(width, height, Graphics) constructor takes its resolution from g,
				// which draws on m_bitmap, so the copy matches the target bitmap.
				m_lightReadingBitmap = new
					Bitmap(sourceLightReadingBitmap.Width,
					       sourceLightReadingBitmap.Height, g);
			}

			// Copy from non-transparent source bitmap to the transparent bitmap
			// for later use..
			using(Graphics graphics2 = Graphics.FromImage(m_lightReadingBitmap))
			{
				graphics2.DrawImage(sourceLightReadingBitmap, 0, 0, 
					sourceLightReadingBitmap.Width,
					sourceLightReadingBitmap.Height);

				sourceLightReadingBitmap.Dispose();
			}

			m_lightReadingBitmap.MakeTransparent(Color.White);
			
			CreateGridTable();
			Erase();
		}
		
		~IncubatorBitmap()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);

		}

		/// <summary>
		/// Returns the bitmap the drawing methods paint on rather than a copy, so later calls
		/// change it and Dispose releases it.
		/// </summary>
		public Bitmap Snapshot
		{
			get
			{
				return m_bitmap;
			}
		}
		
		public int MaxRows
		{
			get
			{
				return m_layout.MaxRows;
			}
		}
		
		public int MaxCols
		{
			get
			{
				return m_layout.MaxCols;
			}
		}
		
		/// <summary>
		/// Clears to the background colour only; Empty also draws every slot outline.
		/// </summary>
		public void Erase()
		{
			using(Graphics g = Graphics.FromImage(m_bitmap))
				g.Clear(ColorBackground);
		}
		
		public void Empty()
		{
			using(Graphics gfx = Graphics.FromImage(m_bitmap))
			{
				Pen pen = new Pen(ColorSlotOutline);
				SolidBrush emptySlotBrush = new
					SolidBrush(ColorBackground);
				
				gfx.Clear(ColorBackground);
				
				for (int r = 0; r < m_layout.MaxRows; r++)
				{
					for (int c = 0; c < m_layout.MaxCols; c++)
					{
						Rectangle rectangle = IndexToRectangle(r, c);
						gfx.FillEllipse(emptySlotBrush, rectangle.X, rectangle.Y,
							rectangle.Width, rectangle.Height);
						gfx.DrawEllipse(pen, rectangle);
					}
				}
				
				emptySlotBrush.Dispose();
				pen.Dispose();
			}
		}

		public void DrawSlot(int row, int col, Color fillColor)
		{
			using(Graphics gfx = Graphics.FromImage(m_bitmap))
			{
				Pen pen = new Pen(ColorSlotOutline);			
				SolidBrush emptySlotBrush = new SolidBrush(fillColor);
				
				Rectangle rectangle = IndexToRectangle(row, col);
				gfx.FillEllipse(emptySlotBrush, rectangle.X, rectangle.Y,
					rectangle.Width, rectangle.Height);
				gfx.DrawEllipse(pen, rectangle);
				emptySlotBrush.Dispose();
				pen.Dispose();
			}
		}
		
		public void SetFocus(int row, int col, Color fillColor)
		{
			using(Graphics gfx = Graphics.FromImage(m_bitmap))
			{
				Rectangle rectangle = IndexToRectangle(row, col);
				SolidBrush slotOutlineBrush = new SolidBrush(ColorSlotOutline);
				SolidBrush slotFillBrush = new SolidBrush(fillColor);
            
				// An outline-coloured ellipse grown by FocusOriginOffset on each side is filled
				// first and the slot fill is painted over it, leaving a ring. A slot at
				// (10,10,20,20) gets its ring drawn in (8,8,24,24), 2 pixels wide.
				gfx.FillEllipse(slotOutlineBrush, rectangle.X - FocusOriginOffset,
					rectangle.Y - FocusOriginOffset,
					rectangle.Width + FocusDimOffset, rectangle.Height + FocusDimOffset);
			
				gfx.FillEllipse(slotFillBrush, rectangle.X, rectangle.Y,
					rectangle.Width, rectangle.Height);
			
				slotFillBrush.Dispose();
				slotOutlineBrush.Dispose();
			}
		}
		
		public void ClearFocus(int row, int col, Color fillColor)
		{
			using(Graphics gfx = Graphics.FromImage(m_bitmap))
			{
				Pen slotOutlinePen = new Pen(ColorSlotOutline);
				SolidBrush backgroundBrush = new SolidBrush(ColorBackground);
				SolidBrush slotFillBrush = new SolidBrush(fillColor);
			
				Rectangle rectangle = IndexToRectangle(row, col);
			
				// Paints the background over the same enlarged area to wipe out the ring, then
				// redraws the slot with fill and outline as DrawSlot does.
				gfx.FillEllipse(backgroundBrush, rectangle.X - FocusOriginOffset,
					rectangle.Y - FocusOriginOffset,
					rectangle.Width + FocusDimOffset, rectangle.Height + FocusDimOffset);
			
				gfx.FillEllipse(slotFillBrush, rectangle.X, rectangle.Y,
					rectangle.Width, rectangle.Height);
				gfx.DrawEllipse(slotOutlinePen, rectangle);
			
				slotFillBrush.Dispose();
				backgroundBrush.Dispose();
				slotOutlinePen.Dispose();
			}
		}

		public void DrawLightReadingSymbol(int row, int col)
		{
			using(Graphics gfx = Graphics.FromImage(m_bitmap))
			{
				Rectangle destRectangle = IndexToRectangle(row, col);
			
				// Centres the symbol in the slot and moves it one pixel right and down. A 20-pixel
				// slot at X 10 with a 10-pixel symbol puts the symbol at X 10 + 5 + 1 = 16.
				Rectangle symbolRectangle = new Rectangle(
					destRectangle.X + ((destRectangle.Width  - m_lightReadingBitmap.Width)/2) + 1, 
					destRectangle.Y + ((destRectangle.Height - m_lightReadingBitmap.Height)/2) + 1,
					m_lightReadingBitmap.Width, m_lightReadingBitmap.Height);

				Rectangle sourceRectangle = new Rectangle(0, 0,
					m_lightReadingBitmap.Width, m_lightReadingBitmap.Height);

				gfx.DrawImage(m_lightReadingBitmap, symbolRectangle, sourceRectangle,
					GraphicsUnit.Pixel);
			}
		}
		
		public bool PointToIndex(Point point, out int row, out int col)
		{
			// Integer division by the slot region size gives the slot under the point. With
			// regions of 40 by 30, the point (85, 70) gives row 2 and column 2. The out values are
			// set even when false is returned.
			row = point.Y / m_layout.SlotRegionSize.Height;
			col = point.X / m_layout.SlotRegionSize.Width;
			
			bool isRowValid = row >= 0 && row < m_layout.MaxRows;
			bool isColValid = col >= 0 && col < m_layout.MaxCols;

			return isRowValid && isColValid;
		}
		
		protected Rectangle IndexToRectangle(int row, int col)
		{
			// Indexes outside m_grid's bounds throw IndexOutOfRangeException, and the drawing
			// methods do no range check of their own.
			return m_grid[row, col];
		}

 
		// Propagate IDisposable so we can clean-up properly
		public void Dispose()
		{
			// calls = true, so does clean-up of all managed resources
			Dispose(true);

			// tell .NET framework that gc does not need to call the
			// finalizer since Dispose() has done all the work already.
			GC.SuppressFinalize(this);
		}


		private void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if(!this.disposed)
			{
				// If disposing equals true, dispose all managed 
				// and unmanaged resources.
				if(disposing)
				{
					// Dispose managed resources.
					if (m_bitmap != null) 
						m_bitmap.Dispose();
					if (m_lightReadingBitmap != null) 
						m_lightReadingBitmap.Dispose();
				}
			}
			// The finalizer's call with false frees nothing and only sets this flag, so the
			// bitmaps are released only through Dispose().
			disposed = true;         
		}


	}
}
