namespace InstrumentDriverInterop.Ivi
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// One complex sample, laid out as the driver reads it: the real part, then the imaginary part.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct niFgenComplexF64
    {
        public double Real;
        public double Imaginary;
    }
}
