//----------------------------------------------------------------------------
/// \file VideoManager.cs
///
/// \brief This file contains the class VideoManager.
///
/// This is the VideoManager class, it's part of the SelviNex project.
//----------------------------------------------------------------------------

using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using AlliedVisionTech.UniTransformNet;
using AlliedVisionTech.UniFoundationNet;

namespace SelviNex
{
    /// <summary>
    ///  Video Recording State
    /// </summary>
    internal enum VideoManagerRecordingState
    {
        /// <summary>
        /// Recording reports false only for this state and Error, so any other state blocks changes
        /// to FileName, TemporaryDirectory and MaxTemporaryFileSize and makes StartRecording do
        /// nothing.
        /// </summary>
        Off,            // record disabled
        Recording,      // recording to temporary file
        /// <summary>
        /// Entered from AddFrame when the next frame would pass m_maxTemporaryFileSize or a write
        /// fails with native code 112; StopRecording can still convert the frames written so far.
        /// </summary>
        DiskFull,       // recording stopped, temporary file limit reached or disk full
        /// <summary>
        /// Set by ConvertToAvi on its worker thread; from this state AbortRecording sets
        /// m_abortConversion and joins that thread.
        /// </summary>
        Converting,     // recording stopped, converting to AVI file
        /// <summary>
        /// Set by HandleAddFrameError or by a failed conversion, with the exception kept in
        /// m_lastException; StartRecording may begin afresh from here because Recording is false.
        /// </summary>
        Error,          // recording error
    }

    /// <summary>
    /// Video Manager class
    /// </summary>
    internal class VideoManager
    {
        #region local var

        /// <summary>
        /// Backing delegates for the custom event accessors, raised with EventArgs.Empty from the
        /// Enabled and RecordingState setters.
        /// </summary>
        private EventHandler EnabledChangedEvent;
        private EventHandler RecordingStateChangedEvent;
        private string m_fileName;
        private bool m_enabled;
        private string m_tempDirectory = Path.GetTempPath();
        /// <summary>
        /// 1024 * 1024 * 500 = 524,288,000 bytes; AddFrame compares frame size times frame count
        /// against this before each write.
        /// </summary>
        private ulong m_maxTemporaryFileSize = 1024 * 1024 * 500; // 500 MB Max.
        private VideoManagerRecordingState m_recordingState;
        /// <summary>
        /// GUID-named .TMP file in m_tempDirectory, created anew by each StartRecording.
        /// </summary>
        private string m_tempFileName;
        /// <summary>
        /// m_recordStartTime and m_recordedFrames feed CalculateFramesPerSecond, whose result
        /// becomes the frame rate of the AVI file.
        /// </summary>
        private DateTime m_recordStartTime;
        private UInt32 m_recordedFrames;
        private double m_framesPerSecond;
        /// <summary>
        /// Byte length of the first frame; later frames of another length are skipped, and
        /// ConvertToAvi reads the temporary file back in chunks of this size.
        /// </summary>
        private UInt32 m_frameDataSize;
        /// <summary>
        /// Written by the conversion thread and read by callers through PercentConverted.
        /// </summary>
        private double m_percentConverted;
        /// <summary>
        /// Set by AbortRecording and polled once per frame by the conversion loop.
        /// </summary>
        private bool m_abortConversion;
        private Thread m_convertThread;
        private Exception m_lastException;

        /// <summary>
        /// Open only while in the Recording state; the RecordingState setter closes it and sets it
        /// to null on any other state.
        /// </summary>
        private BinaryWriter m_streamWriter;

        /// <summary>
        /// Raw-frame format data stored by Prepare, plus m_formatInfo taken from the first frame,
        /// used only by ConvertToAvi to turn raw frames into bitmaps.
        /// </summary>
        private enUniColorCode m_colorCode;
        private Size m_imageSize;
        private MiviRio.DebayerMethod m_debayerMethod;
        private enUniBayerPattern m_bayerPattern;
        private bool m_isInterlaced;
        private UniTransportFormatInfo m_formatInfo;

        #endregion

        #region constructors
        /// <summary>
        /// constructor
        /// </summary>
        public VideoManager()
        { 
        }
        #endregion

        #region events

        /// <summary>
        /// EnabledChanged Event
        /// </summary>
        internal event EventHandler EnabledChanged
        {
            // Synchronized locks this instance, the same monitor taken by lock (this) in AddFrame
            // and ConvertToAvi, so subscribing or unsubscribing waits while a conversion holds
            // that lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                EnabledChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                EnabledChangedEvent -= value;
            }
        }
        
