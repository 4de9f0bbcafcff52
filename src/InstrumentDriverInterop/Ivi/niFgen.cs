/*
 * Wraps the native niFgen_32.dll waveform-generator driver in a disposable class that owns one
 * session handle. A constructor opens the session through one of three native init calls and
 * stores the handle in _handle. Each wrapper then passes that handle first to its native function
 * and hands the returned status to TestForError; the status is returned only if it is not
 * negative. Negative statuses become an ExternalException built by ThrowError from the text
 * GetError returns. Typed Get/Set methods reach driver attributes by numeric ID, and Dispose or
 * the finalizer closes the session at most once, guarded by _disposed.
 */
namespace InstrumentDriverInterop.Ivi
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Holds exactly one native session for its lifetime; IDisposable and the finalizer both route
    /// to Dispose(bool), so the handle reaches niFgen_close whether the caller disposes or the
    /// collector finalizes.
    /// </summary>
    public class niFgen : System.IDisposable
    {
        /// <summary>
        /// Session handle written by the native init call's out parameter and passed as the first
        /// argument of every PInvoke call; set to IntPtr.Zero after Dispose has closed it.
        /// </summary>
        private IntPtr _handle;
        /// <summary>
        /// Starts true so that an object whose constructor threw is treated as already closed; each
        /// constructor clears it only after TestForError has accepted the init status.
        /// </summary>
        private bool _disposed = true;

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose calls GC.SuppressFinalize; it
        /// takes the same close path as explicit disposal, with disposing set to false.
        /// </summary>
        ~niFgen()
        {
            Dispose(false);
        }

        /// <summary>
        /// Opens a session through niFgen_init; the two bools are converted to UInt16 values of 1
        /// for true and 0 for false because the native signature takes 16-bit flags, not a managed
        /// bool.
        /// </summary>
        public niFgen (string Resource_Name, bool ID_Query, bool Reset_Device)
        {
            // The out argument writes straight into _handle, so the field holds whatever the
            // driver returned before the status is checked on the next line.
            int            error = PInvoke.init(Resource_Name,Convert.ToUInt16(ID_Query),Convert.ToUInt16(Reset_Device),out _handle);
            // A negative status throws here, before _disposed is cleared, so the finalizer of this
            // half-built object skips close; zero or a positive status falls through.
            PInvoke.TestForError(_handle, error);
            // Reached only when init did not fail, which arms Dispose(bool) to close this handle
            // later.
            _disposed = false;
        }

        /// <summary>
        /// Same sequence as the three-argument constructor, but calls niFgen_InitWithOptions and
        /// adds Option_String, which is marshaled as an ANSI C string and passed through unchanged.
        /// </summary>
        public niFgen(string Resource_Name, bool ID_Query, bool Reset_Device, string Option_String)
        {
            int            error = PInvoke.InitWithOptions(Resource_Name,Convert.ToUInt16(ID_Query),Convert.ToUInt16(Reset_Device),Option_String,out _handle);
            // As in the other constructors, an exception here leaves _disposed true, so no close
            // is attempted for this instance.
            PInvoke.TestForError(_handle, error);
            _disposed = false;
        }

        /// <summary>
        /// Opens the session through niFgen_InitExtCal with a password in place of the ID-query and
        /// reset flags; the resulting handle is stored, checked and later closed exactly as for the
        /// other constructors.
        /// </summary>
        public niFgen(string Resource_Name, string Password)
        {
            int            error = PInvoke.InitExtCal(Resource_Name,Password,out _handle);
            PInvoke.TestForError(_handle, error);
            _disposed = false;
        }

        /// <summary>
        /// Pattern shared by every status-returning wrapper below: call the native function with
        /// _handle first, pass its status to TestForError, and return it. Because negative values
        /// throw, callers only ever receive zero or a positive code.
        /// </summary>
        public int Commit()
        {
            int             error = PInvoke.Commit(_handle);
            PInvoke.TestForError(_handle, error);
            // Returning the status lets a caller still look at positive codes, which TestForError
            // lets through without raising anything.
            return (error);
        }

        /// <summary>
        /// Forwards only the session handle; the other handle-only calls below, such as
        /// InitiateGeneration, AbortGeneration and ClearArbMemory, follow the same form.
        /// </summary>
        public int reset()
        {
            int             error = PInvoke.reset(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Channel_Name travels as an ANSI string and Operation_Mode as a raw int; no range or name
        /// check happens in this wrapper, so any rejection comes only from the native status.
        /// </summary>
        public int ConfigureOperationMode(string Channel_Name, int Operation_Mode)
        {
            int             error = PInvoke.ConfigureOperationMode(_handle,Channel_Name,Operation_Mode);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Session-wide setting: unlike the channel-based configure calls around it, no channel
        /// string is passed, only the int mode.
        /// </summary>
        public int ConfigureOutputMode(int Output_Mode)
        {
            int             error = PInvoke.ConfigureOutputMode(_handle,Output_Mode);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Enabled becomes a UInt16 of 1 or 0 to match the native 16-bit flag parameter.
        /// </summary>
        public int ConfigureOutputEnabled(string Channel_Name, bool Enabled)
        {
            int             error = PInvoke.ConfigureOutputEnabled(_handle,Channel_Name,Convert.ToUInt16(Enabled));
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Impedance goes to the driver as a double with no validation here; whatever the driver
        /// decides is reported only through the status that TestForError checks.
        /// </summary>
        public int ConfigureOutputImpedance(string Channel_Name, double Impedance)
        {
            int             error = PInvoke.ConfigureOutputImpedance(_handle,Channel_Name,Impedance);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The analog filter, digital filter and digital patterning methods come in Enable/Disable
        /// pairs that take just a channel string; enabling the analog filter is the only one that
        /// also sends a value, the correction frequency as a double.
        /// </summary>
        public int EnableAnalogFilter(string Channel_Name, double Filter_Correction_Frequency)
        {
            int             error = PInvoke.EnableAnalogFilter(_handle,Channel_Name,Filter_Correction_Frequency);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes only the channel, so the correction frequency passed to EnableAnalogFilter is not
        /// repeated here.
        /// </summary>
        public int DisableAnalogFilter(string Channel_Name)
        {
            int             error = PInvoke.DisableAnalogFilter(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int EnableDigitalFilter(string Channel_Name)
        {
            int             error = PInvoke.EnableDigitalFilter(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int DisableDigitalFilter(string Channel_Name)
        {
            int             error = PInvoke.DisableDigitalFilter(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int EnableDigitalPatterning(string Channel_Name)
        {
            int             error = PInvoke.EnableDigitalPatterning(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int DisableDigitalPatterning(string Channel_Name)
        {
            int             error = PInvoke.DisableDigitalPatterning(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Sends the waveform selector, amplitude, DC offset, frequency and start phase in one
        /// native call; Waveform is an int whose meaning belongs to the driver, and the doubles
        /// must stay in this order to match the PInvoke declaration.
        /// </summary>
        public int ConfigureStandardWaveform(string Channel_Name, int Waveform, double Amplitude, double DC_Offset, double Frequency, double Start_Phase)
        {
            int             error = PInvoke.ConfigureStandardWaveform(_handle,Channel_Name,Waveform,Amplitude,DC_Offset,Frequency,Start_Phase);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Waveform_Size is passed separately and is not compared with Waveform_Data_Array.Length,
        /// so it must not exceed the number of doubles supplied; the double array is pinned and
        /// passed as a pointer for the duration of the call.
        /// </summary>
        public int DefineUserStandardWaveform(string Channel_Name, int Waveform_Size, double[] Waveform_Data_Array)
        {
            int             error = PInvoke.DefineUserStandardWaveform(_handle,Channel_Name,Waveform_Size,Waveform_Data_Array);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes only the channel; no size or data is needed to undo DefineUserStandardWaveform.
        /// </summary>
        public int ClearUserStandardWaveform(string Channel_Name)
        {
            int             error = PInvoke.ClearUserStandardWaveform(_handle,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Frequency and amplitude each have their own single-value call here, while
        /// ConfigureStandardWaveform sets both together with the other shape parameters.
        /// </summary>
        public int ConfigureFrequency(string Channel_Name, double Frequency)
        {
            int             error = PInvoke.ConfigureFrequency(_handle,Channel_Name,Frequency);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureAmplitude(string Channel_Name, double Amplitude)
        {
            int             error = PInvoke.ConfigureAmplitude(_handle,Channel_Name,Amplitude);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Frequency_Array and Duration_Array are both passed with the single count
        /// Frequency_List_Length, so each needs at least that many elements; for example a length
        /// of 3 hands the driver the first three frequencies and the first three durations. The int
        /// written to Frequency_List_Handle is what ConfigureFreqList and ClearFreqList accept.
        /// </summary>
        public int CreateFreqList(int Waveform, int Frequency_List_Length, double[] Frequency_Array, double[] Duration_Array, out int Frequency_List_Handle)
        {
            int             error = PInvoke.CreateFreqList(_handle,Waveform,Frequency_List_Length,Frequency_Array,Duration_Array,out Frequency_List_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes a Frequency_List_Handle obtained from CreateFreqList and applies it to the channel
        /// together with amplitude, DC offset and start phase in one call.
        /// </summary>
        public int ConfigureFreqList(string Channel_Name, int Frequency_List_Handle, double Amplitude, double DC_Offset, double Start_Phase)
        {
            int             error = PInvoke.ConfigureFreqList(_handle,Channel_Name,Frequency_List_Handle,Amplitude,DC_Offset,Start_Phase);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Passes back a handle from CreateFreqList; the wrapper keeps no record of issued handles,
        /// so tracking which ones are still live is left to the caller.
        /// </summary>
        public int ClearFreqList(int Frequency_List_Handle)
        {
            int             error = PInvoke.ClearFreqList(_handle,Frequency_List_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Six limits come back through out parameters filled by one native call, three ints
        /// followed by three doubles; the order must keep matching the PInvoke declaration because
        /// marshaling is purely positional.
        /// </summary>
        public int QueryFreqListCapabilities(out int Maximum_Number_Of_Freq_Lists, out int Minimum_Frequency_List_Length, out int Maximum_Frequency_List_Length, out double Minimum_Frequency_List_Duration, out double Maximum_Frequency_List_Duration, out double Frequency_List_Duration_Quantum)
        {
            int             error = PInvoke.QueryFreqListCapabilities(_handle,out Maximum_Number_Of_Freq_Lists,out Minimum_Frequency_List_Length,out Maximum_Frequency_List_Length,out Minimum_Frequency_List_Duration,out Maximum_Frequency_List_Duration,out Frequency_List_Duration_Quantum);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Gain applies to a named channel, while ConfigureSampleRate below is session-wide and
        /// takes no channel.
        /// </summary>
        public int ConfigureGain(string Channel_Name, double Gain)
        {
            int             error = PInvoke.ConfigureGain(_handle,Channel_Name,Gain);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureSampleRate(double Sample_Rate)
        {
            int             error = PInvoke.ConfigureSampleRate(_handle,Sample_Rate);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Returns four int limits through out parameters in a single call; like the other Query
        /// methods it changes nothing on the session, only reads.
        /// </summary>
        public int QueryArbWfmCapabilities(out int Maximum_Number_of_Waveforms, out int Waveform_Quantum, out int Minimum_Waveform_Size, out int Maximum_Waveform_Size)
        {
            int             error = PInvoke.QueryArbWfmCapabilities(_handle,out Maximum_Number_of_Waveforms,out Waveform_Quantum,out Minimum_Waveform_Size,out Maximum_Waveform_Size);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Uploads double samples and writes a new int handle; that handle is the value
        /// ConfigureArbWaveform, CreateArbSequence, the Write methods and ClearArbWaveform take as
        /// their waveform handle. Waveform_Size must not exceed the array length, as it is not
        /// checked here.
        /// </summary>
        public int CreateWaveformF64(string Channel_Name, int Waveform_Size, double[] Waveform_Data_Array, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformF64(_handle,Channel_Name,Waveform_Size,Waveform_Data_Array,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Same flow as CreateWaveformF64 but with 16-bit short samples; the array is pinned during
        /// the call and Waveform_Size again bounds how many elements are sent.
        /// </summary>
        public int CreateWaveformI16(string Channel_Name, int Waveform_Size, short[] Waveform_Data_Array, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformI16(_handle,Channel_Name,Waveform_Size,Waveform_Data_Array,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Same flow as CreateWaveformF64 with an array of niFgenComplexF64 elements; the count
        /// travels separately as Number_of_Samples.
        /// </summary>
        public int CreateWaveformComplexF64(string Channel_Name, int Number_of_Samples, niFgenComplexF64[] Waveform_Data_Array, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformComplexF64(_handle,Channel_Name,Number_of_Samples,Waveform_Data_Array,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The wrapper passes only the file path, as an ANSI string, so reading the file happens
        /// inside the native call; Byte_Order is an int selector forwarded unchanged.
        /// </summary>
        public int CreateWaveformFromFileI16(string Channel_Name, string FileName, int Byte_Order, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformFromFileI16(_handle,Channel_Name,FileName,Byte_Order,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Identical argument list to CreateWaveformFromFileI16; only the native entry point
        /// differs, so the two can be swapped just by changing which one is called.
        /// </summary>
        public int CreateWaveformFromFileF64(string Channel_Name, string FileName, int Byte_Order, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformFromFileF64(_handle,Channel_Name,FileName,Byte_Order,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Both bools become UInt16 values of 1 or 0; unlike the I16 and F64 file variants there is
        /// no byte-order argument.
        /// </summary>
        public int CreateWaveformFromFileHWS(string Channel_Name, string FileName, bool Use_Rate_From_Waveform, bool Use_Gain___Offset_From_Waveform, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateWaveformFromFileHWS(_handle,Channel_Name,FileName,Convert.ToUInt16(Use_Rate_From_Waveform),Convert.ToUInt16(Use_Gain___Offset_From_Waveform),out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Selects a waveform handle from one of the Create or Allocate methods for a channel and
        /// applies Gain and Offset to it in the same call.
        /// </summary>
        public int ConfigureArbWaveform(string Channel_Name, int Waveform_Handle, double Gain, double Offset)
        {
            int             error = PInvoke.ConfigureArbWaveform(_handle,Channel_Name,Waveform_Handle,Gain,Offset);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes a handle returned by a Create or Allocate method; after this, that int should not
        /// be passed to the Configure or Write methods again.
        /// </summary>
        public int ClearArbWaveform(int Waveform_Handle)
        {
            int             error = PInvoke.ClearArbWaveform(_handle,Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Four int limits for sequences come back in one call; Maximum_Loop_Count is the figure to
        /// compare with entries of Loop_Counts_Array before calling CreateArbSequence.
        /// </summary>
        public int QueryArbSeqCapabilities(out int Maximum_Number_of_Sequences, out int Minimum_Sequence_Length, out int Maximum_Sequence_Length, out int Maximum_Loop_Count)
        {
            int             error = PInvoke.QueryArbSeqCapabilities(_handle,out Maximum_Number_of_Sequences,out Minimum_Sequence_Length,out Maximum_Sequence_Length,out Maximum_Loop_Count);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Both arrays are sent with the single count Sequence_Length; for example a length of 3
        /// with handles {h1, h2, h3} and loop counts {1, 10, 1} hands the driver three handles and
        /// three counts. The resulting Sequence_Handle goes to ConfigureArbSequence and
        /// ClearArbSequence.
        /// </summary>
        public int CreateArbSequence(int Sequence_Length, int[] Waveform_Handles_Array, int[] Loop_Counts_Array, out int Sequence_Handle)
        {
            int             error = PInvoke.CreateArbSequence(_handle,Sequence_Length,Waveform_Handles_Array,Loop_Counts_Array,out Sequence_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Adds sample counts, marker locations and Coerced_Markers_Array to the CreateArbSequence
        /// arguments; all five int arrays are pinned and passed as pointers under the one
        /// Sequence_Length, so every one needs at least that many elements.
        /// </summary>
        public int CreateAdvancedArbSequence(int Sequence_Length, int[] Waveform_Handles_Array, int[] Loop_Counts_Array, int[] Sample_Counts_Array, int[] Marker_Location_Array, int[] Coerced_Markers_Array, out int Sequence_Handle)
        {
            int             error = PInvoke.CreateAdvancedArbSequence(_handle,Sequence_Length,Waveform_Handles_Array,Loop_Counts_Array,Sample_Counts_Array,Marker_Location_Array,Coerced_Markers_Array,out Sequence_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Counterpart of ConfigureArbWaveform for a sequence handle from CreateArbSequence or
        /// CreateAdvancedArbSequence, again with Gain and Offset applied in the same call.
        /// </summary>
        public int ConfigureArbSequence(string Channel_Name, int Sequence_Handle, double Gain, double Offset)
        {
            int             error = PInvoke.ConfigureArbSequence(_handle,Channel_Name,Sequence_Handle,Gain,Offset);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes the Sequence_Handle returned by CreateArbSequence or CreateAdvancedArbSequence.
        /// </summary>
        public int ClearArbSequence(int Sequence_Handle)
        {
            int             error = PInvoke.ClearArbSequence(_handle,Sequence_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes no handle other than the session's, unlike ClearArbWaveform and ClearArbSequence,
        /// which each name one item.
        /// </summary>
        public int ClearArbMemory()
        {
            int             error = PInvoke.ClearArbMemory(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Obtains a waveform handle from a size alone, with no sample data sent; WriteWaveform,
        /// WriteWaveformComplexF64 and WriteBinary16Waveform take such a handle and supply the
        /// samples.
        /// </summary>
        public int AllocateWaveform(string Channel_Name, int Waveform_Size, out int Waveform_Handle)
        {
            int             error = PInvoke.AllocateWaveform(_handle,Channel_Name,Waveform_Size,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// relativeTo and offset are raw ints forwarded unchanged together with the channel and
        /// waveform handle; this wrapper does no arithmetic on them.
        /// </summary>
        public int SetWaveformNextWritePosition(string Channel_Name, int Waveform_Handle, int relativeTo, int offset)
        {
            int             error = PInvoke.SetWaveformNextWritePosition(_handle,Channel_Name,Waveform_Handle,relativeTo,offset);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Size counts the doubles of Data the driver receives and is not checked against
        /// Data.Length, so it must not be larger than the array.
        /// </summary>
        public int WriteWaveform(string Channel_Name, int Waveform_Handle, int Size, double[] Data)
        {
            int             error = PInvoke.WriteWaveform(_handle,Channel_Name,Waveform_Handle,Size,Data);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Argument order differs from WriteWaveform: the sample count and data come before the
        /// waveform handle, matching the native declaration, so swapping the int arguments here
        /// would send a count as a handle.
        /// </summary>
        public int WriteWaveformComplexF64(string Channel_Name, int Number_of_Samples, niFgenComplexF64[] Data, int Waveform_Handle)
        {
            int             error = PInvoke.WriteWaveformComplexF64(_handle,Channel_Name,Number_of_Samples,Data,Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Same argument order as WriteWaveform, with 16-bit short samples instead of doubles.
        /// </summary>
        public int WriteBinary16Waveform(string Channel_Name, int Waveform_Handle, int Size, short[] Data)
        {
            int             error = PInvoke.WriteBinary16Waveform(_handle,Channel_Name,Waveform_Handle,Size,Data);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The clock settings here are session-wide: reference clock source, reference clock
        /// frequency, clock mode and update clock source take no channel string.
        /// </summary>
        public int ConfigureRefClockSource(int Reference_Clock_Source)
        {
            int             error = PInvoke.ConfigureRefClockSource(_handle,Reference_Clock_Source);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureRefClockFrequency(double Reference_Clock_Frequency)
        {
            int             error = PInvoke.ConfigureRefClockFrequency(_handle,Reference_Clock_Frequency);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureClockMode(int Clock_Mode)
        {
            int             error = PInvoke.ConfigureClockMode(_handle,Clock_Mode);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureUpdateClockSource(int Update_Clock_Source)
        {
            int             error = PInvoke.ConfigureUpdateClockSource(_handle,Update_Clock_Source);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Adjustment_Time is a double forwarded unchanged; it is the only clock call here that
        /// passes a time value rather than a source, mode or frequency.
        /// </summary>
        public int AdjustSampleClockRelativeDelay(double Adjustment_Time)
        {
            int             error = PInvoke.AdjustSampleClockRelativeDelay(_handle,Adjustment_Time);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Trigger source and mode are set per channel; both pass the channel string followed by an
        /// int selector.
        /// </summary>
        public int ConfigureTriggerSource(string Channel_Name, int Trigger_Source)
        {
            int             error = PInvoke.ConfigureTriggerSource(_handle,Channel_Name,Trigger_Source);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ConfigureTriggerMode(string Channel_Name, int Trigger_Mode)
        {
            int             error = PInvoke.ConfigureTriggerMode(_handle,Channel_Name,Trigger_Mode);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Route_Signal_From and Route_Signal_To are ints passed in that order; swapping them in a
        /// call would swap the routing the driver is asked for.
        /// </summary>
        public int RouteSignalOut(string Channel_Name, int Route_Signal_From, int Route_Signal_To)
        {
            int             error = PInvoke.RouteSignalOut(_handle,Channel_Name,Route_Signal_From,Route_Signal_To);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Synchronization_Source is an int selector applied to the named channel.
        /// </summary>
        public int ConfigureSynchronization(string Channel_Name, int Synchronization_Source)
        {
            int             error = PInvoke.ConfigureSynchronization(_handle,Channel_Name,Synchronization_Source);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Number_of_Coefficients bounds how many doubles of Coefficients_Array the driver
        /// receives; it is not compared with the array length here.
        /// </summary>
        public int ConfigureCustomFIRFilterCoefficients(string Channel_Name, int Number_of_Coefficients, double[] Coefficients_Array)
        {
            int             error = PInvoke.ConfigureCustomFIRFilterCoefficients(_handle,Channel_Name,Number_of_Coefficients,Coefficients_Array);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The caller allocates Coefficients_Array with at least Array_Size elements and supplies
        /// the long array; both are pinned during the call, so values the driver writes into them
        /// are visible afterwards.
        /// </summary>
        public int GetFIRFilterCoefficients(string Channel_Name, int Array_Size, double[] Coefficients_Array, long[] Number_of_Coefficients_Read)
        {
            int             error = PInvoke.GetFIRFilterCoefficients(_handle,Channel_Name,Array_Size,Coefficients_Array,Number_of_Coefficients_Read);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Handle-only call; the Configure and Create calls above all act on the same _handle
        /// before it.
        /// </summary>
        public int InitiateGeneration()
        {
            int             error = PInvoke.InitiateGeneration(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int AbortGeneration()
        {
            int             error = PInvoke.AbortGeneration(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int SendSoftwareTrigger()
        {
            int             error = PInvoke.SendSoftwareTrigger(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// state is the raw int reported by the driver; no translation into an enum happens in this
        /// wrapper.
        /// </summary>
        public int GetHardwareState(out int state)
        {
            int             error = PInvoke.GetHardwareState(_handle,out state);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// maxTime is forwarded as an int; if the driver reports a negative status, for example on
        /// timing out, it surfaces as an ExternalException rather than as a return value.
        /// </summary>
        public int WaitUntilDone(int maxTime)
        {
            int             error = PInvoke.WaitUntilDone(_handle,maxTime);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The native flag arrives as a UInt16 and is turned into a bool: any nonzero value gives
        /// true, 0 gives false.
        /// </summary>
        public int IsDone(out bool Done)
        {
            UInt16           _Done;
            int             error = PInvoke.IsDone(_handle,out _Done);
            // Done is assigned before TestForError runs, so the out parameter already has a value
            // if the status check passes and the method returns.
            Done = Convert.ToBoolean(_Done);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// ResetWithDefaults and ResetDevice are separate native entry points from reset above;
        /// each takes only the session handle.
        /// </summary>
        public int ResetWithDefaults()
        {
            int             error = PInvoke.ResetWithDefaults(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ResetDevice()
        {
            int             error = PInvoke.ResetDevice(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// BufferSize tells the driver how many characters it may write; keep it no larger than
        /// Channel_Name's Capacity, since the marshaller sizes the native buffer from that
        /// capacity.
        /// </summary>
        public int GetChannelName(int Index, int BufferSize, StringBuilder Channel_Name)
        {
            int             error = PInvoke.GetChannelName(_handle,Index,BufferSize,Channel_Name);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int Disable()
        {
            int             error = PInvoke.Disable(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// No buffer size is passed, so Self_Test_Message must already have enough Capacity for the
        /// driver's message; the result code arrives as a 16-bit integer in Self_Test_Result.
        /// </summary>
        public int self_test(out Int16 Self_Test_Result, StringBuilder Self_Test_Message)
        {
            int             error = PInvoke.self_test(_handle,out Self_Test_Result,Self_Test_Message);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Both StringBuilders are filled in one call with no length argument, so each one's
        /// Capacity alone limits the native buffer.
        /// </summary>
        public int revision_query(StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision)
        {
            int             error = PInvoke.revision_query(_handle,Instrument_Driver_Revision,Firmware_Revision);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Buffer_Size and Capacity must agree as in GetChannelName; the record text is copied back
        /// into Coercion_Record when the call returns.
        /// </summary>
        public int GetNextCoercionRecord(int Buffer_Size, StringBuilder Coercion_Record)
        {
            int             error = PInvoke.GetNextCoercionRecord(_handle,Buffer_Size,Coercion_Record);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Error_Code is filled through an out parameter and Error_Message through the
        /// StringBuilder, whose Capacity bounds the text.
        /// </summary>
        public int error_query(out int Error_Code, StringBuilder Error_Message)
        {
            int             error = PInvoke.error_query(_handle,out Error_Code,Error_Message);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Passes a caller-supplied Error_Code in; if the native call itself returns a negative
        /// status, TestForError throws, so a failed lookup ends in an exception rather than a
        /// returned code.
        /// </summary>
        public int ErrorHandler(int Error_Code, StringBuilder Error_Message)
        {
            int             error = PInvoke.ErrorHandler(_handle,Error_Code,Error_Message);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Follows the same Buffer_Size and Capacity rule as GetNextCoercionRecord.
        /// </summary>
        public int GetNextInterchangeWarning(int Buffer_Size, StringBuilder Interchange_Warning)
        {
            int             error = PInvoke.GetNextInterchangeWarning(_handle,Buffer_Size,Interchange_Warning);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// ClearInterchangeWarnings and ResetInterchangeCheck each take only the session handle.
        /// </summary>
        public int ClearInterchangeWarnings()
        {
            int             error = PInvoke.ClearInterchangeWarnings(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int ResetInterchangeCheck()
        {
            int             error = PInvoke.ResetInterchangeCheck(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Action is an int passed unchanged; this wrapper leaves _handle and _disposed as they
        /// are, so Dispose still calls close on the same handle afterwards.
        /// </summary>
        public int CloseExtCal(int Action)
        {
            int             error = PInvoke.CloseExtCal(_handle,Action);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Handle-only call; GetSelfCalSupported below reports through a flag whether the driver
        /// supports it.
        /// </summary>
        public int SelfCal()
        {
            int             error = PInvoke.SelfCal(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Handle-only call on the session, like InitializeOscillatorFrequencyCalibration and
        /// InitializeCalADCCalibration further down.
        /// </summary>
        public int InitializeAnalogOutputCalibration()
        {
            int             error = PInvoke.InitializeAnalogOutputCalibration(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Value is a 16-bit integer sent unchanged to the named channel.
        /// </summary>
        public int WriteBinary16AnalogStaticValue(string Channel_Name, Int16 Value)
        {
            int             error = PInvoke.WriteBinary16AnalogStaticValue(_handle,Channel_Name,Value);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// The DAC value arrays and Measured_Outputs are pinned and passed with no length argument,
        /// so how many elements the driver reads is not set by this wrapper; the three main-path
        /// adjust calls share this form.
        /// </summary>
        public int CalAdjustMainPathPreAmpOffset(string Channel_Name, int Configuration, int[] Gain_DAC_Values, int[] Offset_DAC_Values, double[] Measured_Outputs)
        {
            int             error = PInvoke.CalAdjustMainPathPreAmpOffset(_handle,Channel_Name,Configuration,Gain_DAC_Values,Offset_DAC_Values,Measured_Outputs);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Adds Main_DAC_Values ahead of the gain and offset arrays; argument order must match the
        /// native declaration exactly.
        /// </summary>
        public int CalAdjustMainPathPreAmpGain(string Channel_Name, int Configuration, int[] Main_DAC_Values, int[] Gain_DAC_Values, int[] Offset_DAC_Values, double[] Measured_Outputs)
        {
            int             error = PInvoke.CalAdjustMainPathPreAmpGain(_handle,Channel_Name,Configuration,Main_DAC_Values,Gain_DAC_Values,Offset_DAC_Values,Measured_Outputs);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int CalAdjustMainPathPostAmpGainAndOffset(string Channel_Name, int Configuration, int[] Main_DAC_Values, int[] Gain_DAC_Values, int[] Offset_DAC_Values, double[] Measured_Outputs)
        {
            int             error = PInvoke.CalAdjustMainPathPostAmpGainAndOffset(_handle,Channel_Name,Configuration,Main_DAC_Values,Gain_DAC_Values,Offset_DAC_Values,Measured_Outputs);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Takes no Configuration argument, unlike the main-path adjust calls above.
        /// </summary>
        public int CalAdjustDirectPathGain(string Channel_Name, int[] Main_DAC_Values, int[] Gain_DAC_Values, double[] Measured_Outputs)
        {
            int             error = PInvoke.CalAdjustDirectPathGain(_handle,Channel_Name,Main_DAC_Values,Gain_DAC_Values,Measured_Outputs);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Load impedance and the two measured voltages are three doubles sent in this order; the
        /// direct-path variant below has the identical signature.
        /// </summary>
        public int CalAdjustMainPathOutputImpedance(string Channel_Name, int Configuration, double Load_Impedance, double Measured_Source_Voltage, double Measured_Voltage_Across_Load)
        {
            int             error = PInvoke.CalAdjustMainPathOutputImpedance(_handle,Channel_Name,Configuration,Load_Impedance,Measured_Source_Voltage,Measured_Voltage_Across_Load);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int CalAdjustDirectPathOutputImpedance(string Channel_Name, int Configuration, double Load_Impedance, double Measured_Source_Voltage, double Measured_Voltage_Across_Load)
        {
            int             error = PInvoke.CalAdjustDirectPathOutputImpedance(_handle,Channel_Name,Configuration,Load_Impedance,Measured_Source_Voltage,Measured_Voltage_Across_Load);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int InitializeOscillatorFrequencyCalibration()
        {
            int             error = PInvoke.InitializeOscillatorFrequencyCalibration(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Sends the desired and measured frequencies as two doubles in that order.
        /// </summary>
        public int CalAdjustOscillatorFrequency(double Desired_Frequency, double Measured_Frequency)
        {
            int             error = PInvoke.CalAdjustOscillatorFrequency(_handle,Desired_Frequency,Measured_Frequency);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int InitializeCalADCCalibration()
        {
            int             error = PInvoke.InitializeCalADCCalibration(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Both arrays are passed without a count, so their sizes are not checked or sent by this
        /// wrapper.
        /// </summary>
        public int CalAdjustCalADC(double[] Voltages_Measured_Externally, double[] Voltages_Measured_With_CalADC)
        {
            int             error = PInvoke.CalAdjustCalADC(_handle,Voltages_Measured_Externally,Voltages_Measured_With_CalADC);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Return_Calibrated_Value becomes a UInt16 of 1 or 0; Number_of_Reads_to_Average is
        /// forwarded as an int and the result comes back as a double.
        /// </summary>
        public int ReadCalADC(int Number_of_Reads_to_Average, bool Return_Calibrated_Value, out double Cal_ADC_Value)
        {
            int             error = PInvoke.ReadCalADC(_handle,Number_of_Reads_to_Average,Convert.ToUInt16(Return_Calibrated_Value),out Cal_ADC_Value);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Same UInt16-to-bool conversion as IsDone: nonzero means true.
        /// </summary>
        public int GetSelfCalSupported(out bool Self_Cal_Supported)
        {
            UInt16           _Self_Cal_Supported;
            int             error = PInvoke.GetSelfCalSupported(_handle,out _Self_Cal_Supported);
            Self_Cal_Supported = Convert.ToBoolean(_Self_Cal_Supported);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Five separate ints come back rather than a DateTime; the self and ExtCal variants share
        /// this layout.
        /// </summary>
        public int GetSelfCalLastDateAndTime(out int Year, out int Month, out int Day, out int Hour, out int Minute)
        {
            int             error = PInvoke.GetSelfCalLastDateAndTime(_handle,out Year,out Month,out Day,out Hour,out Minute);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int GetExtCalLastDateAndTime(out int Year, out int Month, out int Day, out int Hour, out int Minute)
        {
            int             error = PInvoke.GetExtCalLastDateAndTime(_handle,out Year,out Month,out Day,out Hour,out Minute);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Temperature is a double out parameter; the ExtCal variant below has the same shape.
        /// </summary>
        public int GetSelfCalLastTemp(out double Temperature)
        {
            int             error = PInvoke.GetSelfCalLastTemp(_handle,out Temperature);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int GetExtCalLastTemp(out double Temperature)
        {
            int             error = PInvoke.GetExtCalLastTemp(_handle,out Temperature);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Months is the single int result.
        /// </summary>
        public int GetExtCalRecommendedInterval(out int Months)
        {
            int             error = PInvoke.GetExtCalRecommendedInterval(_handle,out Months);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Both passwords travel as ANSI strings in old-then-new order.
        /// </summary>
        public int ChangeExtCalPassword(string Old_Password, string New_Password)
        {
            int             error = PInvoke.ChangeExtCalPassword(_handle,Old_Password,New_Password);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Info is marshaled as an ANSI string.
        /// </summary>
        public int SetCalUserDefinedInfo(string Info)
        {
            int             error = PInvoke.SetCalUserDefinedInfo(_handle,Info);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// No buffer length is passed, so Info's Capacity alone bounds what the driver can write;
        /// GetCalUserDefinedInfoMaxSize reports a size in Info_Size that can be used to choose it.
        /// </summary>
        public int GetCalUserDefinedInfo(StringBuilder Info)
        {
            int             error = PInvoke.GetCalUserDefinedInfo(_handle,Info);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int GetCalUserDefinedInfoMaxSize(out int Info_Size)
        {
            int             error = PInvoke.GetCalUserDefinedInfoMaxSize(_handle,out Info_Size);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Reads a double through an out parameter, as GetSelfCalLastTemp and GetExtCalLastTemp do.
        /// </summary>
        public int ReadCurrentTemperature(out double Temperature)
        {
            int             error = PInvoke.ReadCurrentTemperature(_handle,out Temperature);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        public int RestoreLastExtCalConstants()
        {
            int             error = PInvoke.RestoreLastExtCalConstants(_handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// Unlike CreateWaveformF64 no channel string is passed; the returned handle is used the
        /// same way, and Waveform_Size must not exceed the array length.
        /// </summary>
        public int CreateArbWaveform(int Waveform_Size, double[] Waveform_Data_Array, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateArbWaveform(_handle,Waveform_Size,Waveform_Data_Array,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

        /// <summary>
        /// 16-bit counterpart of CreateArbWaveform, again without a channel string.
        /// </summary>
        public int CreateBinary16ArbWaveform(int Waveform_Size, short[] Waveform_Data_Array, out int Waveform_Handle)
        {
            int             error = PInvoke.CreateBinary16ArbWaveform(_handle,Waveform_Size,Waveform_Data_Array,out Waveform_Handle);
            PInvoke.TestForError(_handle, error);
            return (error);
        }

		/// <summary>
		/// Disposes on demand and then suppresses finalization so the finalizer does not run
		/// Dispose(false) later; a second Dispose call skips close because _disposed is already
		/// true.
		/// </summary>
		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read: the only resource is the native handle, so the explicit
        /// and finalizer paths both close it if it is still open.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The status returned by close is not checked, so a failing close raises no
                // ExternalException from Dispose or from the finalizer thread.
                PInvoke.close(_handle);
                // Zeroing the handle means later calls on this object pass IntPtr.Zero to the
                // driver instead of the closed session's value.
                _handle = IntPtr.Zero;
            }
            // Set on both branches, so after any Dispose the object stays marked closed.
            _disposed = true;
        }

        /// <summary>
        /// The niFgenProperties value is cast to its int attribute ID; repeatedCapabilityOrChannel
        /// names the channel or repeated capability the attribute applies to.
        /// </summary>
        public void SetInt32(niFgenProperties propertyId, string repeatedCapabilityOrChannel, int val)
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }

        /// <summary>
        /// Forwards with an empty string as the channel argument; every overload below without a
        /// channel parameter does the same.
        /// </summary>
        public void SetInt32(niFgenProperties propertyId, int val)
        {
            SetInt32(propertyId, "", val);
        }

        /// <summary>
        /// val is filled by the native out parameter and returned only if TestForError did not
        /// throw.
        /// </summary>
        public int GetInt32(niFgenProperties propertyId, string repeatedCapabilityOrChannel)
        {
            int val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }

        public int GetInt32(niFgenProperties propertyId)
        {
            int val = GetInt32(propertyId, "");
            return val;
        }

        /// <summary>
        /// Same flow as SetInt32 with a double value and the ViReal64 entry point.
        /// </summary>
        public void SetDouble(niFgenProperties propertyId, string repeatedCapabilityOrChannel, double val)
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }

        public void SetDouble(niFgenProperties propertyId, double val)
        {
            SetDouble(propertyId, "", val);
        }

        /// <summary>
        /// Same flow as GetInt32 with the ViReal64 entry point.
        /// </summary>
        public double GetDouble(niFgenProperties propertyId, string repeatedCapabilityOrChannel)
        {
            double val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }

        public double GetDouble(niFgenProperties propertyId)
        {
            double val = GetDouble(propertyId, "");
            return val;
        }

        /// <summary>
        /// The bool is sent as a UInt16 of 1 or 0, as the native ViBoolean setter takes 16 bits.
        /// </summary>
        public void SetBoolean(niFgenProperties propertyId, string repeatedCapabilityOrChannel, bool val)
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, Convert.ToUInt16(val)));
        }

        public void SetBoolean(niFgenProperties propertyId, bool val)
        {
            SetBoolean(propertyId, "", val);
        }

        /// <summary>
        /// Reads the attribute into a UInt16 and converts it: any nonzero value returns true.
        /// </summary>
        public bool GetBoolean(niFgenProperties propertyId, string repeatedCapabilityOrChannel)
        {
            UInt16 val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return Convert.ToBoolean(val);
        }

        public bool GetBoolean(niFgenProperties propertyId)
        {
            bool val = GetBoolean(propertyId, "");
            return val;
        }

        /// <summary>
        /// The value is marshaled as an ANSI string.
        /// </summary>
        public void SetString(niFgenProperties propertyId, string repeatedCapabilityOrChannel, string val)
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }

        public void SetString(niFgenProperties propertyId, string val)
        {
            SetString(propertyId, "", val);
        }

        /// <summary>
        /// Reads a string attribute in one or two native calls. The first uses a 512-character
        /// buffer; a negative return throws, a positive return is treated as the needed size, the
        /// builder is resized to it and the attribute is read again, and a zero return keeps the
        /// first buffer's text. For example a return of 700 sets Capacity to 700 and re-reads with
        /// arraySize 700.
        /// </summary>
        public string GetString(niFgenProperties propertyId, string repeatedCapabilityOrChannel)
        {
            // 512 is both the StringBuilder capacity and the arraySize argument below, so the
            // length the driver is told matches the buffer the marshaller allocates.
            StringBuilder sb = new StringBuilder(512);
            int size = PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, 512, sb);
            // A negative return goes straight to ThrowError, which always throws; TestForError is
            // not needed because the sign is already known.
            if (size < 0)
            {
                PInvoke.ThrowError(_handle, size);
            }
            else if (size > 0)
            {
                // Capacity is raised before the second call because the marshaller sizes the
                // native buffer from it.
                sb.Capacity = size;
                // The second read's status goes through TestForError, so a negative result there
                // also throws.
                PInvoke.TestForError(_handle, PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, size, sb));
            }
            // Whichever call last filled sb supplies the returned text.
            string val = sb.ToString();
            return val;
        }

        public string GetString(niFgenProperties propertyId)
        {
            string val = GetString(propertyId, "");
            return val;
        }

        /// <summary>
        /// IntPtr values are forwarded unchanged; this class does not take ownership of a session
        /// passed in here.
        /// </summary>
        public void SetSession(niFgenProperties propertyId, string repeatedCapabilityOrChannel, IntPtr val)
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }

        public void SetSession(niFgenProperties propertyId, IntPtr val)
        {
            SetSession(propertyId, "", val);
        }

        /// <summary>
        /// The IntPtr returned belongs to the driver; this object does not close it in Dispose.
        /// </summary>
        public IntPtr GetSession(niFgenProperties propertyId, string repeatedCapabilityOrChannel)
        {
            IntPtr val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }

        public IntPtr GetSession(niFgenProperties propertyId)
        {
            IntPtr val = GetSession(propertyId, "");
            return val;
        }
    
        /// <summary>
        /// Static holder for the native entry points and the two error helpers; every import
        /// targets niFgen_32.dll with StdCall and the default ANSI marshaling for string and
        /// StringBuilder.
        /// </summary>
        private class PInvoke
        {
            /// <summary>
            /// EntryPoint maps each C# name to the prefixed native export, so the C# method name
            /// can differ from the export; none of the imports take a managed bool, only UInt16
            /// flags.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_init", CallingConvention = CallingConvention.StdCall)]
            public static extern int init(string Resource_Name,UInt16 ID_Query,UInt16 Reset_Device,out IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitWithOptions", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitWithOptions(string Resource_Name,UInt16 ID_Query,UInt16 Reset_Device,string Option_String,out IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitExtCal", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitExtCal(string Resource_Name, string Password, out IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_Commit", CallingConvention = CallingConvention.StdCall)]
            public static extern int Commit(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_reset", CallingConvention = CallingConvention.StdCall)]
            public static extern int reset(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureOperationMode", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureOperationMode(IntPtr Instrument_Handle,string Channel_Name,int Operation_Mode);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureOutputMode", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureOutputMode(IntPtr Instrument_Handle, int Output_Mode);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureOutputEnabled", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureOutputEnabled(IntPtr Instrument_Handle,string Channel_Name,UInt16 Enabled);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureOutputImpedance", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureOutputImpedance(IntPtr Instrument_Handle,string Channel_Name,double Impedance);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_EnableAnalogFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableAnalogFilter(IntPtr Instrument_Handle,string Channel_Name,double Filter_Correction_Frequency);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_DisableAnalogFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int DisableAnalogFilter(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_EnableDigitalFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableDigitalFilter(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_DisableDigitalFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int DisableDigitalFilter(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_EnableDigitalPatterning", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableDigitalPatterning(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_DisableDigitalPatterning", CallingConvention = CallingConvention.StdCall)]
            public static extern int DisableDigitalPatterning(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureStandardWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureStandardWaveform(IntPtr Instrument_Handle,string Channel_Name,int Waveform,double Amplitude,double DC_Offset,double Frequency,double Start_Phase);

            /// <summary>
            /// double[] parameters are blittable, so the runtime pins the array and passes a
            /// pointer to its first element.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_DefineUserStandardWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int DefineUserStandardWaveform(IntPtr Instrument_Handle,string Channel_Name,int Waveform_Size,double[] Waveform_Data_Array);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearUserStandardWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearUserStandardWaveform(IntPtr Instrument_Handle,string Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureFrequency", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureFrequency(IntPtr Instrument_Handle,string Channel_Name,double Frequency);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureAmplitude", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureAmplitude(IntPtr Instrument_Handle,string Channel_Name,double Amplitude);

            /// <summary>
            /// The out int receives the list handle the native function creates.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateFreqList", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateFreqList(IntPtr Instrument_Handle,int Waveform,int Frequency_List_Length,double[] Frequency_Array,double[] Duration_Array,out int Frequency_List_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureFreqList", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureFreqList(IntPtr Instrument_Handle,string Channel_Name,int Frequency_List_Handle,double Amplitude,double DC_Offset,double Start_Phase);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearFreqList", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearFreqList(IntPtr Instrument_Handle,int Frequency_List_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_QueryFreqListCapabilities", CallingConvention = CallingConvention.StdCall)]
            public static extern int QueryFreqListCapabilities(IntPtr Instrument_Handle,out int Maximum_Number_Of_Freq_Lists,out int Minimum_Frequency_List_Length,out int Maximum_Frequency_List_Length,out double Minimum_Frequency_List_Duration,out double Maximum_Frequency_List_Duration,out double Frequency_List_Duration_Quantum);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureGain", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureGain(IntPtr Instrument_Handle,string Channel_Name,double Gain);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureSampleRate", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSampleRate(IntPtr Instrument_Handle,double Sample_Rate);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_QueryArbWfmCapabilities", CallingConvention = CallingConvention.StdCall)]
            public static extern int QueryArbWfmCapabilities(IntPtr Instrument_Handle,out int Maximum_Number_of_Waveforms,out int Waveform_Quantum,out int Minimum_Waveform_Size,out int Maximum_Waveform_Size);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformF64", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformF64(IntPtr Instrument_Handle,string Channel_Name,int Waveform_Size,double[] Waveform_Data_Array,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformI16", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformI16(IntPtr Instrument_Handle,string Channel_Name,int Waveform_Size,short[] Waveform_Data_Array,out int Waveform_Handle);

            /// <summary>
            /// Arrays of niFgenComplexF64 are marshaled according to that struct's layout.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformComplexF64", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformComplexF64(IntPtr Instrument_Handle,string Channel_Name,int Number_of_Samples,niFgenComplexF64[] Waveform_Data_Array,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformFromFileI16", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformFromFileI16(IntPtr Instrument_Handle,string Channel_Name,string FileName,int Byte_Order,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformFromFileF64", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformFromFileF64(IntPtr Instrument_Handle, string Channel_Name,string FileName,int Byte_Order,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateWaveformFromFileHWS", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateWaveformFromFileHWS(IntPtr Instrument_Handle, string Channel_Name,string FileName,UInt16 Use_Rate_From_Waveform,UInt16 Use_Gain___Offset_From_Waveform,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureArbWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureArbWaveform(IntPtr Instrument_Handle, string Channel_Name,int Waveform_Handle,double Gain,double Offset);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearArbWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearArbWaveform(IntPtr Instrument_Handle,int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_QueryArbSeqCapabilities", CallingConvention = CallingConvention.StdCall)]
            public static extern int QueryArbSeqCapabilities(IntPtr Instrument_Handle,out int Maximum_Number_of_Sequences,out int Minimum_Sequence_Length,out int Maximum_Sequence_Length,out int Maximum_Loop_Count);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateArbSequence", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateArbSequence(IntPtr Instrument_Handle,int Sequence_Length,int[] Waveform_Handles_Array,int[] Loop_Counts_Array,out int Sequence_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateAdvancedArbSequence", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateAdvancedArbSequence(IntPtr Instrument_Handle,int Sequence_Length,int[] Waveform_Handles_Array,int[] Loop_Counts_Array,int[] Sample_Counts_Array,int[] Marker_Location_Array,int[] Coerced_Markers_Array,out int Sequence_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureArbSequence", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureArbSequence(IntPtr Instrument_Handle, string Channel_Name, int Sequence_Handle, double Gain, double Offset);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearArbSequence", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearArbSequence(IntPtr Instrument_Handle, int Sequence_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearArbMemory", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearArbMemory(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_AllocateWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int AllocateWaveform(IntPtr Instrument_Handle, string Channel_Name, int Waveform_Size, out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_SetWaveformNextWritePosition", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetWaveformNextWritePosition(IntPtr Instrument_Handle, string Channel_Name, int Waveform_Handle, int relativeTo, int offset);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_WriteWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int WriteWaveform(IntPtr Instrument_Handle, string Channel_Name, int Waveform_Handle,int Size,double[] Data);

            /// <summary>
            /// Count and data precede the waveform handle here, which is why the managed wrapper
            /// uses the same order.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_WriteWaveformComplexF64", CallingConvention = CallingConvention.StdCall)]
            public static extern int WriteWaveformComplexF64(IntPtr Instrument_Handle, string Channel_Name, int Number_of_Samples,niFgenComplexF64[] Data, int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_WriteBinary16Waveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int WriteBinary16Waveform(IntPtr Instrument_Handle, string Channel_Name, int Waveform_Handle,int Size,short[] Data);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureRefClockSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureRefClockSource(IntPtr Instrument_Handle,int Reference_Clock_Source);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureRefClockFrequency", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureRefClockFrequency(IntPtr Instrument_Handle,double Reference_Clock_Frequency);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureClockMode", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureClockMode(IntPtr Instrument_Handle,int Clock_Mode);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureUpdateClockSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureUpdateClockSource(IntPtr Instrument_Handle,int Update_Clock_Source);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_AdjustSampleClockRelativeDelay", CallingConvention = CallingConvention.StdCall)]
            public static extern int AdjustSampleClockRelativeDelay(IntPtr Instrument_Handle,double Adjustment_Time);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureTriggerSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureTriggerSource(IntPtr Instrument_Handle,string Channel_Name,int Trigger_Source);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureTriggerMode", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureTriggerMode(IntPtr Instrument_Handle,string Channel_Name,int Trigger_Mode);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_RouteSignalOut", CallingConvention = CallingConvention.StdCall)]
            public static extern int RouteSignalOut(IntPtr Instrument_Handle,string Channel_Name,int Route_Signal_From,int Route_Signal_To);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureSynchronization", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSynchronization(IntPtr Instrument_Handle,string Channel_Name,int Synchronization_Source);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ConfigureCustomFIRFilterCoefficients", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureCustomFIRFilterCoefficients(IntPtr Instrument_Handle,string Channel_Name,int Number_of_Coefficients,double[] Coefficients_Array);

            /// <summary>
            /// long[] gives the driver a pointer to 64-bit integers.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetFIRFilterCoefficients", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetFIRFilterCoefficients(IntPtr Instrument_Handle,string Channel_Name,int Array_Size,double[] Coefficients_Array,long[] Number_of_Coefficients_Read);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitiateGeneration", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitiateGeneration(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_AbortGeneration", CallingConvention = CallingConvention.StdCall)]
            public static extern int AbortGeneration(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_SendSoftwareTrigger", CallingConvention = CallingConvention.StdCall)]
            public static extern int SendSoftwareTrigger(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetHardwareState", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetHardwareState(IntPtr Instrument_Handle,out int state);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_WaitUntilDone", CallingConvention = CallingConvention.StdCall)]
            public static extern int WaitUntilDone(IntPtr Instrument_Handle,int maxTime);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_IsDone", CallingConvention = CallingConvention.StdCall)]
            public static extern int IsDone(IntPtr Instrument_Handle,out UInt16 Done);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ResetWithDefaults", CallingConvention = CallingConvention.StdCall)]
            public static extern int ResetWithDefaults(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ResetDevice", CallingConvention = CallingConvention.StdCall)]
            public static extern int ResetDevice(IntPtr Instrument_Handle);

            /// <summary>
            /// StringBuilder parameters are marshaled as writable character buffers whose size
            /// comes from their Capacity.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetChannelName", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetChannelName(IntPtr Instrument_Handle,int Index,int BufferSize, StringBuilder Channel_Name);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_Disable", CallingConvention = CallingConvention.StdCall)]
            public static extern int Disable(IntPtr Instrument_Handle);

            /// <summary>
            /// Self_Test_Result is a 16-bit out value, matching the managed Int16 in the wrapper.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_self_test", CallingConvention = CallingConvention.StdCall)]
            public static extern int self_test(IntPtr Instrument_Handle, out Int16 Self_Test_Result,StringBuilder Self_Test_Message);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_revision_query", CallingConvention = CallingConvention.StdCall)]
            public static extern int revision_query(IntPtr Instrument_Handle,StringBuilder Instrument_Driver_Revision,StringBuilder Firmware_Revision);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetNextCoercionRecord", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetNextCoercionRecord(IntPtr Instrument_Handle,int Buffer_Size,StringBuilder Coercion_Record);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_error_query", CallingConvention = CallingConvention.StdCall)]
            public static extern int error_query(IntPtr Instrument_Handle, out int Error_Code,StringBuilder Error_Message);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ErrorHandler", CallingConvention = CallingConvention.StdCall)]
            public static extern int ErrorHandler(IntPtr Instrument_Handle,int Error_Code,StringBuilder Error_Message);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetNextInterchangeWarning", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetNextInterchangeWarning(IntPtr Instrument_Handle,int Buffer_Size,StringBuilder Interchange_Warning);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ClearInterchangeWarnings", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearInterchangeWarnings(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ResetInterchangeCheck", CallingConvention = CallingConvention.StdCall)]
            public static extern int ResetInterchangeCheck(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CloseExtCal", CallingConvention = CallingConvention.StdCall)]
            public static extern int CloseExtCal(IntPtr Instrument_Handle, int Action);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_SelfCal", CallingConvention = CallingConvention.StdCall)]
            public static extern int SelfCal(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitializeAnalogOutputCalibration", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitializeAnalogOutputCalibration(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_WriteBinary16AnalogStaticValue", CallingConvention = CallingConvention.StdCall)]
            public static extern int WriteBinary16AnalogStaticValue(IntPtr Instrument_Handle, string Channel_Name, Int16 Value);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustMainPathPreAmpOffset", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustMainPathPreAmpOffset(IntPtr Instrument_Handle, string Channel_Name, int Configuration,int[] Gain_DAC_Values,int[] Offset_DAC_Values,double[] Measured_Outputs);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustMainPathPreAmpGain", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustMainPathPreAmpGain(IntPtr Instrument_Handle, string Channel_Name, int Configuration,int[] Main_DAC_Values,int[] Gain_DAC_Values,int[] Offset_DAC_Values,double[] Measured_Outputs);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustMainPathPostAmpGainAndOffset", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustMainPathPostAmpGainAndOffset(IntPtr Instrument_Handle, string Channel_Name, int Configuration,int[] Main_DAC_Values,int[] Gain_DAC_Values,int[] Offset_DAC_Values,double[] Measured_Outputs);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustDirectPathGain", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustDirectPathGain(IntPtr Instrument_Handle, string Channel_Name,int[] Main_DAC_Values,int[] Gain_DAC_Values,double[] Measured_Outputs);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustMainPathOutputImpedance", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustMainPathOutputImpedance(IntPtr Instrument_Handle,string Channel_Name, int Configuration,double Load_Impedance, double Measured_Source_Voltage, double Measured_Voltage_Across_Load);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustDirectPathOutputImpedance", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustDirectPathOutputImpedance(IntPtr Instrument_Handle,string Channel_Name, int Configuration,double Load_Impedance, double Measured_Source_Voltage, double Measured_Voltage_Across_Load);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitializeOscillatorFrequencyCalibration", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitializeOscillatorFrequencyCalibration(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustOscillatorFrequency", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustOscillatorFrequency(IntPtr Instrument_Handle, double Desired_Frequency, double Measured_Frequency);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_InitializeCalADCCalibration", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitializeCalADCCalibration(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CalAdjustCalADC", CallingConvention = CallingConvention.StdCall)]
            public static extern int CalAdjustCalADC(IntPtr Instrument_Handle,double[] Voltages_Measured_Externally,double[] Voltages_Measured_With_CalADC);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ReadCalADC", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadCalADC(IntPtr Instrument_Handle, int Number_of_Reads_to_Average, UInt16 Return_Calibrated_Value, out double Cal_ADC_Value);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetSelfCalSupported", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetSelfCalSupported(IntPtr Instrument_Handle, out UInt16 Self_Cal_Supported);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetSelfCalLastDateAndTime", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetSelfCalLastDateAndTime(IntPtr Instrument_Handle,out int Year,out int Month,out int Day,out int Hour,out int Minute);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetExtCalLastDateAndTime", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetExtCalLastDateAndTime(IntPtr Instrument_Handle, out int Year,out int Month,out int Day,out int Hour,out int Minute);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetSelfCalLastTemp", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetSelfCalLastTemp(IntPtr Instrument_Handle, out double Temperature);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetExtCalLastTemp", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetExtCalLastTemp(IntPtr Instrument_Handle, out double Temperature);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetExtCalRecommendedInterval", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetExtCalRecommendedInterval(IntPtr Instrument_Handle, out int Months);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ChangeExtCalPassword", CallingConvention = CallingConvention.StdCall)]
            public static extern int ChangeExtCalPassword(IntPtr Instrument_Handle, string Old_Password, string New_Password);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_SetCalUserDefinedInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetCalUserDefinedInfo(IntPtr Instrument_Handle, string Info);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetCalUserDefinedInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetCalUserDefinedInfo(IntPtr Instrument_Handle, StringBuilder Info);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_GetCalUserDefinedInfoMaxSize", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetCalUserDefinedInfoMaxSize(IntPtr Instrument_Handle, out int Info_Size);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_ReadCurrentTemperature", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadCurrentTemperature(IntPtr Instrument_Handle, out double Temperature);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_RestoreLastExtCalConstants", CallingConvention = CallingConvention.StdCall)]
            public static extern int RestoreLastExtCalConstants(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateArbWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateArbWaveform(IntPtr Instrument_Handle,int Waveform_Size,double[] Waveform_Data_Array,out int Waveform_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_CreateBinary16ArbWaveform", CallingConvention = CallingConvention.StdCall)]
            public static extern int CreateBinary16ArbWaveform(IntPtr Instrument_Handle,int Waveform_Size,short[] Waveform_Data_Array,out int Waveform_Handle);


            /// <summary>
            /// Called only from Dispose(bool); its status is discarded there.
            /// </summary>
            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_close", CallingConvention = CallingConvention.StdCall)]
            public static extern int close(IntPtr Instrument_Handle);

            [DllImport ("niFgen_32.dll", EntryPoint = "niFgen_error_message", CallingConvention = CallingConvention.StdCall)]
            public static extern int error_message(IntPtr Instrument_Handle, int Error_Code, StringBuilder Error_Message_2);


            /// <summary>
            /// Attribute accessors all take the handle, a channel string and an int attribute ID;
            /// booleans travel as UInt16 and sessions as IntPtr.
            /// </summary>
            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetAttributeViInt32", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViInt32(IntPtr instrumentHandle, string channelName, int attributeId, out int value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetAttributeViReal64", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViReal64(IntPtr instrumentHandle, string channelName, int attributeId, out double value);

            /// <summary>
            /// arraySize is the buffer length in characters; GetString treats the int return as a
            /// status when negative and as a required size when positive.
            /// </summary>
            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetAttributeViString", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViString(IntPtr instrumentHandle, string channelName, int attributeId, int arraySize, StringBuilder value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetAttributeViBoolean", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViBoolean(IntPtr instrumentHandle, string channelName, int attributeId, out UInt16 value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetAttributeViSession", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViSession(IntPtr instrumentHandle, string channelName, int attributeId, out IntPtr value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_SetAttributeViInt32", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViInt32(IntPtr instrumentHandle, string channelName, int attributeId, int value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_SetAttributeViReal64", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViReal64(IntPtr instrumentHandle, string channelName, int attributeId, double value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_SetAttributeViString", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViString(IntPtr instrumentHandle, string channelName, int attributeId, string value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_SetAttributeViBoolean", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViBoolean(IntPtr instrumentHandle, string channelName, int attributeId, UInt16 value);

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_SetAttributeViSession", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViSession(IntPtr instrumentHandle, string channelName, int attributeId, IntPtr value);

            /*- Internal functions ------------------------------------------*/

            [DllImport("niFgen_32.dll", EntryPoint = "niFgen_GetError", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetError(IntPtr vi, out int errorCode, int errorDescriptionBufferSize, StringBuilder errorDescription);

            /// <summary>
            /// Status check used after the native calls: negative codes go to ThrowError, zero and
            /// positive values pass through unchanged. Example: a status of 0 returns 0, a status
            /// of -1 throws.
            /// </summary>
            public static int TestForError(IntPtr handle, int status)
            {
                if (status < 0)
                    PInvoke.ThrowError(handle, status);
                // Reached only for status >= 0, which is why the wrappers never return a negative
                // value.
                return status;
            }

            /// <summary>
            /// Builds an ExternalException from the driver's error text. It first calls GetError
            /// with size 0 and a null buffer to learn the length, then sizes a StringBuilder to
            /// that and calls again. The exception's ErrorCode is the code passed in, not the
            /// status GetError reports, and the method always ends in a throw despite its int
            /// return type.
            /// </summary>
            public static int ThrowError(IntPtr handle, int code)
            {
                int status;
                // Size probe: a zero length and null buffer ask only for the required length,
                // returned as size.
                int size = GetError(handle, out status, 0, null);
                StringBuilder errorDescription = new StringBuilder();
                // A negative size skips the second read, leaving an empty message while still
                // throwing with the original code.
                if (size >= 0)
                {
                    errorDescription.Capacity = size;
                    // The second call writes the description into the buffer just sized; its
                    // return value is not checked.
                    GetError(handle, out status, size, errorDescription);
                }
                // Callers can catch ExternalException and read ErrorCode to get the native status
                // that caused it.
                throw new System.Runtime.InteropServices.ExternalException(errorDescription.ToString(), code);
            }
        }
    }
}
