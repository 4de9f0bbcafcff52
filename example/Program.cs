/*
 * Runs one scan from the command line: reads the material's sound speed, starts the burst
 * generator and the oscilloscope on a form, then, for each frame image, finds the red marker, maps
 * it to a grid cell and stores several echo indices there. Afterwards both instruments stop, the
 * readings become a thickness map that is drawn and printed row by row, and the form stays open
 * until it is closed.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CG_Module;
using UT_Module;
using WebCam_Capture;

/// <summary>
/// Joins the scanner's parts: for each frame, finds the probe's red marker, maps it to a grid
/// cell and stores the echo delays measured there; then draws the thickness map.
/// Usage: Example.exe material frame.png [frame.png ...]
/// </summary>
static class Program
{
    const int MARKER_R = 255, MARKER_G = 0, MARKER_B = 0, MARKER_DISTANCE = 60;
    const int GRID_SIZE = 20;
    const int READINGS_PER_FRAME = 5;

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("Usage: Example.exe material frame.png [frame.png ...]");
            return 1;
        }
        double speed;
        try
        {
            speed = new MaterialSpd().getSpeed(args[0]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }

        myFgen fgen = new myFgen();
        fgen.Init();
        fgen.ConfigDefault();
        fgen.Start();

        Form form = new Form();
        form.Text = "Thickness scanner";
        Oscilloscope osc = new Oscilloscope();
        OutputWindow output = new OutputWindow();
        output.Top = osc.Height;
        form.ClientSize = new Size(osc.Width, osc.Height + output.Height);
        form.Controls.Add(osc);
        form.Controls.Add(output);
        form.Show();

        osc.Init();
        osc.ConfigDefault();
        osc.setSonicSpd(speed);
        osc.setDrawGraph(2, true);
        osc.setRedrawTime(50);
        osc.Start();

        GridObj grid = null;
        for (int f = 1; f < args.Length; f++)
        {
            Bitmap frame = new Bitmap(args[f]);
            // The grid is built once, from the first frame's size; later frames are mapped onto
            // that same grid.
            if (grid == null)
                grid = new GridObj(GRID_SIZE, frame.Width, frame.Height);
            Point probe = ImageProcessing.findProbe7(ref frame, MARKER_R, MARKER_G, MARKER_B, MARKER_DISTANCE, GRID_SIZE);
            Point cell = grid.findGrid(probe);
            int echo = 0;
            for (int n = 0; n < READINGS_PER_FRAME; n++)
            {
                // Each reading first pumps messages for about 120 ms, so the oscilloscope's timer
                // can acquire again.
                WaitForAcquisition();
                echo = osc.getCorr();
                // gridArray holds how many readings a cell already has: the post-increment writes
                // at that position and then grows it, so a cell seen in several frames keeps all
                // its readings in order.
                grid.signalArray[cell.Y, cell.X, grid.gridArray[cell.Y, cell.X]++] = echo;
            }
            Console.WriteLine("{0}: probe {1},{2} cell {3},{4} echo {5} thickness {6:0.0000} m", args[f], probe.X, probe.Y, cell.X, cell.Y, echo, osc.getThick());
        }
        osc.Stop();
        fgen.Stop();

        if (grid != null)
        {
            double[,] map = output.calThick(grid.signalArray, grid.gridArray, osc.getSonicSpd(), osc.getProbeDelay(), osc.sampling_rate);
            output.DrawChart(Color.Black, OutputWindow.COLORMAP_JET, map);
            for (int row = 0; row < map.GetLength(0); row++)
            {
                for (int col = 0; col < map.GetLength(1); col++)
                    Console.Write("{0,8:0.0000}", map[row, col]);
                Console.WriteLine();
            }
        }
        Application.Run(form);
        return 0;
    }

    // Lets the oscilloscope's timer fetch and draw a new frame.
    static void WaitForAcquisition()
    {
        DateTime end = DateTime.Now.AddMilliseconds(120);
        while (DateTime.Now < end)
        {
            // DoEvents runs the form's pending messages, timer ticks included, on this thread
            // during the wait; Sleep keeps the loop from spinning.
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
