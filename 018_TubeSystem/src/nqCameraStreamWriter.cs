/*
 * Records raw camera stripe images to disk, one file per stripe camera. Start creates the files
 * and caches their native handles. Record writes each stripe's pixel block through WriteFile on
 * those handles, and first overlays a line-number readout and a sync-LED readout on stripe 0. Stop
 * clears the handles and closes the files. Start, Stop and Record share one lock and the
 * writeSimulationStream flag, so Record writes only between a completed Start and the next Stop.
 */
using System;
using System.Linq;

using System.IO;

using TubeStorage;
using TubeInterop;

namespace TubeSystem.CameraLiveStream
{
    public class CameraStreamWriter
    {
        /// <summary>
        /// The one writer the program records the simulation stream with.
        /// </summary>
        public static CameraStreamWriter Instance { get; } = new CameraStreamWriter();

        public nqLineNumberDraw lineNumberDraw = new nqLineNumberDraw();
        public nqSyncLedStateDraw syncLedStateDraw = new nqSyncLedStateDraw();
        /// <summary>
        /// Chooses which calls to Record actually write; the default SaveAll writes on every call.
        /// </summary>
        public nqCameraWriterEaVOptions options = nqCameraWriterEaVOptions.SaveAll;

        /// <summary>
        /// Guards writeSimulationStream and the stream and handle arrays, which Record reads while
        /// Start and Stop replace them.
        /// </summary>
        private object simulationStreamLockObject = new object();

        public bool IsRecordingOn
        {
            get
            {
                return this.isRecordingOn;
            }
        }

        /// <summary>
        /// If recording is already on, this returns true without reopening files or taking the new
        /// settings. Otherwise the width and camera count are kept for Record's offsets and byte
        /// counts. Each file name comes from the pattern with the camera index, and FileMode.Create
        /// truncates any existing file.
        /// </summary>
        public bool Start(int aStripeWidthPerCamera, int aNumberOfStripeCamerasExpected, string fullPath, nqLineNumberDraw aLineNumberDraw, nqSyncLedStateDraw aSyncLedStateDraw)
        {
            if (this.isRecordingOn == false)
            {
                this.numberOfStripeCamerasExpected = aNumberOfStripeCamerasExpected;
                this.stripeWidthPerCamera = aStripeWidthPerCamera;

                // Either drawer may be null; Record then skips that overlay.
                this.lineNumberDraw = aLineNumberDraw;
                this.syncLedStateDraw = aSyncLedStateDraw;

                lock (this.simulationStreamLockObject)
                {
                    this.simulationOutputStreams =
                        (from i in Enumerable.Range(0, aNumberOfStripeCamerasExpected) select
                            new FileStream(Path.Combine(fullPath, String.Format(nqFile.OutputSimulationStreamFileNamePattern, i)), FileMode.Create)).ToArray();

                    // The raw handles belong to the FileStreams and are usable only while those
                    // streams stay open. For that reason Stop swaps them out before closing the
                    // streams.
                    this.fileHandlesOfOutputStreams =
                        (from simulationOutputStream in this.simulationOutputStreams select
                            simulationOutputStream.SafeFileHandle.DangerousGetHandle()).ToArray();

                    // The flag is set inside the lock and only after both arrays are built, so
                    // Record never sees a partial set.
                    this.writeSimulationStream = true;
                }

                this.isRecordingOn = true;
            }
            
            return this.isRecordingOn;
        }

        /// <summary>
        /// Returns true once recording is off. If recording was already off, it does nothing and
        /// returns true.
        /// </summary>
        public bool Stop()
        {
            if (isRecordingOn)
            {
                // don't stop camera grabber, it's done externally
                lock (this.simulationStreamLockObject)
                {
                    this.writeSimulationStream = false;

                    // Replaced with zero handles of the same length, so no old handle stays
                    // reachable once the streams below are closed.
                    this.fileHandlesOfOutputStreams = new IntPtr[this.numberOfStripeCamerasExpected];
                    foreach (FileStream outputStream in this.simulationOutputStreams)
                    {
                        outputStream.Close();
                        outputStream.Dispose();
                    }
                }                
                this.isRecordingOn = false;
            }

            return (this.isRecordingOn == false);
        }

