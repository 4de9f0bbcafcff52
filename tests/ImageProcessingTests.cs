/*
 * Checks the image routines that locate the probe marker, on small white bitmaps with marker
 * pixels placed by hand so each expected point can be worked out. Covered are flood counting of a
 * region, the [x, y] layout of ImgCorrelation, averaging of matches by threshold and by colour
 * distance, bad operand strings, and the dropping of strays by findProbe6 and findProbe7.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using Xunit;

public class ImageProcessingTests
{
    static readonly Color Marker = Color.FromArgb(220, 30, 30);

    static Bitmap Blank(int width, int height, PixelFormat format)
    {
        Bitmap bm = new Bitmap(width, height, format);
        using (Graphics g = Graphics.FromImage(bm))
            g.Clear(Color.White);
        return bm;
    }

    // A 3 x 3 marker round (20, 20) and one stray marker pixel at (80, 80).
    static Bitmap MarkerWithStray(PixelFormat format)
    {
        Bitmap bm = Blank(100, 100, format);
        for (int x = 19; x <= 21; x++)
            for (int y = 19; y <= 21; y++)
                bm.SetPixel(x, y, Marker);
        bm.SetPixel(80, 80, Marker);
        return bm;
    }

    [Fact]
    public void RegionPixelCountCountsConnectedPixelsNearSeedColour()
    {
        Bitmap bm = Blank(20, 20, PixelFormat.Format32bppArgb);
        for (int x = 2; x < 7; x++)
            for (int y = 3; y < 7; y++)
                bm.SetPixel(x, y, Marker);
        // This pixel differs from the seed colour by 5 per channel and is still counted, so the
        // whole 5 x 4 block gives 20; the pixel at (15, 15) matches but is not connected.
        bm.SetPixel(3, 4, Color.FromArgb(225, 35, 25));
        bm.SetPixel(15, 15, Marker);
        Assert.Equal(20, ImageProcessing.RegionPixelCount(bm, 4, 4, 10));

        // A seed near Violet, the paint that marks counted pixels: each is still counted once.
        Bitmap violet = Blank(20, 20, PixelFormat.Format32bppArgb);
        for (int x = 2; x < 7; x++)
            for (int y = 3; y < 7; y++)
                violet.SetPixel(x, y, Color.FromArgb(230, 130, 230));
        long count = 0;
        // Runs on its own thread with a 20 s join, so a fill that keeps revisiting its own violet
        // paint fails the test instead of hanging it.
        Thread fill = new Thread(() => count = ImageProcessing.RegionPixelCount(violet, 4, 4, 20));
        fill.Start();
        Assert.True(fill.Join(20000));
        Assert.Equal(20, count);
    }

    [Fact]
    public void ImgCorrelationIsIndexedXY()
    {
        Bitmap bm = new Bitmap(12, 10);
        using (Graphics g = Graphics.FromImage(bm))
            g.Clear(Color.Black);
        bm.SetPixel(7, 2, Color.White);
        Bitmap pattern = Blank(3, 3, PixelFormat.Format32bppArgb);
        int[,] corr = ImageProcessing.ImgCorrelation(bm, pattern);
        Assert.Equal(12, corr.GetLength(0));
        Assert.Equal(10, corr.GetLength(1));
        // A single white pixel at (7, 2) scores at [7, 2] and [8, 3] but not at [6, 2]; the
        // transposed [2, 7] being 0 shows that the first index is x.
        Assert.Equal(255 * 255, corr[7, 2]);
        Assert.Equal(255 * 255, corr[8, 3]);
        Assert.Equal(0, corr[6, 2]);
        Assert.Equal(0, corr[2, 7]);
    }

    [Fact]
    public void FindProbeByThresholdsGivesMeanOfMatches()
    {
        Bitmap bm = Blank(10, 10, PixelFormat.Format32bppArgb);
        bm.SetPixel(2, 3, Marker);
        bm.SetPixel(4, 5, Marker);
        // Only the two marker pixels pass, so the mean is ((2 + 4) / 2, (3 + 5) / 2) = (3, 4);
        // raising the red threshold to 250 leaves no match, which gives (0, 0).
        Assert.Equal(new Point(3, 4), ImageProcessing.findProbe(bm, 200, 50, 50, "MLL"));
        Assert.Equal(new Point(3, 4), ImageProcessing.findProbe2(bm, 200, 50, 50, "mll"));
        Assert.Equal(new Point(0, 0), ImageProcessing.findProbe2(bm, 250, 50, 50, "mll"));
    }

    [Fact]
    public void FindProbeRejectsBadOperands()
    {
        Bitmap bm = Blank(2, 2, PixelFormat.Format32bppArgb);
        Assert.Equal("Invalid operand format", Assert.Throws<Exception>(() => ImageProcessing.findProbe(bm, 0, 0, 0, "ml")).Message);
        Assert.Equal("Invalid operand format", Assert.Throws<Exception>(() => ImageProcessing.findProbe(bm, 0, 0, 0, "mxl")).Message);
        Assert.Equal("Invalid operand format", Assert.Throws<Exception>(() => ImageProcessing.findProbe2(bm, 0, 0, 0, "MLL")).Message);
    }

    [Fact]
    public void FindProbeByColourDistanceGivesMeanOfMatches()
    {
        Bitmap bm = Blank(10, 10, PixelFormat.Format32bppArgb);
        bm.SetPixel(2, 3, Marker);
        bm.SetPixel(6, 7, Color.FromArgb(210, 40, 25));
        bm.SetPixel(8, 8, Color.FromArgb(150, 30, 30));
        // (210, 40, 25) is close to the target colour while (150, 30, 30) is 70 off in red alone,
        // so only (2, 3) and (6, 7) count, and they average to (4, 5).
        Assert.Equal(new Point(4, 5), ImageProcessing.findProbe3(bm, 220, 30, 30, 30));
        Assert.Equal(new Point(4, 5), ImageProcessing.findProbe4(bm, 220, 30, 30, 30));
        Assert.Equal(new Point(4, 5), ImageProcessing.findProbe5(ref bm, 220, 30, 30, 30));
        // findProbe5 paints matched pixels yellow in the bitmap passed by reference; the unmatched
        // pixel keeps its colour.
        Assert.Equal(Color.Yellow.ToArgb(), bm.GetPixel(6, 7).ToArgb());
        Assert.Equal(Color.FromArgb(150, 30, 30).ToArgb(), bm.GetPixel(8, 8).ToArgb());
    }

    [Fact]
    public void GridAreaRefinementDropsStrayMatches()
    {
        Bitmap bm = MarkerWithStray(PixelFormat.Format32bppArgb);
        // A plain mean over the nine marker pixels and the stray at (80, 80) would give (26, 26);
        // both routines must return the marker's centre instead, and findProbe6 leaves the stray
        // unpainted.
        Assert.Equal(new Point(20, 20), ImageProcessing.findProbe6(ref bm, 220, 30, 30, 20, 20));
        Assert.Equal(Color.Yellow.ToArgb(), bm.GetPixel(20, 20).ToArgb());
        Assert.Equal(Marker.ToArgb(), bm.GetPixel(80, 80).ToArgb());

        Bitmap bm24 = MarkerWithStray(PixelFormat.Format24bppRgb);
        Assert.Equal(new Point(20, 20), ImageProcessing.findProbe7(ref bm24, 220, 30, 30, 20, 20));
    }
}
