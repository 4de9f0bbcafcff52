/*
 * Drives a function generator through the niFgen instrument driver to output a sine frequency
 * list, in which each frequency is held for its matching duration. Call Init first, then set amp,
 * offset and phase if needed. Next call Config or ConfigDefault, then Start; Stop resets the
 * instrument.
 */
using System;
using InstrumentDriverInterop.Ivi;
using InstrumentDriverInterop;

namespace WebCam_Capture
{
    public class myFgen
    {
        const int NIFGEN_VAL_OUTPUT_FREQLIS = 101;
        const int WAVFRM_SINE = 1;

        const String CHAN_0 = "0";
        const String CHAN_1 = "1";

        niFgen my_niFgen;
        int freq_lis_handle;
        /// <summary>
        /// The default list is 5e6 Hz for 3e-6 s, then 0 Hz for 192e-6 s. freq_lis and duration
        /// must keep the same length.
        /// </summary>
        public double[] freq_lis = new double[] { 5e6, 0 };
        public double[] duration = new double[] { 3e-6, 192e-6 };
        public double amp = 10;
        public double offset = 0;
        public double phase = 0;
        public void Init(String resourceName)
        {

            my_niFgen = new niFgen(resourceName, true, false);
        }

        public void Init()
        {

            my_niFgen = new niFgen("DAQ::1::INSTR", true, false);
        }

        public void Config(string channel, double[] f, double[] d)
        {
            if (f.Length != d.Length) throw new Exception("Array length unmatched");
            my_niFgen.ConfigureOutputMode(NIFGEN_VAL_OUTPUT_FREQLIS);
            // The driver's list handle is stored in freq_lis_handle and passed to
            // ConfigureFreqList; amp, offset and phase are read at this call.
            my_niFgen.CreateFreqList(WAVFRM_SINE, f.Length, f, d, out freq_lis_handle);
            my_niFgen.ConfigureFreqList(channel, freq_lis_handle, amp, offset, phase);
        }

        public void Config(string channel)
        {
            if (freq_lis.Length != duration.Length) throw new Exception("Array length unmatched");
            my_niFgen.ConfigureOutputMode(NIFGEN_VAL_OUTPUT_FREQLIS);
            my_niFgen.CreateFreqList(WAVFRM_SINE, freq_lis.Length, freq_lis, duration, out freq_lis_handle);
            my_niFgen.ConfigureFreqList(channel, freq_lis_handle, amp, offset, phase);


        }

        public void ConfigDefault()
        {
           // Uses the field lists on channel "0".
           Config(CHAN_0);
        }

        public void Start()
        {
            my_niFgen.InitiateGeneration();
        }

        public void Stop()
        {
            my_niFgen.reset();
        }

        /// <summary>
        /// Returns the first entry of the duration field, not a duration passed to the array
        /// overload of Config.
        /// </summary>
        public double getActiveDuration()
        {
            return duration[0];
        }
    }
}
