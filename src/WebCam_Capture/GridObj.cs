/*
 * Divides an image into square cells of gridSize pixels, keeps per-cell counters, maps pixel
 * coordinates to cells, and draws cells with high counts onto a reduced-size bitmap. The arrays
 * are public and are filled by callers; resetData replaces them with zeroed ones.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace WebCam_Capture
{
    public unsafe class GridObj
    {
        public int [,] gridArray;
        public int[, ,] signalArray;
        private int width = 0;
        private int height = 0;
        private int gridSize = 0;
       

        public GridObj(int gridSize, int width, int height)
        {
            // Arrays are indexed [row, column], with height / gridSize rows and width / gridSize
            // columns, both truncated; gridSize must be nonzero. signalArray holds 100 values per
            // cell.
            gridArray = new int[height / gridSize, width / gridSize];
            signalArray = new int[height / gridSize, width / gridSize, 100];
            this.width = width;
            this.height = height;
            this.gridSize = gridSize;

        }

        

        /// <summary>
        /// Returns (column, row) as (X, Y), so Y is the first gridArray index.
        /// </summary>
        public Point findGrid(Point pixel)
        {
            return new Point(pixel.X / gridSize, pixel.Y / gridSize);
        }

        /// <summary>
        /// Unlike findGrid, X here is the row count and Y the column count.
        /// </summary>
        public Point returnSize()
        {
            return new Point(gridArray.GetLength(0), gridArray.GetLength(1));
        }

        public void resetData()
        {
            gridArray = new int[height / gridSize, width / gridSize];
            signalArray = new int[height / gridSize, width / gridSize, 100];
        }


        public void draw(ref Bitmap smallPicture)
        {
             Graphics myGraphics = Graphics.FromImage(smallPicture);
           
             for (int i = 0; i < gridArray.GetLength(0); i++)
             {
                 for (int j = 0; j < gridArray.GetLength(1); j++)
                 {
                     if (gridArray[i, j] > 4)
                     {
                         int pixelR;

                         // Only counts above 4 are drawn. The red and blue levels fall by 32 per
                         // count, so 5 gives 127, and 9 or more clamps to 0 for pure green.
                         if ((pixelR = 255 - 32 * (gridArray[i, j] - 1))<0 )
                         {
                             pixelR = 0;
                         }

                         Color myColor = Color.FromArgb(pixelR, 255, pixelR);
                                HatchBrush myHatchBrush = new HatchBrush(HatchStyle.Percent50, myColor);

                                // Cells are laid out at a quarter of gridSize: with gridSize 40,
                                // cell (i, j) becomes a 10-pixel square at (10j, 10i).
                                myGraphics.FillRectangle(myHatchBrush, gridSize / 4 * j, gridSize / 4 * i, gridSize / 4,
                                                         gridSize / 4);
                                myHatchBrush.Dispose();

                     }
                 }
             }

            myGraphics.Dispose();

        }


        

    }


}
