using System;

namespace UT_Module
{
    /// <summary>
    /// Finds the echo in a received record by correlating it with the transmitted burst, and turns
    /// the echo's delay into a thickness.
    /// </summary>
    public class WaveFormAnalyzer
    {
        public double Sampling_Rate;
        /// <summary>
        /// The burst window: how many reference samples calCorrelation uses.
        /// </summary>
        public int Samples;
        /// <summary>
        /// Sound speed of the material in m/s.
        /// </summary>
        public double Sonic_Speed;
        /// <summary>
        /// Delay of the probe itself in seconds, taken off every echo's time; 0 unless set.
        /// </summary>
        public double Probe_Delay_Time;

        /// <summary>
        /// corr[i] is the sum of reference[k] * signal[i + k] over the first samples values of
        /// reference, leaving out the terms past the end of signal.
        /// </summary>
        public void calCorrelation(double[] reference, double[] signal, double[] corr, int samples)
        {
            for (int i = 0; i < corr.Length; i++)
            {
                double sum = 0;
                for (int k = 0; k < samples && i + k < signal.Length; k++)
                {
                    sum += reference[k] * signal[i + k];
                }
                corr[i] = sum;
            }
        }

        /// <summary>
        /// Returns the index of the largest |corr|, the echo's delay in samples, or 0 when that
        /// value is below threshold (no echo).
        /// </summary>
        public int getCorr(double[] corr, double threshold)
        {
            int maxIndex = 0;
            for (int i = 1; i < corr.Length; i++)
            {
                if (Math.Abs(corr[i]) > Math.Abs(corr[maxIndex]))
                {
                    maxIndex = i;
                }
            }
            if (Math.Abs(corr[maxIndex]) < threshold)
            {
                return 0;
            }
            return maxIndex;
        }

        /// <summary>
        /// Thickness in metres from the echo's delay: the time less the probe delay is the round
        /// trip, so it is halved. A negative result is clamped to zero.
        /// </summary>
        public double calThick(double[] corr, double threshold, out int maxCorr)
        {
            maxCorr = getCorr(corr, threshold);
            double thick = Sonic_Speed * (maxCorr / Sampling_Rate - Probe_Delay_Time) / 2.0;
            if (thick < 0)
            {
                thick = 0;
            }
            return thick;
        }

        public double calThick(double[] corr, double threshold)
        {
            int maxCorr;
            return calThick(corr, threshold, out maxCorr);
        }
    }
}
