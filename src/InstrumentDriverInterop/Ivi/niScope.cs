/*
 * Holds one native digitizer session for the object's lifetime: the constructor opens it and
 * stores the handle, the wrappers configure channels, trigger and timing, start an acquisition and
 * read results through it, and Dispose or the finalizer closes it. A wrapper returns the status
 * only when it is not negative, so callers see zero or a warning code. Failures surface as
 * exceptions that ThrowError builds from the driver's own error text. Bool arguments reach the
 * driver as 1 or 0 through Convert.ToUInt16.
 */
namespace InstrumentDriverInterop.Ivi
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Wraps one digitizer session. Each public method passes _handle to the native entry point of
    /// the same name and hands the status to TestForError, so a negative status surfaces as
    /// ExternalException.
    /// </summary>
    public class niScope : System.IDisposable
    {
        private IntPtr _handle;
        /// <summary>
        /// Starts true so that if init throws in the constructor, the finalizer's Dispose(false)
        /// skips close for a session that never opened; it turns false only once init has
        /// succeeded.
        /// </summary>
        private bool _disposed = true;

        /// <summary>
        /// Runs only for a session that was never disposed, and closes the native handle from the
        /// finalizer thread.
        /// </summary>
        ~niScope()
        {
            Dispose(false);
        }

        public niScope (string Resource_Name, bool ID_Query, bool Reset_Device)
        {
            // init writes the new session into _handle; a negative status throws before _disposed
            // is cleared, leaving nothing to close.
            int            error = PInvoke.init(Resource_Name,Convert.ToUInt16(ID_Query),Convert.ToUInt16(Reset_Device),out _handle);
            PInvoke.TestForError(_handle, error);
            _disposed = false;
        }

        public int reset()
        {
            int             error = PInvoke.reset(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureChannel(string Channel_List, double Range, double Offset, int Coupling, double Probe_Attenuation, bool Enabled)
        {
            int             error = PInvoke.ConfigureChannel(_handle,Channel_List,Range,Offset,Coupling,Probe_Attenuation,Convert.ToUInt16(Enabled));
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureAcquisitionType(int Acquisition_Type)
        {
            int             error = PInvoke.ConfigureAcquisitionType(_handle,Acquisition_Type);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureEdgeTriggerSource(string Trigger_Source, double Level, int Slope)
        {
            int             error = PInvoke.ConfigureEdgeTriggerSource(_handle,Trigger_Source,Level,Slope);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureHorizontalTiming(double Sample_Rate, int Num_Pts, double Ref_Position, int Num_Records, bool Enforce_Realtime)
        {
            int             error = PInvoke.ConfigureHorizontalTiming(_handle,Sample_Rate,Num_Pts,Ref_Position,Num_Records,Convert.ToUInt16(Enforce_Realtime));
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int InitiateAcquisition()
        {
            int             error = PInvoke.InitiateAcquisition(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Result must hold one value for each channel in Channel_List.
        /// </summary>
        public int ReadMeasurement(string Channel_List, double Timeout, int Measurement, double[] Result)
        {
            int             error = PInvoke.ReadMeasurement(_handle,Channel_List,Timeout,Measurement,Result);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The records of Channel_List follow one another in Waveform, Num_Samples each, and Info
        /// gets one entry per record.
        /// </summary>
        public int FetchBinary8(string Channel_List, double Timeout, int Num_Samples, sbyte[] Waveform, niScopeWfmInfo[] Info)
        {
            int             error = PInvoke.FetchBinary8(_handle,Channel_List,Timeout,Num_Samples,Waveform,Info);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

		/// <summary>
		/// Closes the session now and suppresses finalization, so close runs only once.
		/// </summary>
		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes close run at most once: a second Dispose, or a finalizer after
            // Dispose, finds _disposed true; zeroing the handle means later calls pass a zero
            // handle instead of the closed one.
            if (!_disposed)
            {
                PInvoke.close(_handle);
                _handle = IntPtr.Zero;
            }
            _disposed = true;
        }

        /// <summary>
        /// Raw entry points into niScope_32.dll, marshalled as in niFgen.
        /// </summary>
        private class PInvoke
        {
            /// <summary>
            /// init returns the session through its out IntPtr; every other entry point takes that
            /// handle as its first argument.
            /// </summary>
            [DllImport ("niScope_32.dll", EntryPoint = "niScope_init", CallingConvention = CallingConvention.StdCall)]
            public static extern int init(string Resource_Name,UInt16 ID_Query,UInt16 Reset_Device,out IntPtr Instrument_Handle);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_reset", CallingConvention = CallingConvention.StdCall)]
            public static extern int reset(IntPtr Instrument_Handle);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_ConfigureChannel", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureChannel(IntPtr Instrument_Handle,string Channel_List,double Range,double Offset,int Coupling,double Probe_Attenuation,UInt16 Enabled);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_ConfigureAcquisitionType", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureAcquisitionType(IntPtr Instrument_Handle,int Acquisition_Type);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_ConfigureEdgeTriggerSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureEdgeTriggerSource(IntPtr Instrument_Handle,string Trigger_Source,double Level,int Slope);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_ConfigureHorizontalTiming", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureHorizontalTiming(IntPtr Instrument_Handle,double Sample_Rate,int Num_Pts,double Ref_Position,int Num_Records,UInt16 Enforce_Realtime);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_InitiateAcquisition", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitiateAcquisition(IntPtr Instrument_Handle);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_ReadMeasurement", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadMeasurement(IntPtr Instrument_Handle,string Channel_List,double Timeout,int Measurement,double[] Result);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_FetchBinary8", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchBinary8(IntPtr Instrument_Handle,string Channel_List,double Timeout,int Num_Samples,sbyte[] Waveform,niScopeWfmInfo[] Info);

            [DllImport ("niScope_32.dll", EntryPoint = "niScope_close", CallingConvention = CallingConvention.StdCall)]
            public static extern int close(IntPtr Instrument_Handle);

            [DllImport("niScope_32.dll", EntryPoint = "niScope_GetError", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetError(IntPtr vi, out int errorCode, int errorDescriptionBufferSize, StringBuilder errorDescription);

            public static int TestForError(IntPtr handle, int status)
            {
                // Only negative statuses are errors; zero and positive warnings pass through
                // unchanged.
                if (status < 0)
                    PInvoke.ThrowError(handle, status);
                return status;
            }

            /// <summary>
            /// Never returns: every path ends in the throw.
            /// </summary>
            public static int ThrowError(IntPtr handle, int code)
            {
                int status;
                // The first call, with size 0 and a null buffer, only asks for the description's
                // length; if it returns a negative value the text stays empty, but the exception
                // is still thrown.
                int size = GetError(handle, out status, 0, null);
                StringBuilder errorDescription = new StringBuilder();
                if (size >= 0)
                {
                    // The buffer is grown to the reported length before the second call writes the
                    // text into it.
                    errorDescription.Capacity = size;
                    GetError(handle, out status, size, errorDescription);
                }
                // The exception's ErrorCode is the status passed in by the wrapper, not the code
                // GetError wrote into status.
                throw new System.Runtime.InteropServices.ExternalException(errorDescription.ToString(), code);
            }
        }
    }
}
