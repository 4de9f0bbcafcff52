/*
 * Drives the Oscilloscope control on a shown form as the program does, pumping messages until its
 * timer has produced new images, then checks what it drew and computed. Covered are the grid, the
 * traces and the correlation peak, argument checks, the echo index and thickness for a delay set
 * through NISCOPE_STUB_ECHO, frequency readings, the volt scaling of both channels, the per-tick
 * text file, and driver errors.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using InstrumentDriverInterop.Ivi;
using UT_Module;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OscilloscopeTests
{
    // Puts the control on a form and starts it as a caller does, then pumps the message loop
    // until the timer has drawn a frame.
    static Oscilloscope StartScope(Form form)
    {
        Oscilloscope osc = new Oscilloscope();
        form.Controls.Add(osc);
        form.Show();
        osc.Init();
        osc.ConfigDefault();
        osc.setRedrawTime(10);
        osc.Start();
        // Waiting for one new image means at least one tick has run before any result is read.
        Pump(osc, 1);
        return osc;
    }

    static PictureBox Picture(Oscilloscope osc)
    {
        // The control's first child is the PictureBox it draws into.
        return (PictureBox)osc.Controls[0];
    }

    // Waits for the given number of new frames.
    static void Pump(Oscilloscope osc, int frames)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        Image last = Picture(osc).Image;
        while (frames > 0 && DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(5);
            // A frame counts when the PictureBox holds a different Image object, so each tick must
            // assign a new image; after 10 s the loop gives up and the assertion fails instead of
            // hanging.
            if (Picture(osc).Image != last)
            {
                last = Picture(osc).Image;
                frames--;
            }
        }
        Assert.Equal(0, frames);
    }

    [Fact]
    public void EachTickDrawsGridTracesAndCorrelationPeak()
    {
        using (Form form = new Form())
        {
            Oscilloscope osc = StartScope(form);
            // The peak is kept with the correlation trace off as well.
            Assert.Equal(200, osc.getMaxCorr());
            osc.setDrawGraph(2, true);
            Pump(osc, 1);
            Bitmap bm = (Bitmap)Picture(osc).Image;
            Assert.Equal(Color.Green.ToArgb(), bm.GetPixel(0, 10).ToArgb());
            int peak = osc.getMaxCorr();
            // 200 samples at 20 MS/s is 10 us, the same echo delay that ReadSignal's test expects
            // on channel 0.
            Assert.Equal(200, peak);
            Assert.Equal(Color.Lime.ToArgb(), bm.GetPixel(peak, 10).ToArgb());
            bool red = false, blue = false, silver = false;
            for (int x = 0; x < bm.Width; x++)
                for (int y = 0; y < bm.Height; y++)
                {
                    int c = bm.GetPixel(x, y).ToArgb();
                    red |= c == Color.Red.ToArgb();
                    blue |= c == Color.Blue.ToArgb();
                    silver |= c == Color.Silver.ToArgb();
                }
            Assert.True(red && blue && silver);

            osc.Stop();
            Image stopped = Picture(osc).Image;
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // 200 ms of pumping after Stop must leave the same Image object in place, showing that
            // no tick drew again.
            Assert.Same(stopped, Picture(osc).Image);
        }
    }

    [Fact]
    public void BadChannelOrItemThrows()
    {
        Oscilloscope osc = new Oscilloscope();
        Assert.Equal("Invalid channel", Assert.Throws<Exception>(() => osc.setScale(2, 1)).Message);
        Assert.Equal("Invalid channel", Assert.Throws<Exception>(() => osc.getScale(-1)).Message);
        Assert.Equal("Invalid item number", Assert.Throws<Exception>(() => osc.setDrawGraph(4, true)).Message);
        Assert.Equal("Invalid item number", Assert.Throws<Exception>(() => osc.getDrawGraph(-1)).Message);
    }

    [Fact]
    public void EchoDelayGivesIndexAndThickness()
    {
        Environment.SetEnvironmentVariable("NISCOPE_STUB_ECHO", "5e-6");
        try
        {
            using (Form form = new Form())
            {
                Oscilloscope osc = StartScope(form);
                osc.setDrawGraph(2, true);
                osc.setSonicSpd(5920);
                Pump(osc, 1);
                // 5 us at 20 MS/s is 100 samples.
                Assert.Equal(100, osc.getCorr());
                Assert.Equal(100, osc.getMaxCorr());
                // For a zero probe delay this is 5920 * 5e-6 / 2 = 0.0148 m.
                Assert.Equal(5920 * (100 / 20e6 - osc.getProbeDelay()) / 2, osc.getThick(), 12);

                osc.CorrThreshold = 1e9;
                Assert.Equal(0, osc.getCorr());
                // Index 0 turns the formula above into -5920 * delay / 2, which is never positive,
                // so the expected thickness is 0.
                Assert.Equal(0, osc.getThick());
                osc.Stop();
            }
        }
        finally
        {
            // Cleared in finally, so a failed assertion does not leave the delay set for later
            // tests.
            Environment.SetEnvironmentVariable("NISCOPE_STUB_ECHO", null);
        }
    }

    [Fact]
    public void ReadFrequencyMeasuresEachChannel()
    {
        // No form or Start is used: ReadFrequency needs only an initialised, configured session.
        Oscilloscope osc = new Oscilloscope();
        osc.Init();
        osc.ConfigDefault();
        // One sample period's error over the 14 periods of the burst.
        double tolerance = 5e6 / (14 * 4);
        // A 5 MHz period is 4 samples at 20 MS/s, so the tolerance comes to about 89 kHz.
        Assert.Equal(5e6, osc.ReadFrequency(0), tolerance);
        Assert.Equal(5e6, osc.ReadFrequency(1), tolerance);
    }

    [Fact]
    public void ReadSignalGivesBothChannelsInVolts()
    {
        using (Form form = new Form())
        {
            Oscilloscope osc = StartScope(form);
            osc.Stop();
            double[] chan0 = new double[osc.numOfSamples];
            double[] chan1 = new double[osc.numOfSamples];
            niScopeWfmInfo[] info = new niScopeWfmInfo[osc.numOfSamples * 2];
            osc.ReadSignal(chan0, chan1, info);
            // One gain step is the range spread over the 256 codes of a signed byte, matching the
            // 8-bit samples that FetchBinary8 returns.
            double gain = osc.range / 256;
            Assert.Equal(gain, info[0].Gain);
            Assert.Equal(gain, info[1].Gain);
            // Channel 1 carries the 2 V burst from sample 0; channel 0 the 1 V echo from 10 us.
            Assert.Equal(2, chan1[1], 1);
            Assert.Equal(-2, chan1[3], 1);
            Assert.Equal(0, chan1[100]);
            // Sample 200 is 10 us at 20 MS/s, so the echo shows at 201 while sample 1 is still 0.
            Assert.Equal(0, chan0[1]);
            Assert.Equal(1, chan0[201], 1);
        }
    }

    [Fact]
    public void WriteFileHoldsOneBlockPerTick()
    {
        string file = Path.GetTempFileName();
        using (Form form = new Form())
        {
            Oscilloscope osc = StartScope(form);
            osc.writeFileStart(file);
            Pump(osc, 2);
            osc.Stop();
            osc.writeFileStop();
            string[] lines = File.ReadAllLines(file);
            // Each tick writes a header, numOfSamples rows of three values and a blank line, so
            // one block is numOfSamples + 2 lines.
            int block = osc.numOfSamples + 2;
            // More than two ticks may land before Stop, so only a lower bound and whole blocks are
            // checked.
            Assert.True(lines.Length >= 2 * block);
            Assert.Equal(0, lines.Length % block);
            for (int b = 0; b < lines.Length; b += block)
            {
                Assert.Equal("Channel 0,Channel 1,Correlation", lines[b]);
                Assert.Equal(3, lines[b + 1].Split(',').Length);
                Assert.Equal("", lines[b + block - 1]);
            }
        }
        File.Delete(file);
    }

    [Fact]
    public void DriverErrorReachesCaller()
    {
        ExternalException e = Assert.Throws<ExternalException>(() => new Oscilloscope().Init(""));
        Assert.Contains("resource name", e.Message);
        Assert.True(e.ErrorCode < 0);
    }
}
