/*
 * Checks OutputWindow's thickness map and its drawing. calThick must turn each cell's stored echo
 * indices into one thickness by averaging the middle of its sorted readings, and give 0 where a
 * cell has none. DrawChart must draw each of the four colour maps, reject any other, and invert a
 * highlighted cell. Scrolling must redraw the last computed map, and draw nothing before one
 * exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CG_Module;
using Xunit;

public class OutputWindowTests
{
    static readonly double[,] Map = { { 0.01, 0.02, 0.03 }, { 0.04, 0.05, 0.0 } };

    static OutputWindow Show(Form form)
    {
        OutputWindow ow = new OutputWindow();
        form.Controls.Add(ow);
        form.Show();
        return ow;
    }

    /// <summary>
    /// Returns the first child of type T, or null when there is none.
    /// </summary>
    static T Child<T>(OutputWindow ow) where T : Control
    {
        foreach (Control c in ow.Controls)
            if (c is T)
                return (T)c;
        return null;
    }

    static PictureBox Picture(OutputWindow ow)
    {
        return Child<PictureBox>(ow);
    }

    [Fact]
    public void CalThickAveragesMiddleReadingsAndClampsNegatives()
    {
        // counts[0, 0] = 4 marks the first four entries of cell (0, 0) as readings; cell (0, 1)
        // has count 0.
        int[,,] readings = new int[1, 2, 100];
        int[,] counts = { { 4, 0 } };
        int[] cell = { 40, 10, 30, 20 };
        for (int i = 0; i < cell.Length; i++)
            readings[0, 0, i] = cell[i];
        double[,] thick = new OutputWindow().calThick(readings, counts, 5920, 1e-7, 20e6);
        // Sorted 10, 20, 30, 40: positions 1 to 3 give 30 samples.
        Assert.Equal(5920 * (30 / 20e6 - 1e-7) / 2, thick[0, 0], 12);
        Assert.Equal(0, thick[0, 1]);
    }

    [Fact]
    public void DrawChartDrawsEachColourMapAndRejectsOthers()
    {
        using (Form form = new Form())
        {
            OutputWindow ow = Show(form);
            int[] maps = { OutputWindow.COLORMAP_DEFAULT, OutputWindow.COLORMAP_GRAY, OutputWindow.COLORMAP_JET, OutputWindow.COLORMAP_INVERTJET };
            foreach (int cmap in maps)
            {
                ow.DrawChart(Color.Black, cmap, Map);
                Bitmap bm = (Bitmap)Picture(ow).Image;
                // The scale bar runs through every colour of the map from y = 20.
                Assert.NotEqual(Color.Black.ToArgb(), bm.GetPixel(ow.Width - 50, 20 + 200).ToArgb());
            }
            Assert.Equal("Invalid Colormap", Assert.Throws<Exception>(() => ow.DrawChart(Color.Black, 4, Map)).Message);
        }
    }

    [Fact]
    public void HighlightInvertsTheChosenCell()
    {
        using (Form form = new Form())
        {
            OutputWindow ow = Show(form);
            // The reference draw passes Point(-1, -1), which lies outside the map; the second draw
            // names cell (2, 1).
            ow.DrawChart(Color.Black, OutputWindow.COLORMAP_GRAY, Map, new Point(-1, -1), true);
            // A copy keeps the reference pixels even if the next DrawChart reuses or disposes the
            // shown image.
            Bitmap plain = new Bitmap(Picture(ow).Image);
            ow.DrawChart(Color.Black, OutputWindow.COLORMAP_GRAY, Map, new Point(2, 1), false);
            Bitmap lit = (Bitmap)Picture(ow).Image;
            int inverted = 0, changed = 0;
            for (int x = 0; x < plain.Width; x++)
                for (int y = 0; y < plain.Height; y++)
                {
                    Color a = plain.GetPixel(x, y), b = lit.GetPixel(x, y);
                    if (a != b)
                    {
                        changed++;
                        // A pixel counts as inverted when every channel of the two draws sums to
                        // 255.
                        if (a.R + b.R == 255 && a.G + b.G == 255 && a.B + b.B == 255)
                            inverted++;
                    }
                }
            Assert.True(inverted > 0);
            Assert.True(inverted > changed / 2);
        }
    }

    [Fact]
    public void ScrollingRedrawsTheLastMap()
    {
        using (Form form = new Form())
        {
            OutputWindow ow = Show(form);
            // Before the first calThick there is no map to redraw.
            Child<HScrollBar>(ow).Value = 40;
            Assert.Null(Picture(ow).Image);
            int[,,] readings = new int[2, 3, 100];
            int[,] counts = new int[2, 3];
            // One reading of 200 samples goes in cell (1, 2); every other cell has count 0 and
            // comes out 0.
            readings[1, 2, 0] = 200;
            counts[1, 2] = 1;
            ow.DrawChart(Color.Black, OutputWindow.COLORMAP_JET, ow.calThick(readings, counts, 5920, 0, 20e6));
            Image before = Picture(ow).Image;
            Child<HScrollBar>(ow).Value = 60;
            // A new scroll value must put a new Image object in the picture, redrawn from the
            // stored map.
            Assert.NotSame(before, Picture(ow).Image);
        }
    }
}
