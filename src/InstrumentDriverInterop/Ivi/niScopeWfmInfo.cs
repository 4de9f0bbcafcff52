namespace InstrumentDriverInterop.Ivi
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Per-record information that FetchBinary8 writes: Gain is the volts of one binary count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct niScopeWfmInfo
    {
        public double Gain;
    }
}
