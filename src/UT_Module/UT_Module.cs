/*
 * A Windows Forms control that drives an niScope digitizer as a two-channel oscilloscope, plus a
 * lookup table of material speeds. The expected call order is Init, then ConfigDefault, then
 * Start. A timer tick then fetches 8-bit samples for both channels into one array, with channel 0
 * in the first half and channel 1 in the second. Each sample is scaled by its channel's gain, the
 * two channels are correlated through WaveFormAnalyzer, and everything is drawn into a back buffer
 * shown in the picture box. Each tick can also write CSV rows. MaterialSpd separately loads
 * name=speed pairs from a file and looks up speeds by name, ignoring case.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using InstrumentDriverInterop.Ivi;
using System.IO;

namespace UT_Module
{
    /// <summary>
    /// Owns the digitizer session, the latest waveform, and the correlation result that the draw,
    /// file and query methods read.
    /// </summary>
    public class Oscilloscope : UserControl
    {
        private const string CHAN_0 = "0";
        private const string CHAN_1 = "1";
        private const string CHAN_01 = "0,1";
        private const string CHAN_10 = "1,0";
        private const int COUP_AC = 0;
        private const int COUP_DC = 1;
        private const double ATT_1 = 1;
        private const int HOR_GRID_SIZE = 20;
        private const int VER_GRID_SIZE = 20;
        private const int ACQ_NORMAL = 0;
        private const int SLOPE_NEGATIVE = 0;
        private const int MEAS_FREQUENCY = 2;


        private IContainer components;
        private Bitmap _backBuffer;
        private niScope my_niScope;
        private WaveFormAnalyzer wfa = new WaveFormAnalyzer();
        private System.Windows.Forms.PictureBox OSC;
        private System.Drawing.Pen PenGreen = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Green), 1);
        private System.Drawing.Pen PenRed = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Red), 1);
        private System.Drawing.Pen PenBlue = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Blue), 1);
        private System.Drawing.Pen PenSilver = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Silver), 1);
        private System.Drawing.Pen PenLime = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Lime), 2);

        /// <summary>
        /// Holds 2 × numOfSamples values: index i is channel 0 and index i + numOfSamples is the
        /// same sample on channel 1. It is rebuilt on every Acquire and stays null until the first
        /// one.
        /// </summary>
        private double[] WaveForm;
        /// <summary>
        /// Holds one correlation value per sample and is refilled in draw. getThick, getCorr and
        /// writeFile read it, so it is null until the first draw.
        /// </summary>
        private double[] Corr;
        private niScopeWfmInfo[] WaveForm_Info;
        private sbyte[] WaveForm_Bin;

        /// <summary>
        /// Vertical zoom factors applied in draw. With the default 1, one unit of signal spans one
        /// 20-pixel grid cell.
        /// </summary>
        private double drawScaleChan0 = 1;
        private double drawScaleChan1 = 1;

        private System.Windows.Forms.Timer Fetch_Timer;

        public int numOfSamples = 800;
        public double range = 10.0;
        public double offset = 0.0;
        public double trig_level = 0.5;
        public double sampling_rate = 20000000;
        private int maxCorr = 0;
        public double CorrThreshold = 40;
        public int ActiveSamples = 65;

        /// <summary>
        /// Visibility flags for draw: index 0 is channel 0 (red), 1 is channel 1 (blue), 2 is the
        /// correlation trace and its peak line.
        /// </summary>
        private bool[] isDraw = new bool[] { true, true, false, false };

        private bool isWrite = false;
        private StreamWriter sw;

        public Oscilloscope()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            // Closes the CSV writer if recording is still on, so buffered rows reach the file.
            if( disposing && isWrite )
            {
                writeFileStop();
            }
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OSC = new System.Windows.Forms.PictureBox();
            this.Fetch_Timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // OSC
            // 
            this.OSC.BackColor = System.Drawing.Color.Black;
            this.OSC.Location = new System.Drawing.Point(0, 0);
            this.OSC.Name = "OSC";
            this.OSC.Size = new System.Drawing.Size(800, 160);
            this.OSC.TabIndex = 0;
            this.OSC.TabStop = false;
            // 
            // Fetch_Timer
            // 
            this.Fetch_Timer.Tick += new System.EventHandler(this.Fetch_Timer_Tick);
            // 
            // Oscilloscope
            // 
            this.Controls.Add(this.OSC);
            this.Name = "Oscilloscope";
            this.Size = new System.Drawing.Size(800, 160);
            this.ResumeLayout(false);

        }


        public void Init()
        {
            my_niScope = new niScope("DAQ::2", true, false);
        }

        public void Init(string resource_name)
        {
            my_niScope = new niScope(resource_name, true, false);
        }

        /// <summary>
        /// Gives both channels the same range and offset with DC coupling. It triggers on channel
        /// 1's falling edge at trig_level and sets the record length to numOfSamples. It must run
        /// after Init, because it uses my_niScope, and before Start. It also passes the rate and
        /// window length to the analyzer so correlation uses the same timing.
        /// </summary>
        public void ConfigDefault()
        {
            // Set Channel Configuration
            my_niScope.ConfigureChannel(CHAN_01, range, offset, COUP_DC, ATT_1, true);

            // Set Trigger Configuration
            my_niScope.ConfigureAcquisitionType(ACQ_NORMAL);
            my_niScope.ConfigureEdgeTriggerSource(CHAN_1, trig_level, SLOPE_NEGATIVE);

            // Set Horizontal Timing Configuration
            my_niScope.ConfigureHorizontalTiming(sampling_rate, numOfSamples, 0.0, 1, true);

            // Set Value to Waveform Analyzer
            wfa.Sampling_Rate = sampling_rate;
            wfa.Samples = ActiveSamples;
        }
        /// <summary>
        /// Arms the first acquisition and starts the timer. Each tick then re-arms and fetches on
        /// its own.
        /// </summary>
        public void Start()
        {
            my_niScope.InitiateAcquisition();
            Fetch_Timer.Enabled = true;
        }
        public void Stop()
        {
            Fetch_Timer.Enabled = false;
            my_niScope.reset();
        }
        /// <summary>
        /// Passes the channel number to the driver as a string channel name and requests one
        /// frequency measurement into a one-element array.
        /// </summary>
        public double ReadFrequency(int chan)
        {
            double[] max_freq = new double[1];
            my_niScope.ReadMeasurement(Convert.ToString(chan), 0.0, MEAS_FREQUENCY, max_freq);
            return max_freq[0];
        }
        public void Reset()
        {
            Fetch_Timer.Enabled = false;
            my_niScope.reset();
        }
        /// <summary>
        /// Copies the latest acquisition out. The caller's channel arrays need at least
        /// numOfSamples slots and wav_info needs 2 × numOfSamples. Acquire must have run at least
        /// once, or WaveForm is null.
        /// </summary>
        public void ReadSignal(double[] wav_chan_0,double[] wav_chan_1,niScopeWfmInfo[] wav_info )
        {
            for(int i=0;i<numOfSamples;i++)
            {
                wav_chan_0[i] = WaveForm[i];
            }
            for (int i = 0; i < numOfSamples; i++)
            {
                wav_chan_1[i] = WaveForm[i+numOfSamples];
            }
            for(int i=0;i<numOfSamples*2;i++)
            {
                wav_info[i] = WaveForm_Info[i];
            }
        }
        public void ReadSignal(double[] wav_chan_0,double[] wav_chan_1)
        {
            for (int i = 0; i < numOfSamples; i++)
            {
                wav_chan_0[i] = WaveForm[i];
            }
            for (int i = 0; i < numOfSamples; i++)
            {
                wav_chan_1[i] = WaveForm[i + numOfSamples];
            }
        }
        private void Fetch_Timer_Tick(Object sender, EventArgs e)
        {
            Acquire();
        }
        /// <summary>
        /// Each tick allocates fresh arrays, so a numOfSamples change takes effect on the next
        /// tick.
        /// </summary>
        private void Acquire()
        {
            WaveForm = new double[numOfSamples * 2];
            WaveForm_Info = new niScopeWfmInfo[numOfSamples * 2];

            // Make it ready
            my_niScope.InitiateAcquisition();

            // Fetch Raw Data
            WaveForm_Bin = new sbyte[numOfSamples * 2];
            // The binary fetch returns both channels back to back in one sbyte buffer, with
            // per-channel info records.
            my_niScope.FetchBinary8(CHAN_01, 0.0, numOfSamples,WaveForm_Bin, WaveForm_Info);

            // Conversion
            for (int i = 0; i < numOfSamples; i++)
            {
                // Turns a raw sample into a value using that channel's gain: a raw -50 with gain
                // 0.04 gives -2.0. Info record 0 belongs to channel 0 and record 1 to channel 1.
                WaveForm[i] = WaveForm_Bin[i] * WaveForm_Info[0].Gain;
                WaveForm[i + numOfSamples] = WaveForm_Bin[i + numOfSamples] * WaveForm_Info[1].Gain;
            }

            // Plot
            draw();
            if(isWrite)
            {
                writeFile();
            }
        }

        /// <summary>
        /// Opens the file, overwriting any existing one. From then on every Acquire appends a block
        /// of rows until writeFileStop.
        /// </summary>
        public void writeFileStart(string filename)
        {
            sw = new StreamWriter(filename, false);
            isWrite = true;

        }
        public void writeFileStop()
        {
            isWrite = false;
            sw.Close();
        }

        private void writeFile()
        {
            // Every tick writes its own header line, numOfSamples data rows and a blank line, so
            // the file holds one block per acquisition.
            sw.WriteLine("Channel 0,Channel 1,Correlation");
            for (int i = 0; i < numOfSamples; i++)
            {
                sw.WriteLine(WaveForm[i] + "," + WaveForm[i + numOfSamples] + "," + Corr[i]);
            }
            sw.WriteLine("");
        }


        /// <summary>
        /// Draws into a new bitmap while the old one is still shown. Only after the picture box
        /// takes the new image is the old one disposed, so the control never shows a disposed
        /// bitmap.
        /// </summary>
        private void draw()
        {
            Bitmap lastBuffer = _backBuffer;
            _backBuffer = new Bitmap(OSC.Size.Width, OSC.Size.Height);
            Graphics formGraphics = Graphics.FromImage(_backBuffer);
            int myHeight = _backBuffer.Height;
            int myWidth = _backBuffer.Width;
            formGraphics.Clear(OSC.BackColor);

            // Calculate Correlation
            Corr = new double[numOfSamples];
            double[] chan0 = new double[numOfSamples];
            double[] chan1 = new double[numOfSamples];

            for(int i=0;i<numOfSamples;i++)
            {
                chan0[i] = WaveForm[i];
                chan1[i] = WaveForm[i + numOfSamples];
            }
            // Passes channel 1 first and channel 0 second. calThick then reports the peak position
            // through maxCorr, measured against CorrThreshold.
            wfa.calCorrelation(chan1, chan0, Corr, ActiveSamples);
            wfa.calThick(Corr, CorrThreshold, out maxCorr);

            
            // Drawing Grid
            for (int row = 0; row < myHeight; row += HOR_GRID_SIZE)
                formGraphics.DrawLine(PenGreen, 0, row, myWidth, row);
            for (int col = 0; col < myWidth; col += VER_GRID_SIZE)
                formGraphics.DrawLine(PenGreen, col, 0, col, myHeight);
            // Drawing Channel 0
            if (isDraw[0])
            {
                for (int i = 1; i < numOfSamples; i++)
                    formGraphics.DrawLine(PenRed, i, (int)(WaveForm[i - 1] * drawScaleChan0 * VER_GRID_SIZE + myHeight / 2), i + 1, (int)(WaveForm[i] * drawScaleChan0 * VER_GRID_SIZE) + myHeight / 2);
            }
            // Drawing Channel 1
            if (isDraw[1])
            {
                // Walks the second half of WaveForm and subtracts numOfSamples so channel 1 shares
                // channel 0's x axis.
                for (int i = numOfSamples + 1; i < numOfSamples * 2; i++)
                    formGraphics.DrawLine(PenBlue, i - numOfSamples, (int)(WaveForm[i - 1] * drawScaleChan1 * VER_GRID_SIZE + myHeight / 2), i - numOfSamples + 1, (int)(WaveForm[i] * drawScaleChan1 * VER_GRID_SIZE) + myHeight / 2);
            }
            // Drawing Corr
            if (isDraw[2])
            {
                for (int i = 1; i < numOfSamples ; i++)
                    formGraphics.DrawLine(PenSilver, i, (int)(-Math.Abs(Corr[i - 1])+myHeight / 2), i + 1, (int)(-Math.Abs(Corr[i])) + myHeight / 2);
                if (Math.Abs(maxCorr) >= 0)
                {
                    // Marks the correlation peak reported by calThick as a full-height lime line
                    // at x = maxCorr.
                    formGraphics.DrawLine(PenLime, maxCorr, 0, maxCorr, myHeight );
                }
            }

            formGraphics.Dispose();
            OSC.Image = _backBuffer;
            if (lastBuffer != null)
                lastBuffer.Dispose();
            // Turns the timer on again after every draw.
            Fetch_Timer.Enabled = true;


        }
        public void setRedrawTime(int t)
        {
            // Sets the Windows Forms timer interval in milliseconds. It must be positive, or the
            // timer throws.
            Fetch_Timer.Interval = t;
        }
       
        /// <summary>
        /// Only channels 0 and 1 exist. Any other value throws instead of being ignored.
        /// </summary>
        public void setScale(int chan,double scale)
        {
            if (chan == 0)
            {
                drawScaleChan0 = scale;
            }
            else if (chan == 1)
            {
                drawScaleChan1 = scale;
            }
            else
            {
                throw new Exception("Invalid channel");
            }
        }
        public double getScale(int chan)
        {
            if (chan == 0)
            {
                return drawScaleChan0;
            }
            else if (chan == 1)
            {
                return drawScaleChan1;
            }
            else
            {
                throw new Exception("Invalid channel");
            }
        }
        
        /// <summary>
        /// Accepts indexes 0 to 3 to match the four-slot isDraw array.
        /// </summary>
        public void setDrawGraph(int itemNum,bool val)
        {
            if (itemNum > 3 || itemNum<0)
                throw new Exception("Invalid item number");
            isDraw[itemNum] = val;
        }
        public bool getDrawGraph(int itemNum)
        {
            if (itemNum > 3 || itemNum < 0)
                throw new Exception("Invalid item number");
            return isDraw[itemNum];
            
        }

        public int getMaxCorr()
        {
            return this.maxCorr;
        }
        
        /// <summary>
        /// Recomputes from the last Corr using the current CorrThreshold, so a changed threshold
        /// applies without a new acquisition.
        /// </summary>
        public double getThick()
        {
            return wfa.calThick(Corr, CorrThreshold);
        }
        public int getCorr()
        {
            return wfa.getCorr(Corr, CorrThreshold);
        }
        public void setSonicSpd(double SonicSpd)
        {
            wfa.Sonic_Speed = SonicSpd;
        }
        public double getSonicSpd()
        {
            return wfa.Sonic_Speed;
        }
        public double getProbeDelay()
        {
            return wfa.Probe_Delay_Time;
        }

    }
    /// <summary>
    /// Holds up to 1000 parallel name/speed entries. MatPnt counts the filled ones.
    /// </summary>
    public class MaterialSpd
    {
        string[] MatName = new string[1000];
        int MatPnt = 0;
        double[] MatSpd = new double [1000];

        public MaterialSpd()
        {
            // Read material file

            StreamReader tempFileReader = new StreamReader("C:\\WINDOWS\\system32\\Material.Mat");
            // Reads and discards the first line without parsing it. Parsing starts with the second
            // line.
            String fileString = tempFileReader.ReadLine();
            while (fileString != "[END]")
            {
                fileString = tempFileReader.ReadLine();
                if (fileString == null || fileString == "[END]")
                    break;
                string[] words = fileString.Split('=');
                MatName[MatPnt] = words[0];
                MatSpd[MatPnt] = Convert.ToDouble(words[1]);
                MatPnt++;
            }
            tempFileReader.Close();

            // Sort

            for (int i = 0; i < MatPnt - 1; i++)
            {
                for (int j = i + 1; j < MatPnt; j++)
                {
                    // Sorts only by the first character, so "Steel" and "Silver" are never
                    // compared further. An empty name would throw here.
                    if (MatName[i].ToCharArray()[0] > MatName[j].ToCharArray()[0])
                    {
                        String tempString;
                        double tempDouble;
                        tempString = MatName[i];
                        MatName[i] = MatName[j];
                        MatName[j] = tempString;
                        tempDouble = MatSpd[i];
                        MatSpd[i] = MatSpd[j];
                        MatSpd[j] = tempDouble;
                    }
                }
            }
        }
        public double getSpeed(string mat_name)
        {
            // Compares names in upper case, so "steel" finds "STEEL". If names repeat, the
            // earliest entry after sorting wins. An unknown name throws rather than returning a
            // default.
            for(int i=0;i<MatPnt;i++)
            {
                if(mat_name.ToUpper() == MatName[i].ToUpper())
                {
                    return MatSpd[i];
                }
            }
            throw new Exception("Material not found");
        }
    }
}