        /// <summary>
        /// RecordingStateChanged Event
        /// </summary>
        internal event EventHandler RecordingStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                RecordingStateChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                RecordingStateChangedEvent -= value;
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// Enabled ... started
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }

            set
            {
                // The event fires only on a real change; assigning the current value does nothing.
                if (value != m_enabled)
                {
                    m_enabled = value;
                    if (EnabledChangedEvent != null)
                    {
                        EnabledChangedEvent(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Recording State
        /// </summary>
        public VideoManagerRecordingState RecordingState
        {
            get
            {
                return m_recordingState;
            }

            private set
            {
                if (value != m_recordingState)
                {
                    m_recordingState = value;

                    // Leaving Recording for any state closes the writer, so the temporary file is
                    // complete and free for ConvertToAvi or deletion.
                    if ((m_streamWriter != null) && (m_recordingState != VideoManagerRecordingState.Recording))
                    {
                        m_streamWriter.Close();
                        m_streamWriter = null;
                    }

                    // Raised on whichever thread changed the state, which can be the conversion
                    // thread or the thread calling AddFrame.
                    if (RecordingStateChangedEvent != null)
                    {
                        RecordingStateChangedEvent(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// is recording active ?
        /// </summary>
        public bool Recording
        {
            
            get
            {
                // True for Recording, DiskFull and Converting; this is the guard used by
                // StartRecording and the setters below.
                return (m_recordingState != VideoManagerRecordingState.Off) && (m_recordingState != VideoManagerRecordingState.Error);
            }
        }

        /// <summary>
        /// File name to AVI file (*.AVI)
        /// </summary>
        public string FileName
        {
            get
            {
                return m_fileName;
            }

            // Read only by ConvertToAvi as the AVI path, so it must be set before StopRecording.
            set
            {
                if (Recording)
                {
                    throw new InvalidOperationException("FileName can not be changed while recording.");
                }

                m_fileName = value;
            }
        }

        /// <summary>
        /// Temporary Diractory
        /// </summary>
        public string TemporaryDirectory
        {
            get
            {
                return m_tempDirectory;
            }

            // Read only by StartRecording when building the temporary file path.
            set
            {
                if (Recording)
                {
                    throw new InvalidOperationException("Temporary directory can not be changed while recording.");
                }

                m_tempDirectory = value;
            }
        }

        /// <summary>
        /// Maximum Temporary File Size
        /// </summary>
        public ulong MaxTemporaryFileSize
        {
            get
            {
                return m_maxTemporaryFileSize;
            }

            // Checked against frame size times frame count in AddFrame; a value of 0 makes even
            // the first non-empty frame switch to DiskFull.
            set
            {
                if (Recording)
                {
                    throw new InvalidOperationException("Max. temporary file size can not be changed while recording.");
                }

                m_maxTemporaryFileSize = value;
            }
        }

        /// <summary>
        /// Percent converted
        /// </summary>
        public double PercentConverted
        {
            // Rises from 0 toward 100 as ConvertToAvi writes frames; it is reset to 0 at the start
            // of each conversion.
            get
            {
                return m_percentConverted;
            }
        }

        /// <summary>
        /// Last Exception
        /// </summary>
        public Exception LastException
        {
            // Holds the exception from the latest failed frame write or conversion; it is not
            // cleared when a new recording starts.
            get
            {
                return m_lastException;
            }
        }
        #endregion


        #region prepare
        /// <summary>
        /// prepare after acquisition start
        /// </summary>
        /// <param name="colorCode"></param>
        /// <param name="imageSize"></param>
        /// <param name="debayerMethod"></param>
        /// <param name="bayerPattern"></param>
        public void Prepare(enUniColorCode colorCode, Size imageSize, MiviRio.DebayerMethod debayerMethod, enUniBayerPattern bayerPattern, bool isInterlaced)
        {
            // Only stores settings; ConvertToAvi reads these values when it runs, so they must
            // describe the frames before StopRecording, and changing them mid-recording affects
            // the whole file.
            m_colorCode = colorCode;
            m_imageSize = imageSize;
            m_debayerMethod = debayerMethod;
            m_bayerPattern = bayerPattern;
            m_isInterlaced = isInterlaced;
        }
        #endregion

        #region start, stop, abort recording

        /// <summary>
        /// start recording
        /// </summary>
        public void StartRecording()
        {
            // Does nothing while Recording is true, so a second call cannot replace the open
            // writer.
            if (!Recording)
            {
                // Counters reset so CalculateFramesPerSecond and the first-frame logic in AddFrame
                // start from this recording.
                m_recordStartTime = DateTime.Now;
                m_recordedFrames = 0;
                m_frameDataSize = 0;
                m_framesPerSecond = 0;

                // Temporare Datei erzeugen
                m_tempFileName = Path.Combine(m_tempDirectory, Guid.NewGuid().ToString() + ".TMP");
                Trace.WriteLine("Recording started into temporary file '" + m_tempFileName + "'.");

                // FileMode.Create creates the file or truncates an existing one.
                m_streamWriter = new BinaryWriter(new FileStream(m_tempFileName, FileMode.Create));

                // The state is set after the writer exists, because AddFrame writes only when the
                // state is Recording.
                RecordingState = VideoManagerRecordingState.Recording;
            }
        }

        /// <summary>
        /// Stop Recording and convert into file
        /// </summary>
        public void StopRecording()
        {
            // The rate is measured here only when stopping live recording; from DiskFull it was
            // already measured when the limit was hit, so time spent waiting afterwards does not
            // lower it.
            if (m_recordingState == VideoManagerRecordingState.Recording)
            {
                CalculateFramesPerSecond();
            }

            // Conversion runs on a new thread so the caller is not blocked; ConvertToAvi itself
            // switches the state to Converting. From Off, Converting or Error nothing happens.
            if ((m_recordingState == VideoManagerRecordingState.Recording) || (m_recordingState == VideoManagerRecordingState.DiskFull))
            {
                // Konvertieren
                m_convertThread = new Thread(ConvertToAvi);
                m_convertThread.Start();
            }
        }

        /// <summary>
        /// abort recording
        /// </summary>
        public void AbortRecording()
        {
            Trace.WriteLine("Recording aborted.");
            // Only an active conversion needs stopping; Join waits until the loop sees the flag
            // and the worker thread finishes.
            if (m_recordingState == VideoManagerRecordingState.Converting)
            {
                m_abortConversion = true;
                m_convertThread.Join();
            }

            // Setting Off also closes the writer if recording was live, which releases the file
            // before it is deleted.
            RecordingState = VideoManagerRecordingState.Off;

            // Only IOException is swallowed here; other exceptions from File.Delete reach the
            // caller.
            try
            {
                File.Delete(m_tempFileName);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// has a new frame to add to video
        /// </summary>
        /// <param name="frameData"></param>
        public void AddFrame(byte[] frameData, UniTransportFormatInfo formatInfo)
        {
            // Unlocked check first, so frames arriving while not recording skip the lock entirely.
            if (m_recordingState == VideoManagerRecordingState.Recording)
            {
                // Holding the lock across the whole conversion makes a frame that arrives during
                // conversion block until conversion finishes. The state is checked again under the
                // lock, because conversion may have begun while this frame waited for it.
                lock (this)
                {
                    if (m_recordingState != VideoManagerRecordingState.Recording)
                    {
                        return;
                    }

                    // The first frame fixes the expected frame size and the format info used at
                    // conversion.
                    if (m_recordedFrames == 0)
                    {
                        m_frameDataSize = (uint)frameData.Length;
                        m_formatInfo = formatInfo;
                    }

                    if (m_frameDataSize == frameData.Length)
                    {
                        // Casting to ulong before multiplying keeps the product from overflowing
                        // 32 bits; e.g. with 1,000,000-byte frames and the 500 MB default, frame
                        // 525 needs 525,000,000 > 524,288,000 bytes, so that frame is not written
                        // and recording stops at DiskFull with 524 frames.
                        if (((ulong)m_frameDataSize * (m_recordedFrames + 1)) > m_maxTemporaryFileSize)
                        {
                            CalculateFramesPerSecond();
                            // DiskFull closes the writer; later frames fail the state check and
                            // are dropped.
                            RecordingState = VideoManagerRecordingState.DiskFull;
                        }
                        else
                        {
                            try
                            {
                                m_streamWriter.Write(frameData);
                                m_recordedFrames++;
                            }
                            catch (IOException ex)
                            {
                                // Reads the exception's HResult from the private _HResult field by
                                // reflection and keeps its low 16 bits as the native error code.
                                FieldInfo fi = (ex.GetType()).GetField("_HResult", BindingFlags.Instance | BindingFlags.NonPublic);
                                int HResult = (int)fi.GetValue(ex);
                                int nativeErrorCode = HResult & 0xFFFF;   //The lower 2 bytes are considered native error code.

                                // Code 112 is handled like reaching the size limit, keeping the
                                // frames written so far; any other IO code goes to the error path,
                                // which discards the recording.
                                if (nativeErrorCode == 112)  //-2147024784
                                {
                                    CalculateFramesPerSecond();
                                    RecordingState = VideoManagerRecordingState.DiskFull;
                                }
                                else
                                {
                                    HandleAddFrameError(ex);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any non-IO failure takes the same error path.
                                HandleAddFrameError(ex);
                            }
                        }
                    }
                    else
                    {
                        // A frame with a mismatched size is logged and dropped without changing
                        // the state or the frame count.
                        Trace.WriteLine("Do not record frame #" + (m_recordedFrames + 1) + " into file '" + m_tempFileName + "', because wrong data size (" + frameData.Length + ") encountered (should be " + m_frameDataSize + ").");
                    }
                }
            }
        }

        /// <summary>
        /// Logs the failure, stores the exception for LastException and switches to Error, which
        /// closes the writer, before deleting the temporary file; closing first releases the file
        /// for deletion.
        /// </summary>
        private void HandleAddFrameError(Exception ex)
        {
            Trace.WriteLine("Unable to record frame #" + (m_recordedFrames + 1) + " into file '" + m_tempFileName + "'.");
            Trace.IndentLevel++;
            Trace.WriteLine(ex.ToString());
            Trace.IndentLevel--;

            m_lastException = ex;
            RecordingState = VideoManagerRecordingState.Error;

            try
            {
                File.Delete(m_tempFileName);
            }
            catch (IOException)
            {
            }
        }

        #endregion

        #region helper functions

        /// <summary>
        /// Frame rate is frames divided by elapsed seconds since StartRecording; e.g. 300 frames
        /// over 12.5 s gives 24 fps.
        /// </summary>
        private void CalculateFramesPerSecond()
        {
            DateTime _recordStopTime = DateTime.Now;
            TimeSpan _recordTime = _recordStopTime - m_recordStartTime;
            double RecordDuration = _recordTime.TotalMilliseconds / 1000.0;
            m_framesPerSecond = m_recordedFrames / RecordDuration;

            Trace.WriteLine("Recording ended: " + m_recordedFrames + " frames in " + RecordDuration.ToString("F3") + " secs. -> " + m_framesPerSecond.ToString("F3") + " fps.");
        }

        /// <summary>
        /// Runs on the thread started by StopRecording; setting Converting under the instance lock
        /// makes a concurrent AddFrame see the change, and the lock is then held for the whole
        /// read-convert-write pass.
        /// </summary>
        private void ConvertToAvi()
        {
            m_percentConverted = 0;

            lock (this)
            {
                RecordingState = VideoManagerRecordingState.Converting;
            }
            m_abortConversion = false;
            
            try
            {
                lock (this)
                {
                    using (VfwWrapper.AviWriter writer = new VfwWrapper.AviWriter())
                    {
                        // AVI-Writer öffnen
                        writer.Open(m_fileName, m_imageSize, PixelFormat.Format24bppRgb, m_recordedFrames, m_framesPerSecond);
                            
                        // One bitmap is reused for every frame; ConvertToBitmap fills it with each
                        // frame's pixels in turn.
                        using (Bitmap image = MiviRio.ImageHelper.CreateBitmap(m_colorCode, m_imageSize.Width, m_imageSize.Height, m_debayerMethod))
                        {
                            // Buffer sized to the first frame's length, so each Read takes one
                            // recorded frame.
                            byte[] frameData = new byte[m_frameDataSize];

                            using (BinaryReader reader = new BinaryReader(new FileStream(m_tempFileName, FileMode.Open, FileAccess.Read)))
                            {
                                UInt32 frameIdx = 0;
                                // The loop ends when Read returns 0 at end of file, or when
                                // AbortRecording sets m_abortConversion.
                                while (!m_abortConversion)
                                {
                                    int Length = reader.Read(frameData, 0, frameData.Length);
                                    if (Length == 0)
                                    {
                                        break;
                                    }

                                    MiviRio.ImageHelper.ConvertToBitmap(image, frameData, m_formatInfo, m_debayerMethod, m_bayerPattern, m_isInterlaced);

                                    // The AVI is opened as 24-bit RGB, so an 8-bit indexed image
                                    // is drawn onto a temporary 24-bit bitmap before writing.
                                    if (image.PixelFormat == PixelFormat.Format8bppIndexed)
                                    {
                                        using (Bitmap image24 = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
                                        {
                                            using (Graphics grfx = Graphics.FromImage(image24))
                                            {
                                                grfx.DrawImage(image, 0, 0, image.Width, image.Height);
                                                writer.WriteFrame(image24);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteFrame(image);
                                    }

                                    frameIdx++;
                                    // E.g. after 50 of 200 frames this gives 25.0.
                                    m_percentConverted = frameIdx * 100.0 / m_recordedFrames;
                                }
                            }
                        }

                        writer.Close();
                    }

                    // The temporary file is deleted only after the AVI was written and closed; an
                    // exception skips this and ends in Error.
                    File.Delete(m_tempFileName);
                }

                // Off is also set after an abort, since the abort ends the loop normally rather
                // than by exception.
                RecordingState = VideoManagerRecordingState.Off;
            }
            catch (Exception ex)
            {
                // The exception is kept for LastException, and the state change raises
                // RecordingStateChanged on this worker thread.
                m_lastException = ex;
                RecordingState = VideoManagerRecordingState.Error;
            }


        }
        #endregion
    }
}
