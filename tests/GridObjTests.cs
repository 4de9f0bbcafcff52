using System.Drawing;
using WebCam_Capture;
using Xunit;

public class GridObjTests
{
    [Fact]
    public void FindGridAndPreviewShading()
    {
        GridObj grid = new GridObj(20, 100, 70);
        Assert.Equal(new Point(2, 3), grid.findGrid(new Point(45, 61)));
        Assert.Equal(new Point(3, 5), grid.returnSize());

        grid.gridArray[1, 2] = 5;
        grid.gridArray[2, 4] = 4;
        Bitmap preview = new Bitmap(25, 15);
        using (Graphics g = Graphics.FromImage(preview))
            g.Clear(Color.White);
        grid.draw(ref preview);
        // A cell is a 5 px square on the preview, at (5 * column, 5 * row).
        Assert.Equal(Color.Black.ToArgb(), ShadedPixel(preview, 10, 5));
        Assert.Equal(Color.White.ToArgb(), ShadedPixel(preview, 20, 10));

        grid.resetData();
        Assert.Equal(0, grid.gridArray[1, 2]);
    }

    // Black if any pixel of the 5 px square at (x, y) is black, else white.
    static int ShadedPixel(Bitmap bm, int x, int y)
    {
        for (int i = x; i < x + 5; i++)
            for (int j = y; j < y + 5; j++)
                if (bm.GetPixel(i, j).ToArgb() == Color.Black.ToArgb())
                    return Color.Black.ToArgb();
        return Color.White.ToArgb();
    }
}