        /// <summary>
        /// Stripe i is written to file i, so aStripes and the skip array need one entry per camera.
        /// Their length must not exceed the camera count given to Start. Pixels are taken as 4
        /// bytes each.
        /// </summary>
        public void Record(IntPtr[] aStripes, int aCameraStripeHeight_lines, int[] aNumberOfLinesToSkipFromTopDuringCopyStripe, Int64 aCurrentLineNumber, int aCurrentSyncLedState, bool syncLedsStateError)
        {
            // Writing happens if recording everything, or on a sync-LED error with the wrong-code
            // option, or on any nonzero LED code with the any-code option, or on a nonzero LED
            // code without error with the good-code option.
            if (options == nqCameraWriterEaVOptions.SaveAll ||
                (syncLedsStateError && options == nqCameraWriterEaVOptions.SaveWhenLedCodeWrong) ||
                (aCurrentSyncLedState != 0 && options == nqCameraWriterEaVOptions.SaveIfNoSyncLedPresent) ||
                (aCurrentSyncLedState != 0 && !syncLedsStateError && options == nqCameraWriterEaVOptions.SaveOnlyIfGoodLedCode))
            {
                // Holding the lock across all writes makes Stop wait until the current frame is
                // fully written.
                lock (this.simulationStreamLockObject)
                {
                    if (this.writeSimulationStream)
                    {
                        // write to file now...
                        UInt32 numberOfBytesWritten;

                        // Each stripe writes height × width × 4 bytes. For example, 100 lines of a
                        // 2048-pixel stripe is 100 × 2048 × 4 = 819200 bytes.
                        for (var i = 0; i < aStripes.Length; i++)
                        {
                            // Skips whole lines at the top. For example, 3 lines at width 2048
                            // moves the pointer 3 × 2048 × 4 = 24576 bytes.
                            var ptrToCurrentLineStrips = aStripes[i] + aNumberOfLinesToSkipFromTopDuringCopyStripe[i] * stripeWidthPerCamera * 4;

                            // The overlays are drawn into the caller's stripe memory itself,
                            // before the write. Only stripe 0 carries them.
                            if (i == 0)
                            {
                                if (lineNumberDraw != null && lineNumberDraw.isEnabled)
                                {
                                    // draw line number
                                    nqFastMemoryDraw.DrawSegmentCode(ptrToCurrentLineStrips, stripeWidthPerCamera, lineNumberDraw.xPosition, lineNumberDraw.yPosition, aCurrentLineNumber, lineNumberDraw.digits, lineNumberDraw.space,
                                        0);
                                }

                                // The digits shown are the raw sync-LED state value.
                                if (syncLedStateDraw != null && syncLedStateDraw.isEnabled)
                                {
                                    // draw syncled state, with a different color when there is an error
                                    nqFastMemoryDraw.DrawSegmentCode(ptrToCurrentLineStrips, stripeWidthPerCamera, syncLedStateDraw.xPosition, syncLedStateDraw.yPosition, aCurrentSyncLedState, syncLedStateDraw.digits, syncLedStateDraw.space,
                                        (syncLedsStateError) ? 2 : 0);
                                }
                            }

                            // write out the image data
                            Kernel32.WriteFile(
                                     this.fileHandlesOfOutputStreams[i],
                                     ptrToCurrentLineStrips,
                                     (uint)(aCameraStripeHeight_lines * stripeWidthPerCamera * 4),
                                     out numberOfBytesWritten, IntPtr.Zero);
                        }
                    }
                }
            }
        }

        #region "Properties"

        /// <summary>
        /// isRecordingOn tracks Start/Stop for callers, while writeSimulationStream is what Record
        /// checks under the lock.
        /// </summary>
        bool isRecordingOn = false;
        bool writeSimulationStream = false;

        FileStream[] simulationOutputStreams;

        IntPtr[] fileHandlesOfOutputStreams;

        /// <summary>
        /// Both are set by Start; stripeWidthPerCamera is in pixels and is multiplied by 4 for
        /// bytes.
        /// </summary>
        int numberOfStripeCamerasExpected;
        int stripeWidthPerCamera;

        #endregion
    }
}
