/*
 * Reads a GDF-style biosignal recording and writes its event table back. readFile drives loading
 * in order: it reads the fixed header, then the per-signal headers, then the settings file, and
 * computes where the data starts. readDataSection then turns every sample into a float in
 * per-signal temp records and calls readEvents, which parses the event table that follows the data
 * into the shared core.EegEvents list. readAdditionalFile then merges channel lists and notes from
 * a sidecar .eventinfo file. All reads go through one cached window keyed only by the fileName
 * field. saveFile needs the startOfEventSection offset and event sample rate found during loading,
 * so it only works after readFile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Linq;

namespace core
{
    /// <summary>
    /// One instance handles one recording. It holds the decoded header values, the signals whose
    /// samples live in temp record files, and the offsets that later calls rely on.
    /// </summary>
    public class GDFFile : EegFile
    {
        /// <summary>
        /// Path used by every read. readAdditionalFile swaps it to the sidecar path during its
        /// reads and then restores it. saveFile rewrites its separators to forward slashes.
        /// </summary>
        private string fileName;

        /// <summary>
        /// data length in bytes
        /// </summary>
        private long fileBytes;

        /// <summary>
        /// Only readDataSection assigns it, setting it to false when there is no data part.
        /// </summary>
        private bool dataPartReaded = false;
        /// <summary>
        /// version of gdf
        /// </summary>
        private string version;
        /// <summary>
        /// unique identifier
        /// </summary>
        private string patientID;
        /// <summary>
        /// information flag
        /// </summary>
        private bool smoking;
        /// <summary>
        /// information flag
        /// </summary>
        private bool alcohol;
        /// <summary>
        /// information flag
        /// </summary>
        private bool drug;
        /// <summary>
        /// weight in kg
        /// </summary>
        private uint weight;
        /// <summary>
        /// in cm
        /// </summary>
        private uint height;
        /// <summary>
        /// 0-undefined, 1-male , 2-female
        /// </summary>
        private int gender;
        /// <summary>
        /// 0-undefined , 1-right , 2-left , 3-equal
        /// </summary>
        private int handedness;
        /// <summary>
        /// impairment flag
        /// </summary>
        private bool visualImpairment;
        /// <summary>
        /// impairment flag
        /// </summary>
        private bool heartImpairment;
        /// <summary>
        /// hospital and other informations
        /// </summary>
        private string recordingIdentification;
        /// <summary>
        /// defined with SCP-ECG standard
        /// </summary>
        private uint recordingLocation;
        /// <summary>
        /// 64-bit unsigned integer GDF Time, (2^32)*days.Fraction of day
        /// </summary>
        private ulong startdateAndTimeOfRecordingInt;
        private ulong equipmentProviderIdentification;
        /// <summary>
        /// DateTime in U.T.C for GDF Time, (2^32)*days.Fraction of day
        /// </summary>
        private DateTime startdateAndTimeOfRecording;
        /// <summary>
        /// stored as unsigned int Y*10000 + M*100 + D  for YYYY.MM.DD
        /// </summary>
        private uint birthday;
        /// <summary>
        /// in 256 blocks
        /// </summary>
        private ushort headerLength;
        private byte[] patientClassificationAccordingToICD;
        /// <summary>
        /// in mm
        /// </summary>
        private short headsize;
        /// <summary>
        /// in cm
        /// </summary>
        private Single positionReferenceElectrode;
        /// <summary>
        /// in cm
        /// </summary>
        private Single positionGroundElectrode;
        /// <summary>
        /// The total number of data blocks in the recorded data
        /// </summary>
        private Int64 numberOfDataRecords;
        /// <summary>
        /// The duration of a block in seconds: numerator and denominator
        /// </summary>
        private uint durationOfADataRecord;
        /// <summary>
        /// The 8 bytes at offset 244 hold the numerator in the first four and this denominator in
        /// the last four. A record lasts numerator / denominator seconds.
        /// </summary>
        private uint durationOfADataRecordDenominator;
        /// <summary>
        /// number of signals
        /// </summary>
        private ushort numberOfSignals;
        /// <summary>
        /// Offset of the first byte after the last data record. readEvents sets it and saveFile
        /// writes the new table there.
        /// </summary>
        private uint startOfEventSection;
        /// <summary>
        /// Index i holds the signal whose ID is i + 1, in header order. Channel numbers in both
        /// event formats refer to these 1-based IDs.
        /// </summary>
        private Signal[] signals;
        /// <summary>
        /// Equals 256 * headerLength once readFile has run. While it is zero, readDataSection loads
        /// neither data nor events.
        /// </summary>
        private uint startOfDataPart = 0;

        //Loading Window
        private MyLoadingWindow loadingWindow;
        /// <summary>
        /// Shared application object. It receives history messages, loads and saves settings, and
        /// owns the EegEvents list that loading fills and saving writes.
        /// </summary>
        private Core core;

        //GDF events
        private List<EEGEvent> eegEventNote = new List<EEGEvent>();
        /// <summary>
        /// Samples per second used to turn stored positions and durations into seconds when
        /// loading, and back into sample counts when saving. readEvents sets it and
        /// readAdditionalFile overwrites it with the sidecar's value.
        /// </summary>
        private float samplerateAssociatedWithEventPositions;

        /// <summary>
        /// While true, readFile prints the decoded fixed header to the console.
        /// </summary>
        private bool debugging = true;

        private FileStream signalStream;

        /// <summary>
        /// Only stores the path. Nothing is read until readFile.
        /// </summary>
        public GDFFile(String filename)
        {
            fileName = filename;
            core = Core.getCore();
        }

        public System.DateTime getStartOfRecord()
        {
            return startdateAndTimeOfRecording;
            
        }

        /// <summary>
        /// The double cast keeps the fraction. For example, 3600 records of 1/2 s each add 1800 s
        /// to the start time.
        /// </summary>
        public DateTime getEndOfRecord()
        {
            return startdateAndTimeOfRecording.AddSeconds(numberOfDataRecords * (double)durationOfADataRecord / durationOfADataRecordDenominator);
        }

        /// <summary>
        /// Truncates the 64-bit record count to int. readDataSection rejects counts above
        /// int.MaxValue before loading.
        /// </summary>
        public int getLength()
        {
            return (int)numberOfDataRecords;
        }

        public String FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// The steps must run in this order because later ones use numberOfSignals, signals and
        /// startOfDataPart set by earlier ones. The loading window created here is also used by
        /// readDataSection and readEvents, which run inside this call.
        /// </summary>
        public void readFile()
        {
            loadingWindow = new MyLoadingWindow();
            loadingWindow.setProgressText("Loading file headers");
            loadingWindow.Show();

            core.addToHistory("Loading fixed header of file");
            // Progress counts toward 100: 10 after the fixed header, up to 20 over the signal
            // headers, 10 and 20 before the data, then whatever the data and event loops add.
            loadingWindow.setProgressBarControls(100);

            Char[] gdf_version = new Char[8];
            Char[] patient_ID = new char[66];

            Byte[] patient_weight = new byte[1];
            Byte[] patient_height = new byte[1];
            Byte[] patient_info = new byte[1];  // bit 0..3 smoking,alcohol abuse,drug abuse,medication
            // bit 4..5 weight, 6..7 height

            Byte[] gender_hand_agetype = new byte[2];    // bit 0..3 gender, 4..7 VR
            // bit 8..11 handedness, 12..13 age type
            Byte[] impairment_intelligence_vs_reclocid = new byte[2]; // bit 0..1 vision impairment, 2..3 heart impairment
            // bit 4..7 intelligence 9possible values: 0=not reported, 1=below average, 2=average, 3=above average) 8..11 recordind location identification type (0=undefined, 1=ICD10, 2=ICD8, 3=ICD9, 4=SNOMED-CT) 
            Byte[] reserved1 = new byte[2];                // bit 12..15 reseverd
            Byte[] reserved3 = new byte[2];
            Byte[] recordingIdentificationInput = new byte[64];
            byte[] patientClassificationAccordingToICDInput = new byte[16];    // ID number of the patien according to the patient classification system


            byte[] startdateAndTimeOfRecordingInput = new byte[8];
            byte[] equipmentProviderIdentificationInput = new byte[8];    // id number of hearth
            byte[] headerLengthInput = new byte[2];
            byte[] reserved2 = new byte[6];
            byte[] birthdayInput = new byte[8];
            byte[] headsizeInput = new byte[6];  //unit is mm
            byte[] positionReferenceElectrodeInput = new byte[12];         // set to 0
            byte[] positionGroundElectrodeInput = new byte[12];
            byte[] numberOfDataRecordsInput = new byte[8];
            byte[] durationOfADataRecordInput = new byte[8];
            byte[] numberOfSignalsInput = new byte[2];

            // Fixed header: version at 0 (8 bytes), patient ID at 8 (66 bytes), then single bytes
            // at 84 to 86. These small reads share the cached window, so the first 20480 bytes are
            // read from disk once.
            gdf_version = splitCharArray(gdf_version, 0);
            patient_ID = splitCharArray(patient_ID, 8);

            patient_weight = splitArray(patient_weight, 84);
            patient_height = splitArray(patient_height, 85);
            patient_info = splitArray(patient_info, 86);
            gender_hand_agetype = splitArray(gender_hand_agetype, 87);
            impairment_intelligence_vs_reclocid = splitArray(impairment_intelligence_vs_reclocid, 87);
            reserved1 = splitArray(reserved1, 87);
            reserved3 = splitArray(reserved3, 87);
            recordingIdentificationInput = splitArray(recordingIdentificationInput, 88);
            patientClassificationAccordingToICDInput = splitArray(patientClassificationAccordingToICDInput, 152);

            // Bytes 168 to 255 hold the fields below, each at a fixed offset.
            startdateAndTimeOfRecordingInput = splitArray(startdateAndTimeOfRecordingInput, 168);
            equipmentProviderIdentificationInput = splitArray(equipmentProviderIdentificationInput, 176);
            headerLengthInput = splitArray(headerLengthInput, 184);
            reserved2 = splitArray(reserved2, 186);
            birthdayInput = splitArray(birthdayInput, 192);
            headsizeInput = splitArray(headsizeInput, 206);
            positionReferenceElectrodeInput = splitArray(positionReferenceElectrodeInput, 212);         // set to 0
            positionGroundElectrodeInput = splitArray(positionGroundElectrodeInput, 224);
            numberOfDataRecordsInput = splitArray(numberOfDataRecordsInput, 236);
            durationOfADataRecordInput = splitArray(durationOfADataRecordInput, 244);
            numberOfSignalsInput = splitArray(numberOfSignalsInput, 252);

            //convert to right types
            numberOfSignals = BitConverter.ToUInt16(numberOfSignalsInput, 0);
            version = charArrayToString(gdf_version);
            patientID = charArrayToString(patient_ID);
            durationOfADataRecord = BitConverter.ToUInt32(durationOfADataRecordInput, 0);
            // For example, numerator 1 and denominator 256 mean each record lasts 1/256 s.
            durationOfADataRecordDenominator = BitConverter.ToUInt32(durationOfADataRecordInput, 4);
            numberOfDataRecords = BitConverter.ToInt64(numberOfDataRecordsInput, 0);
            headerLength = BitConverter.ToUInt16(headerLengthInput, 0);
            startdateAndTimeOfRecordingInt = BitConverter.ToUInt64(startdateAndTimeOfRecordingInput, 0);

            double tempDateTime = 0;
            // The 64-bit value counts days scaled by 2^32. Dividing gives fractional days, and
            // subtracting 719529 makes day zero fall on 1970-01-01, the base used below. Example:
            // a stored value of 719530.5 * 2^32 gives 1.5 days, which is 129600 s and yields
            // 1970-01-02 12:00.
            tempDateTime += (startdateAndTimeOfRecordingInt / Math.Pow(2, 32) - 719529) * 24 * 60 * 60;
            startdateAndTimeOfRecording = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Math.Max clamps any earlier time, including a zero field, to 1970-01-01 00:00.
            startdateAndTimeOfRecording = startdateAndTimeOfRecording.AddSeconds(Math.Max(tempDateTime, 0));

            String startTime = startdateAndTimeOfRecording.ToShortDateString() + " " + startdateAndTimeOfRecording.ToLongTimeString();

            if (debugging)
            {
                Console.WriteLine("GDF version: " + version);
                Console.WriteLine("patients ID: " + patientID);
                Console.WriteLine("number of signals: " + numberOfSignals);
                Console.WriteLine("Date and time: " + startTime);
                Console.WriteLine("Number Data records: " + numberOfDataRecords);
                Console.WriteLine("Duration of Data records: " + durationOfADataRecord);
                Console.WriteLine("headerLength: " + headerLength);
            }

            loadingWindow.addToProgressBar(10);
            loadingWindow.setProgressText("Loading signal headers");
            core.addToHistory("Loading headers of signals");

            // Each signal-header field is stored as one array across all signals. So field f of
            // signal i sits at 256 + (sizes of earlier fields) * numberOfSignals + (size of f) *
            // (i - 1). With 2 signals, labels are at 256 and 272 and transducer types at 288 and
            // 368.
            signals = new Signal[numberOfSignals];
            int lastValue = 0;

            // i is 1-based because it also becomes the signal ID.
            for (int i = 1; i <= numberOfSignals; i++)
            {
                Signal temp_signal = new Signal();
                Char[] label = new Char[16];
                Char[] typeOfTransducer = new Char[80];
                Char[] physicalDimension = new Char[6];

                Byte[] physicalDimensionCode = new Byte[2];
                Byte[] physicalMinimum = new Byte[8];
                Byte[] physicalMaximum = new Byte[8];
                Byte[] digitalMinimum = new Byte[8];
                Byte[] digitalMaximum = new Byte[8];
                Byte[] lowpasFilter = new Byte[4];
                Byte[] highpasFilter = new Byte[4];
                Byte[] notchFilter = new Byte[4];
                Byte[] signalNumberOfSamples = new Byte[4];
                Byte[] typeOfData = new Byte[4];

                label = splitCharArray(label, 256 + 16 * (i - 1));
                typeOfTransducer = splitCharArray(typeOfTransducer, 256 + 16 * numberOfSignals + 80 * (i - 1));
                physicalDimension = splitCharArray(physicalDimension, 256 + 96 * numberOfSignals + 6 * (i - 1));

                physicalDimensionCode = splitArray(physicalDimensionCode, 256 + 102 * numberOfSignals + 2 * (i - 1));
                physicalMinimum = splitArray(physicalMinimum, 256 + 104 * numberOfSignals + 8 * (i - 1));
                physicalMaximum = splitArray(physicalMaximum, 256 + 112 * numberOfSignals + 8 * (i - 1));
                digitalMinimum = splitArray(digitalMinimum, 256 + 120 * numberOfSignals + 8 * (i - 1));
                digitalMaximum = splitArray(digitalMaximum, 256 + 128 * numberOfSignals + 8 * (i - 1));
                // The bytes from 136 * numberOfSignals to 204 * numberOfSignals after offset 256
                // are skipped.
                lowpasFilter = splitArray(lowpasFilter, 256 + 204 * numberOfSignals + 4 * (i - 1));
                highpasFilter = splitArray(highpasFilter, 256 + 208 * numberOfSignals + 4 * (i - 1));
                notchFilter = splitArray(notchFilter, 256 + 212 * numberOfSignals + 4 * (i - 1));
                signalNumberOfSamples = splitArray(signalNumberOfSamples, 256 + 216 * numberOfSignals + 4 * (i - 1));
                typeOfData = splitArray(typeOfData, 256 + 220 * numberOfSignals + 4 * (i - 1));

                // There is no trimming, so padding in the fixed-width text fields stays in the
                // strings.
                temp_signal.label = charArrayToString(label);
                temp_signal.typeOfTransducer = charArrayToString(typeOfTransducer);
                temp_signal.physicalDimension = charArrayToString(physicalDimension);

                temp_signal.physicalDimensionCode = BitConverter.ToUInt16(physicalDimensionCode, 0);
                temp_signal.physicalMinimum = BitConverter.ToDouble(physicalMinimum, 0);
                temp_signal.physicalMaximum = BitConverter.ToDouble(physicalMaximum, 0);
                temp_signal.digitalMinimum = BitConverter.ToDouble(digitalMinimum, 0);
                temp_signal.digitalMaximum = BitConverter.ToDouble(digitalMaximum, 0);
                temp_signal.Lowpas = BitConverter.ToSingle(lowpasFilter, 0);
                temp_signal.Highpas = BitConverter.ToSingle(highpasFilter, 0);
                temp_signal.Notch = BitConverter.ToSingle(notchFilter, 0);
                temp_signal.SamplesPerRecord = BitConverter.ToUInt32(signalNumberOfSamples, 0);
                temp_signal.typeOfData = BitConverter.ToUInt32(typeOfData, 0);
                temp_signal.ID = i;

                signals[i - 1] = temp_signal;

                // Integer division spreads 20 points over the loop. With 3 signals the targets are
                // 6, 13 and 20, so the bar gets +6, +7 and +7.
                if (lastValue != (20 * i / numberOfSignals))
                {
                    loadingWindow.addToProgressBar(20 * i / numberOfSignals - lastValue);
                    lastValue = 20 * i / numberOfSignals;
                }

                Console.WriteLine("PMAX: " + temp_signal.physicalMaximum);
                Console.WriteLine("PNIM: " + temp_signal.physicalMinimum);
                

            }

                loadingWindow.setProgressText("Loading signals");
            //load settings
                String settingsPath = fileName;
                // Swaps everything after the last dot for .stgs, so the path must contain a dot.
                settingsPath = settingsPath.Substring(0, settingsPath.LastIndexOf(".")) + ".stgs";

                // Settings saved beside the recording take precedence. Otherwise the personal
                // settings under the start-up path's data folder are loaded.
                if (System.IO.File.Exists(settingsPath))
                {
                    core.LoadSettings(settingsPath, true);
                }
                else
                {
                    String pompath = core.StartUpPath;
                    pompath.Replace("\\\\", "\\");
                    pompath.Replace("\\", "\\\\");
                    core.LoadSettings(pompath + "\\data\\personal.stgs", true);
                }

            core.addToHistory("Loading variable headers of file");
            // Data start is 256 * headerLength. For example, headerLength 3 puts the first record
            // at byte 768.
            startOfDataPart = Convert.ToUInt32(readThirdHeader());
                loadingWindow.setProgressText("Loading additional file info");
            loadingWindow.addToProgressBar(10);

            //read all data!!!
            core.addToHistory("Loading data from signals");

            loadingWindow.addToProgressBar(20);
            loadingWindow.setProgressText("Loading data from signals");


            // Fills the signal records and then reads the event table after them. Both steps use
            // startOfDataPart, set just above.
            this.readDataSection();


            core.addToHistory(numberOfSignals + " signals loaded.");


            core.addToHistory("GDF file was succesfully loaded.");

            String additionalFilePath = fileName;
            // The sidecar shares the recording's path up to the last dot.
            additionalFilePath = additionalFilePath.Substring(0, additionalFilePath.LastIndexOf(".")) + ".eventinfo";

            loadingWindow.setProgressText("Loading additional event data");
            // Must run after readDataSection, because it matches sidecar entries against the
            // events already in core.EegEvents.
            readAdditionalFile(additionalFilePath);

            loadingWindow.Close();
            loadingWindow = null;


            // If settings loading left no colors, one entry with ID 9999 and opacity 102 is added.
            if (Settings.EVENT_COLORS.Length == 0)
            {
                EventColor temp = new EventColor(false);
                temp.ID = 9999;
                temp.setColor("0xff0000");
                temp.setOpacity(102);
                Settings.addColor(temp);
            }



        }
        /// <summary>
        /// Find existing event in the array
        /// </summary>
        /// <param name="position"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        private EEGEvent findEvent(float position, float duration, int type)
        {
            // Returns the first event not yet marked addingDone whose position, duration (exact
            // float seconds) and color ID all equal the arguments, or null if none does.
            // readAdditionalFile marks each match addingDone, so identical entries pair up one to
            // one in list order.
            foreach (EEGEvent ev in core.EegEvents)
            {
                if (!ev.addingDone)
                {
                    if (ev.Position == position && ev.color.ID == type)
                    {
                        if (ev.Duration == duration)
                        {
                            return ev;
                        }
                    }
                }
            }
            return null;
        }

        public DateTime StartDateTime
        {
            get
            {
                return startdateAndTimeOfRecording;
            }
        }

        public void saveFile(String fileName)
        {
            // OpenOrCreate keeps existing bytes. The SetLength call further down cuts off anything
            // past the new table.
            FileStream fileToOpen = new FileStream(fileName, FileMode.OpenOrCreate);
            BinaryWriter binaryWriter = new BinaryWriter(fileToOpen);
            fileName = fileName.Replace("\\", "/");
            FileName = FileName.Replace("\\", "/");
            // Both paths are compared after separator normalization; assigning FileName rewrites
            // the field itself. For a different target, the whole source is copied first, so the
            // header and data keep their offsets and startOfEventSection points to the same place
            // in the copy. When both paths are the same file, only the table area is overwritten.
            if (Path.GetFullPath(FileName) != Path.GetFullPath(fileName))
            {
                FileStream streamOdkud = new FileStream(FileName, FileMode.Open, FileAccess.Read); streamOdkud.Position = fileToOpen.Position = 0;
                streamOdkud.CopyTo(fileToOpen, CONSTANT.SIGNAL_RECORD_COPY_BUFFER_LENGTH);
                streamOdkud.Close();

            }

            // Relies on readFile having loaded data; without that, startOfEventSection is 0 and
            // the table starts at the file's first byte.
            fileToOpen.Position = startOfEventSection;
            core.addToHistory("saving gdf file to: " + fileName);
            // mode 3: the table holds channels and durations too
            int firstByte = 3;
            Byte[] Output1 = new Byte[1];
            Output1 = convertToByteArr(firstByte, Output1);
            MyWrite(binaryWriter, Output1);
            int numberOfEvents = core.EegEvents.Count;
            // The count occupies 3 bytes: the low three bytes of the int. For example, 70000 is
            // written as 0x70, 0x11, 0x01.
            Byte[] Output2 = new Byte[3];
            Output2 = convertToByteArr(numberOfEvents, Output2);
            MyWrite(binaryWriter, Output2);
            float SampleRate = samplerateAssociatedWithEventPositions;
            Byte[] Output3 = new Byte[4];
            Output3 = convertToByteArr(SampleRate, Output3);
            // Table for N events: positions (4 bytes each) at 0, types (2) at 4N, channels (2) at
            // 6N, durations (4) at 8N and event IDs (2) at 12N; bytes 14N to 16N stay zero. With N
            // = 2, the IDs sit at 24 to 27 and bytes 28 to 31 are zero.
            Byte[] Output6 = new Byte[numberOfEvents * 16];
            MyWrite(binaryWriter, Output3);
            binaryWriter.Flush();
            Console.WriteLine("saving " + numberOfEvents + " events");
            int events = 0;
            foreach (EEGEvent e in core.EegEvents.ToArray())
            {
                int typ = e.color.ID;
                // Channel 0 is written for events with no signal or with several signals.
                int trace = 0;
                // Converts seconds to samples: 2.0 s at 256 Hz gives 512. Math.Round rounds exact
                // halves to the even neighbour.
                int pos = (int)Math.Round(e.Position * SampleRate);
                // a trace's signal is composed of the recording's channels: the first one is written
                if (e.Signals.Length == 1) trace = e.Signals[0] is ModularSignal ? ((ModularSignal)e.Signals[0]).getIDs().FirstOrDefault() : e.Signals[0].ID;
                if (e.Signals.Length > 1) Console.WriteLine("detekovan event s vice kanaly");
                int dur = (int)Math.Round(e.Duration * SampleRate);
                Byte[] Output4 = new Byte[4];
                Byte[] Output5 = new Byte[2];
                Byte[] Output7 = new Byte[2];
                Byte[] Output8 = new Byte[4];
                Byte[] Output9 = new Byte[2];
                Output4 = convertToByteArr(pos, Output4);
                // Type, channel and ID keep only their low 16 bits.
                Output5 = convertToByteArr(typ, Output5);
                Output7 = convertToByteArr(trace, Output7);
                Output8 = convertToByteArr(dur, Output8);
                Output9 = convertToByteArr(e.ID, Output9);

                for (int i = 0; i < Output4.Length; i++)
                {
                    Output6[events * 4 + i] = Output4[i];
                }
                for (int i = 0; i < Output5.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 4 + i] = Output5[i];
                }
                for (int i = 0; i < Output7.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 6 + i] = Output7[i];
                }
                for (int i = 0; i < Output8.Length; i++)
                {
                    Output6[events * 4 + numberOfEvents * 8 + i] = Output8[i];
                }
                for (int i = 0; i < Output9.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 12 + i] = Output9[i];
                }

                events++;
            }
            MyWrite(binaryWriter, Output6);
            // Flushing first makes Position include everything the writer buffered, so SetLength
            // cuts exactly after the table.
            binaryWriter.Flush();
            // an older, longer file at this path ends with the new table
            fileToOpen.SetLength(fileToOpen.Position);
            binaryWriter.Close();
            fileToOpen.Close();
            core.addToHistory("done");

            //SAVING EVENTINFO

            String additionalFilePath = fileName;
            // The sidecar and the settings are written next to the target path, not the source.
            additionalFilePath = additionalFilePath.Substring(0, additionalFilePath.LastIndexOf(".")) + ".eventinfo";

            saveAdditionalFile(additionalFilePath);

            //SAVIGN SETTINGS

            String settingsPath = fileName;
            settingsPath = settingsPath.Substring(0, settingsPath.LastIndexOf(".")) + ".stgs";

            core.SaveSettings(settingsPath);
        }

        /// <summary>
        /// Keeps only the low byte of each char, so a char above 255 loses its high byte.
        /// </summary>
        private static Byte[] convertToByteArr(Char[] c)
        {
            Byte[] output = new Byte[c.Length];
            for (int i = 0; i < c.Length; i++)
            {
                output[i] = (byte)c[i];
            }
            return output;
        }

        /// <summary>
        /// Copies the first pole.Length bytes of the int, in machine byte order, into pole and
        /// returns that same array; positions past the int's 4 bytes become zero. With a 2-byte
        /// pole, 70000 (0x11170) becomes 0x70, 0x11, which reads back as 4464.
        /// </summary>
        private Byte[] convertToByteArr(int whatToConvert, Byte[] pole)
        {
            Byte[] podPole = null;

            podPole = BitConverter.GetBytes(whatToConvert);
            for (int i = 0; i < pole.Length; i++)
            {
                if (i < podPole.Length)
                {
                    pole[i] = podPole[i];
                }
                else
                {
                    pole[i] = 0;
                }
            }
            return pole;
        }

        /// <summary>
        /// Same truncation and zero fill as the int overload, for uint values.
        /// </summary>
        private Byte[] convertToByteArr(uint whatToConvert, Byte[] pole)
        {
            Byte[] podPole = null;

            podPole = BitConverter.GetBytes(whatToConvert);
            for (int i = 0; i < pole.Length; i++)
            {
                if (i < podPole.Length)
                {
                    pole[i] = podPole[i];
                }
                else
                {
                    pole[i] = 0;
                }
            }
            return pole;
        }

        /// <summary>
        /// A 4-byte pole receives exactly the bytes of the single-precision value.
        /// </summary>
        private Byte[] convertToByteArr(float whatToConvert, Byte[] pole)
        {
            Byte[] podPole = null;

            podPole = BitConverter.GetBytes(whatToConvert);
            for (int i = 0; i < pole.Length; i++)
            {
                if (i < podPole.Length)
                {
                    pole[i] = podPole[i];
                }
                else
                {
                    pole[i] = 0;
                }
            }
            return pole;
        }

        /// <summary>
        /// Needs the state readFile sets up: signals, numberOfDataRecords, startOfDataPart and the
        /// open loading window used for progress.
        /// </summary>
        public void readDataSection()
        {
            if (startOfDataPart != 0)
            {

                // Bytes one record takes across all signals. For example, two signals with 2-byte
                // samples and 256 samples per record give 1024.
                long bytesPerRecord = 0;
                foreach (Signal s in signals)
                {
                    bytesPerRecord += (long)s.getDataLength() * s.SamplesPerRecord;
                }
                long availableDataBytes = new FileInfo(fileName).Length - startOfDataPart;
                // Rejects a negative count, a count above int.MaxValue, or one whose records would
                // not fit after the data start. With 1024 bytes per record and 1,000,000 available
                // bytes, at most 976 records pass. The division is skipped when bytesPerRecord is
                // 0.
                if (numberOfDataRecords < 0 || numberOfDataRecords > int.MaxValue
                    || (bytesPerRecord > 0 && numberOfDataRecords > availableDataBytes / bytesPerRecord)
                    || (bytesPerRecord > availableDataBytes && numberOfDataRecords > 0))
                {
                    throw new InvalidDataException("The data records declared in the header do not fit in the file.");
                }

                uint RecordOffset = 0;
                //create temporary folder
                String DirPath = Path.GetTempPath();
                DirPath.Replace("\\\\", "\\");
                DirPath.Replace("\\", "\\\\");
                DirPath += "\\alenka_data\\";
                Directory.CreateDirectory(DirPath);

                int lastValue = 0;
                for (int i = 0; i < signals.Length; i++)
                {
                    Signal sig = signals[i];
                    // Here RecordOffset is each signal's byte offset inside one record. In the
                    // 1024-byte example, the first signal starts at 0 and the second at 512.
                    sig.numberOfSamples = sig.SamplesPerRecord * Convert.ToUInt32(numberOfDataRecords);
                    sig.records = new SignalRecords(sig);
                    sig.records.RecordOffset = (int)RecordOffset;
                    uint singleRecordLength = sig.getDataLength();
                    RecordOffset += singleRecordLength * sig.SamplesPerRecord;
                    // The name joins the signal's text, its ID and the current date and time parts
                    // as plain digits with no padding or separators.
                    String TempFilePath = sig.ToString() + "_" + sig.ID + "_" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day
                        + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second;
                    TempFilePath = DirPath + TempFilePath + ".tmp";
                    sig.FileName = TempFilePath;
                    Console.WriteLine("create new tmp file as: " + TempFilePath);

                    if (lastValue != (10 * i / signals.Length))
                    {
                        loadingWindow.addToProgressBar(10 * i / numberOfSignals - lastValue);
                        lastValue = 10 * i / signals.Length;
                    }
                }

                // From here on, RecordOffset is a running offset over the whole data part. After
                // the last record it equals the total data size.
                RecordOffset = 0;
                lastValue = 0;

                // Records follow one another, and inside a record each signal's samples are
                // contiguous in signal order. The reads therefore move strictly forward, and the
                // cached window reloads about once per 20470 bytes.
                for (int i = 0; i < numberOfDataRecords; i++)
                {
                    for (int j = 0; j < numberOfSignals; j++)
                    {
                        Signal sig = signals[j];
                        //accurate length of the data in a signal
                        uint length = sig.getDataLength();
                        Byte[] temp = new Byte[length];
                        for (uint k = 0; k < sig.SamplesPerRecord; k++)
                        {
                            // The signal decodes each sample in its own data format, and the
                            // result is written as a 4-byte float to both its records and its
                            // origRecord records.
                            temp = ReadByteArrayFromFile(startOfDataPart + k * length + RecordOffset, length);
                            float value = sig.getValueFromByteArray(temp);
                            temp = BitConverter.GetBytes(value);

                            MyWrite(sig.records.binaryWriter, temp);
                            MyWrite(sig.origRecord.records.binaryWriter, temp);
                        }
                        RecordOffset += length * sig.SamplesPerRecord;

                    }
                    if (lastValue != 20 * i / numberOfDataRecords)
                    {
                        loadingWindow.addToProgressBar((int)(20 * i / numberOfDataRecords - lastValue));
                        lastValue = (int)(20 * i / numberOfDataRecords);
                    }
                }
                //COPY BINARY FOLDERS##############
                foreach (Signal sig in signals)
                {
                    CopyStream(sig.records, sig.origRecord.records);
                    CopyStream(sig.records, sig.fftRecord.records);
                    sig.RecordState = Signal.SignalRecordState.INTERNAL;
                }

                loadingWindow.setProgressText("Loading events");

                // The event table starts right after the last data byte.
                this.readEvents(startOfDataPart + RecordOffset);
            }
            else dataPartReaded = false;
        }
        /// <summary>
        /// Rewinds both streams, copies input into output from the start, and sets NeedRebuff on
        /// both.
        /// </summary>
        public static void CopyStream(SignalRecords input, SignalRecords output)
        {
            input.fileStream.Position = output.fileStream.Position = 0;
            input.fileStream.CopyTo(output.fileStream);
            input.NeedRebuff = output.NeedRebuff = true;
        }

        /// <summary>
        /// Reads the event table at offset, using the layout saveFile writes: a mode byte, a 3-byte
        /// count, a float sample rate, then arrays at offset + 8.
        /// </summary>
        private void readEvents(uint offset)
        {
            startOfEventSection = offset;
            Byte[] numberOfEvents = new Byte[1];
            Byte[] numberOfNonTimeEvents = new Byte[3];
            Byte[] eventSampleRate = new Byte[4];

            numberOfEvents = splitArray(numberOfEvents, offset);
            numberOfNonTimeEvents = splitArray(numberOfNonTimeEvents, offset + 1);
            eventSampleRate = splitArray(eventSampleRate, offset + 4);

            // Only the first two of the three count bytes are decoded, so the count read here is
            // at most 65535.
            int mode = numberOfEvents[0];
            ushort pocetEventu =BitConverter.ToUInt16(numberOfNonTimeEvents,0);
            samplerateAssociatedWithEventPositions = BitConverter.ToSingle(eventSampleRate, 0);
            // Without an event table, events are stored at the signals' rate (samples per second).
            if (samplerateAssociatedWithEventPositions == 0) samplerateAssociatedWithEventPositions = signals[0].SamplesPerRecord;

            Console.WriteLine("pocetEventu: " + pocetEventu);
            int lastValue = 0;

            // For N events, position k is at offset + 8 + 4k, type at + 8 + 4N + 2k, channel at +
            // 8 + 6N + 2k and duration at + 8 + 8N + 4k. With N = 3, the first duration is at
            // offset + 32.
            for (int i = 0; i < pocetEventu; i++)
            {
                Byte[] Position = new Byte[4];
                Byte[] Type = new Byte[2];
                Byte[] Trace = new Byte[2];
                Byte[] Duration = new Byte[4];
                Position = splitArray(Position, (int)(offset + 8 + 4 * i));
                Type = splitArray(Type, (int)(offset + 8 + pocetEventu * 4 + 2 * i));
                Trace = splitArray(Trace, (int)(offset + 8 + pocetEventu * 6 + 2 * i));
                Duration = splitArray(Duration, (int)(offset + 8 + pocetEventu * 8 + 4 * i));

                UInt32 position = BitConverter.ToUInt32(Position, 0);
                ushort type = BitConverter.ToUInt16(Type, 0);
                ushort trace = BitConverter.ToUInt16(Trace, 0);
                UInt32 duration = BitConverter.ToUInt32(Duration, 0);
                EEGEvent ev = new EEGEvent();

                // IDs continue from the current list size, so they are 1-based and follow file
                // order.
                ev.ID = core.EegEvents.Count + 1;
                // Sample counts become seconds: position 512 at 256 Hz is 2.0 s.
                ev.Position = position / samplerateAssociatedWithEventPositions;
                ev.Duration = duration / samplerateAssociatedWithEventPositions;
                // Channel numbers are 1-based. A value of 0, or one past the last signal, leaves
                // the event without a signal.
                if (trace <= signals.Length && trace>0)
                {
                    ev.addSignal(signals[trace - 1]);
                }

                // The stored type selects the event's color entry from Settings.
                ev.color = Settings.EVENT_COLOR(type);
                core.EegEvents.Add(ev);

                if (lastValue != 10 * i / pocetEventu)
                {
                    loadingWindow.addToProgressBar(10 * i / pocetEventu - lastValue);
                    lastValue = 10 * i / pocetEventu;
                }

            }

            Console.WriteLine("real pocetEventu: " + core.EegEvents.Count);
        }

        // returns ofset to the start of data
        public int readThirdHeader()
        {

            Byte[] numOfThirdHeader = new Byte[1];
            Byte[] thirdHeaderSize = new Byte[4];
            // 256 * (numberOfSignals + 1) is the first byte after the 256-byte fixed header and
            // the 256 bytes of header per signal. A tag byte and a 3-byte size are read there and
            // again at the following entry.
            numOfThirdHeader = splitArray(numOfThirdHeader, 256 * (numberOfSignals + 1));
            thirdHeaderSize = splitArray(thirdHeaderSize, 256 * (numberOfSignals + 1) + 1);
            int i = numOfThirdHeader[0];
            int j = thirdHeaderSize[0] + thirdHeaderSize[1] + thirdHeaderSize[2];

            numOfThirdHeader = splitArray(numOfThirdHeader, 256 * (numberOfSignals + 1) + 4 + j);
            thirdHeaderSize = splitArray(thirdHeaderSize, 256 * (numberOfSignals + 1) + 5 + j);
            i = numOfThirdHeader[0];
            j = thirdHeaderSize[0] + thirdHeaderSize[1] + thirdHeaderSize[2];
            // The result depends only on headerLength, counted in 256-byte blocks: 3 blocks give
            // 768.
            return 256 * headerLength;
        }


        /// <summary>
        /// Each byte becomes 8 binary digits, most significant first, followed by a space, and a
        /// newline follows every ent bytes. For example, [5, 255] with ent 2 gives "00000101
        /// 11111111 \n". An ent of 0 throws DivideByZeroException.
        /// </summary>
        public static String ByteArrayToString(Byte[] ba, int ent)
        {
            String hex = "";
            int j = 0;
            foreach (Byte b in ba)
            {
                int i = b;
                int n;
                n = 128;
                for (; n > 0; n = n / (2))
                {
                    if ((i & n) != 0) { hex += "1"; }
                    if ((i & n) == 0) { hex += "0"; }
                }
                j++;
                hex += " ";
                if (j % ent == 0)
                {
                    hex += "\n";
                }
            }
            return hex;
        }

        /// <summary>
        /// Prints each completed group of ent bytes as one console line. Bytes after the last full
        /// group are not printed.
        /// </summary>
        public static void ByteArrayToStringWrite(Byte[] ba, int ent)
        {
            String hex = "";
            int j = 0;
            foreach (Byte b in ba)
            {
                int i = b;
                int n;
                n = 128;
                for (; n > 0; n = n / (2))
                {
                    if ((i & n) != 0) { hex += "1"; }
                    if ((i & n) == 0) { hex += "0"; }
                }
                j++;
                hex += " ";
                if (j % ent == 0)
                {
                    Console.WriteLine(hex);
                    hex = "";
                }
            }
        }

        /// <summary>
        /// Reads the whole file in one call and stores its length in fileBytes. The length is cast
        /// to int because ReadBytes takes an int count.
        /// </summary>
        private Byte[] ReadWholeFile()
        {
            // Open read-only 
            FileStream fileToRead = new FileStream(fileName,
                FileMode.Open,
                FileAccess.Read);

            BinaryReader binaryReader = new BinaryReader(fileToRead);
            fileBytes = new FileInfo(fileName).Length;

            return binaryReader.ReadBytes((int)fileBytes);
        }
        /// <summary>
        /// start is ofset in bytes
        /// </summary>
        int buffer_length = 10240 * 2;
        /// <summary>
        /// One window of buffer_length bytes shared by all reads, whatever the file. Code that
        /// switches fileName sets this to null to force a reload.
        /// </summary>
        Byte[] binary_buffer;
        /// <summary>
        /// File offset of binary_buffer[0].
        /// </summary>
        uint buffer_start = 0;
        /// <summary>
        /// The FileName parameter is not used; the file opened is the fileName field. A request
        /// longer than buffer_length cannot fit in the window.
        /// </summary>
        public Byte[] ReadByteArrayFromFile(String FileName, uint start, uint length)
        {

            Byte[] data = new Byte[length];


            // Reloads when start is before the window, when there is no window yet, or when the
            // request would end within 10 bytes of the window's end. Example: with a window at 0
            // and length 4, start 20465 is served from memory, while 20466 reloads a window
            // beginning at 20466.
            if ((start < buffer_start) || (start >= buffer_start + buffer_length - 10 - length) || (binary_buffer == null))
            {
                FileStream fileToRead = new FileStream(fileName,
               FileMode.Open,
               FileAccess.Read);

                BinaryReader binaryReader = new BinaryReader(fileToRead);

                Byte[] bufferDatas = new Byte[buffer_length];
                binaryReader.BaseStream.Position = start;
                bufferDatas = binaryReader.ReadBytes(buffer_length);
                binary_buffer = new Byte[buffer_length];
                // Near the end of the file ReadBytes returns fewer bytes. The rest of the new
                // buffer stays zero, so reads past the end give zeros.
                Array.Copy(bufferDatas, binary_buffer, bufferDatas.Length);
                buffer_start = start;

                binaryReader.Close();
                fileToRead.Close();


            }
            Array.Copy(binary_buffer, (int)(start - buffer_start), data, 0, data.Length);


            return data;

        }

        private Byte[] ReadByteArrayFromFile(uint start, uint length)
        {
            return ReadByteArrayFromFile(fileName, start, length);
        }

        private Byte[] ReadByteArrayFromFile(int start, int length)
        {
            return ReadByteArrayFromFile(fileName, (uint)start, (uint)length);

        }
        /// <summary>
        /// The path argument is ignored here as well; the fileName field is read.
        /// </summary>
        private Byte[] ReadByteArrayFromFile(String FileName, int start, int length)
        {
            return ReadByteArrayFromFile(fileName, (uint)start, (uint)length);
        }

        /// <summary>
        /// Fills the caller's array from the file at start and returns the same array.
        /// </summary>
        private Byte[] splitArray(Byte[] output, int start)
        {
            Byte[] input = ReadByteArrayFromFile(start, output.Length);

            for (int i = 0; i < output.Length; i++)
            {
                if (i < input.Length)
                {
                    output[i] = input[i];
                }
                else
                {
                    output[i] = 0;
                }
            }
            return output;
        }
        private Byte[] splitArray(Byte[] output, uint start)
        {
            Byte[] input = ReadByteArrayFromFile((int)start, output.Length);

            for (int i = 0; i < output.Length; i++)
            {
                output[i] = input[i];

            }
            return output;
        }
        /// <summary>
        /// Each byte becomes the char with the same code (0 to 255), with no text decoding.
        /// </summary>
        private Char[] splitCharArray(Char[] output, int start)
        {
            Byte[] input = ReadByteArrayFromFile(start, output.Length);

            for (int i = 0; i < output.Length; i++)
            {
                output[i] = (Char)input[i];

            }
            return output;
        }

        private string charArrayToString(Char[] input)
        {
            return new string(input);
        }


        /// <summary>
        /// Returns the internal array itself, so changes to its elements are seen by this class.
        /// </summary>
        public Signal[] getSignals()
        {
            return signals;
        }



        /// <summary>
        /// Keeps header order and includes only signals flagged active.
        /// </summary>
        public Signal[] getActiveSignals()
        {
            List<Signal> output = new List<Signal>();
            foreach (Signal s in signals)
            {
                if (s.active) output.Add(s);
            }
            return output.ToArray();
        }

        /// <summary>
        /// Takes a zero-based index, so signal ID n is found at n - 1. Returns null outside the
        /// array.
        /// </summary>
        public Signal getSignal(int id)
        {
            if (id < 0) return null;
            if (id > signals.Length - 1) return null;

            return signals[id];
        }

        /// <summary>
        /// getEvents, addEvent and removeEvent work on eegEventNote, a list separate from
        /// core.EegEvents, which loading and saving use.
        /// </summary>
        public List<EEGEvent> getEvents()
        {
            return eegEventNote;
        }

        public void addEvent(EEGEvent e)
        {
            eegEventNote.Add(e);
        }

        public void removeEvent(EEGEvent e)
        {
            eegEventNote.Remove(e);
        }

        /// <summary>
        /// Sidecar layout, as written by saveAdditionalFile: a mode byte, a 3-byte count N and a
        /// float rate, then a 16N table. After the table come the 2-byte signal IDs of all events
        /// in order, then all note texts back to back.
        /// </summary>
        public void readAdditionalFile(String filename)
        {

            if (System.IO.File.Exists(filename))
            {
            // Reads go through the shared window and the fileName field, so the field is pointed
            // at the sidecar and the window is cleared to stop stale recording bytes from being
            // served.
            core.addToHistory("Loading info file: " + fileName);
                String originalFilename = fileName;
                fileName = filename;
                binary_buffer = null;

                Byte[] mode_input = new Byte[1];
                Byte[] numberOfEvents_input = new Byte[3];
                Byte[] eventSampleRate = new Byte[4];
                mode_input = splitArray(mode_input, 0);
                numberOfEvents_input = splitArray(numberOfEvents_input, 1);
                eventSampleRate = splitArray(eventSampleRate, 4);

                int mode = mode_input[0];
                ushort numberOfEvents = BitConverter.ToUInt16(numberOfEvents_input, 0);
                samplerateAssociatedWithEventPositions = BitConverter.ToSingle(eventSampleRate, 0);
            core.addToHistory(numberOfEvents + " events found.");
                int prevus = 0;
                int pocetVsech = 0;
                ushort pocSignals;
                // First pass: adds up the per-event signal counts stored at 8 + 12N + 2k, to find
                // where the note texts begin, after all signal IDs.
                for (int k = 0; k < numberOfEvents; k++)
                {
                    Byte[] pomByte = new Byte[2];
                    pomByte = splitArray(pomByte, 8 + numberOfEvents * 12 + 2 * k);
                    pocSignals = BitConverter.ToUInt16(pomByte, 0);
                    pocetVsech += pocSignals;
                }
                // Example: N = 2, where event 0 lists 1 signal and event 1 lists 2. The IDs occupy
                // bytes 40–41 and 42–45, and texts start at 46. If event 0's note is 5 bytes,
                // event 1's note starts at 51; i tracks this running text offset.
                for (int k = 0, i = 0; k < numberOfEvents; k++)
                {
                    Byte[] Position = new Byte[4];
                    Byte[] Type = new Byte[2];
                    Byte[] Trace = new Byte[2];
                    Byte[] Duration = new Byte[4];


                    Byte[] Text_offset = new Byte[2];
                    Byte[] numberOfSignals1 = new Byte[2];
                    Position = splitArray(Position, 8 + 4 * k);
                    Type = splitArray(Type, 8 + numberOfEvents * 4 + 2 * k);
                    Trace = splitArray(Trace, 8 + numberOfEvents * 6 + 2 * k);
                    Duration = splitArray(Duration, 8 + numberOfEvents * 8 + 4 * k);
                    // The value at 12N is the event's signal count and the value at 6N is its note
                    // length, matching where saveAdditionalFile puts them.
                    Text_offset = splitArray(Text_offset, 8 + numberOfEvents * 12 + 2 * k);
                    numberOfSignals1 = splitArray(numberOfSignals1, 8 + numberOfEvents * 6 + 2 * k);

                    UInt32 position = BitConverter.ToUInt32(Position, 0);
                    ushort type = BitConverter.ToUInt16(Type, 0);
                    pocSignals = BitConverter.ToUInt16(Text_offset, 0);
                    UInt32 duration = BitConverter.ToUInt32(Duration, 0);
                    ushort trace = BitConverter.ToUInt16(Trace, 0);
                    ushort textLength = BitConverter.ToUInt16(numberOfSignals1, 0);


                    // Pairs this entry with an event loaded from the recording by position,
                    // duration and type. Its signals are replaced by the sidecar's list.
                    EEGEvent ev = findEvent(position / samplerateAssociatedWithEventPositions, duration / samplerateAssociatedWithEventPositions, type);
                    if (ev != null)
                    {
                        ev.clearSignals();

                    }



                    for (int l = 0; l < pocSignals; l++)
                    {

                        Byte[] traceIndex = new Byte[2];
                        // prevus is the byte offset of this event's first signal ID inside the ID
                        // area.
                        traceIndex = splitArray(traceIndex, 8 + numberOfEvents * 16 + prevus + 2 * l);
                        ushort val = BitConverter.ToUInt16(traceIndex, 0);
                        // Every nonzero value goes into montageTraceIndexes, even one past the
                        // last signal. Only values from 1 to signals.Length attach a signal.
                        if (val > 0 && ev != null)
                        {
                            ev.montageTraceIndexes.Add(val);
                        }

                        if (val > 0 && val <= signals.Length)
                        {
                            if (ev != null)
                            {
                                ev.addSignal(signals[val - 1]);

                            }
                        }

                    }
                    if (pocSignals > 1)
                    {
                        Console.WriteLine("************************");
                    }
                    // Each signal ID takes 2 bytes.
                    prevus += pocSignals * 2;
                    Byte[] pomInput = new Byte[textLength];
                    Char[] pomInput2 = new Char[textLength];
                    pomInput = splitArray(pomInput, pocetVsech * 2 + i + 8 + numberOfEvents * 16);
                    i += textLength;
                    // Uses the same system default encoding that saveAdditionalFile uses to write
                    // notes.
                    pomInput2 = System.Text.Encoding.Default.GetString(pomInput).ToCharArray();
                    if (ev != null)
                    {
                        ev.Note = new string(pomInput2);
                        if (ev.Note.Length > 0)
                        {
                            // Only events with a non-empty note get montage info here.
                            ev.getMontageInfo();
                        }

                        // Marks the event so that findEvent does not match it again.
                        ev.addingDone = true;
                    }
                }
                // Restores the recording path and clears the window, so later reads reload from
                // the recording.
                fileName = originalFilename;
                binary_buffer = null;
                core.addToHistory(fileName + " succesfully loaded.");
            }
            else
            {
                // Without a sidecar, every loaded event gets montage info.
                foreach (EEGEvent ev in core.EegEvents)
                {
                    ev.getMontageInfo();
                }
            }
        }

        public void saveAdditionalFile(String fileName)
        {
            core.addToHistory("saving info file to: " + fileName);
            // FileMode.Create truncates any existing sidecar.
            FileStream fileToOpen = new FileStream(fileName, FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter(fileToOpen);
            int firstByte = 1;
            Byte[] Output1 = new Byte[1];
            Output1 = convertToByteArr(firstByte, Output1);
            MyWrite(binaryWriter, Output1);
            int numberOfEvents = core.EegEvents.Count;
            Byte[] Output2 = new Byte[3];
            Output2 = convertToByteArr(numberOfEvents, Output2);
            MyWrite(binaryWriter, Output2);
            float SampleRate = samplerateAssociatedWithEventPositions;
            Byte[] Output3 = new Byte[4];
            Output3 = convertToByteArr(SampleRate, Output3);
            MyWrite(binaryWriter, Output3);

            // Table for N events: positions at 0, types at 4N, note lengths at 6N, durations at
            // 8N, signal counts at 12N and event IDs at 14N. These fill all 16N bytes.
            Byte[] Output6 = new Byte[numberOfEvents * 16];
            List<Byte> Output7 = new List<Byte>();
            List<Byte> Output8 = new List<Byte>();
            int events = 0;
            foreach (EEGEvent e in core.EegEvents.ToArray())
            {
                int typ = e.color.ID;
                int pos = (int)Math.Round(e.Position * SampleRate);
                int count = e.Signals.Length;
                int dur = (int)Math.Round(e.Duration * SampleRate);
                Byte[] comment = new Byte[0];
                // A null note counts as length 0 and adds no text bytes.
                if (e.Note != null)
                {
                    comment = System.Text.Encoding.Default.GetBytes(e.Note);
                    Output8.AddRange(comment);
                }
                int textLength = comment.Length;

                Byte[] Output4 = new Byte[4];
                Byte[] Output5 = new Byte[2];
                Byte[] Output9 = new Byte[2];
                Byte[] Output10 = new Byte[2];
                Byte[] Output11 = new Byte[4];
                Byte[] Output12 = new Byte[2];

                Output4 = convertToByteArr(pos, Output4);
                Output5 = convertToByteArr(typ, Output5);
                Output10 = convertToByteArr(count, Output10);
                Output9 = convertToByteArr(textLength, Output9);
                Output11 = convertToByteArr(dur, Output11);
                Output12 = convertToByteArr(e.ID, Output12);


                for (int i = 0; i < Output4.Length; i++)
                {
                    Output6[events * 4 + i] = Output4[i];
                }
                for (int i = 0; i < Output5.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 4 + i] = Output5[i];
                }
                for (int i = 0; i < Output9.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 6 + i] = Output9[i];
                }
                for (int i = 0; i < Output11.Length; i++)
                {
                    Output6[events * 4 + numberOfEvents * 8 + i] = Output11[i];
                }
                for (int i = 0; i < Output10.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 12 + i] = Output10[i];
                }
                for (int i = 0; i < Output12.Length; i++)
                {
                    Output6[events * 2 + numberOfEvents * 14 + i] = Output12[i];
                }
                // Each of the event's signals adds its 2-byte ID to the ID area, in the event's
                // signal order.
                foreach (Signal sig in e.Signals)
                {
                    Byte[] Text_offset = new Byte[2];
                    int val = sig.ID;
                    Text_offset = convertToByteArr(val, Text_offset);
                    Output7.AddRange(Text_offset);
                }

                events++;
            }
            // Table, then IDs, then texts: readAdditionalFile finds the texts by skipping 2 bytes
            // per stored signal ID.
            MyWrite(binaryWriter, Output6);
            MyWrite(binaryWriter, Output7.ToArray());
            MyWrite(binaryWriter, Output8.ToArray());
            binaryWriter.Close();
            fileToOpen.Close();
            core.addToHistory("done");
        }

        /// <summary>
        /// Writes the bytes one at a time through the writer.
        /// </summary>
        private void MyWrite(BinaryWriter file, Byte[] arr)
        {

            foreach (Byte b in arr)
            {
                file.Write(b);

            }
        }

        /// <summary>
        /// Writes from index start to the end of arr. The float index is cast to int for each
        /// access.
        /// </summary>
        private void MyWrite(BinaryWriter file, Byte[] arr, Single start)
        {

            for (Single i = start; i < arr.Length; i++)
            {
                file.Write(arr[(int)i]);

            }
        }
        /// <summary>
        /// Writes indices start through start + length inclusive, so up to length + 1 bytes,
        /// stopping at the end of arr.
        /// </summary>
        private void MyWrite(BinaryWriter file, Byte[] arr, Int32 start, Single length)
        {

            for (int i = start; i < arr.Length && i - start <= length; i++)
            {
                file.Write(arr[i]);

            }
        }

        /// <summary>
        /// Closes each signal's records and drops the array. Any exception is swallowed, including
        /// the one raised when signals is already null. If a close fails, later signals stay open
        /// and the array is kept.
        /// </summary>
        public void CloseFile()
        {
            try
            {
                foreach (Signal s in signals) s.closeRecords();
                signals = null;  
            }
            catch (Exception)
            {
            }
        }

        public void initializeRecords()
        {
        }
    }
}
