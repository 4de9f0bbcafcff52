/*
 * Runs myFgen through init, default configuration, start and stop, then through its error paths.
 * After Stop, a Start must throw until Config supplies a new burst. Mismatched frequency and
 * duration arrays must raise Exception with a fixed message. Driver rejections, for a zero
 * duration or an empty resource name, must come back as ExternalException with the driver's text
 * and a negative code.
 */
using System;
using System.Runtime.InteropServices;
using WebCam_Capture;
using Xunit;

public class FgenTests
{
    [Fact]
    public void BurstIsConfiguredStartedAndStopped()
    {
        myFgen fgen = new myFgen();
        fgen.Init();
        fgen.ConfigDefault();
        fgen.Start();
        // Stop resets the device, so it holds no frequency list until Config runs again.
        fgen.Stop();
        Assert.Throws<ExternalException>(() => fgen.Start());
        fgen.Config("0", new double[] { 5e6, 0 }, new double[] { 3e-6, 192e-6 });
        fgen.Start();
    }

    [Fact]
    public void ConfigErrorsReachCaller()
    {
        myFgen fgen = new myFgen();
        fgen.Init("DAQ::1::INSTR");
        Assert.Equal("Array length unmatched", Assert.Throws<Exception>(() => fgen.Config("0", new double[] { 5e6 }, new double[] { 3e-6, 1e-6 })).Message);
        // ConfigDefault is expected to check the public duration array too, so shortening that
        // array alone makes it fail.
        fgen.duration = new double[] { 3e-6 };
        Assert.Equal("Array length unmatched", Assert.Throws<Exception>(() => fgen.ConfigDefault()).Message);
        ExternalException e = Assert.Throws<ExternalException>(() => fgen.Config("0", new double[] { 5e6 }, new double[] { 0 }));
        Assert.Contains("duration above 0", e.Message);
        Assert.True(e.ErrorCode < 0);
    }

    [Fact]
    public void OpenErrorReachesCaller()
    {
        ExternalException e = Assert.Throws<ExternalException>(() => new myFgen().Init(""));
        Assert.Contains("resource name", e.Message);
        Assert.True(e.ErrorCode < 0);
    }
}
