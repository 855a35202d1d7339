/*
 * Holds one analysed scratch: its settings and results in a ScratchInfo, the scan, processed and
 * pre-processed bitmaps with Base64 and byte forms, and the source ScratchData. Clear resets the
 * analysis settings to defaults, and UpdateScratchFromData then takes length, rate and velocity
 * from the loaded data. Copy clones another instance's content into this one. The ISerializable
 * pair writes every key and reads keys back according to Version, so streams with fewer keys still
 * load.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;


using ScratchDataViewer;
using AForge.Math;
using System.Windows.Forms;

namespace VSA
{
    [Serializable]
    public class Scratch : ISerializable
    {
        #region Parameters
        public ScratchInfo scratchData;
        public string processedImageFileName;

        public Bitmap processedImage;
        public string processedImageB64;
        public byte[] processedImageBytes;


        public Bitmap preProcessedScratchRegion;
        public string preProcessedScratchRegionB64;
        public byte[] preProcessedScratchRegionBytes;


        /// <summary>
        /// Each saved stream is stamped with this value. A new key needs this number raised and its
        /// read in the deserialization constructor gated with a matching Version check.
        /// </summary>
        public static int CurrentVersion = 4;
        public string scanImageFileName;
        public string scanImageB64;
        public Bitmap scanImage;
        public byte[] scanImageBytes;

        public string scratchName;
        public string scratchSrcData;
        public double ScratchLength;
        public double MeanNormalLoadAtStart;
        public bool SinglePointNormalization;
        public int StartAnalysisAt;
        #endregion

        /// <summary>
        /// Both mm and pixel conversions depend on this resolution.
        /// </summary>
        public int scanImageDPI = 300;
        public double Gamma = 2.2;

        public int Version = CurrentVersion;

        public Scratch()
        {
        }

        /// <summary>
        /// Uses the scan's 300 pixels per inch and truncates. For example, 10 mm gives 118.11, which
        /// becomes 118 px.
        /// </summary>
        public int ConvertMMtoPixels(double mm)
        {
            return (int)((mm * scanImageDPI) / 25.4);
        }

        public double ConvertPixelstoMM(int Pixels)
        {
            // This does not undo ConvertMMtoPixels exactly, because that method truncates: 10 mm
            // becomes 118 px, which comes back as 118 * 25.4 / 300 = 9.9907 mm.
            return (Pixels * 25.4) / scanImageDPI;
        }

        #region Clear and Processed a scratch
        /// <summary>
        /// Only the listed fields are reset. The pre-processed region, the Base64 and byte forms,
        /// Gamma and the contrast curve and surface results keep their values.
        /// </summary>
        public void Clear()
        {
            processedImage = null;
            processedImageFileName = "";
            scanImageFileName = "";
            scanImage = null;
            scratchName = "";
            scratchSrcData = "";

            
            scratchData.continuityRadii = 3;
            scratchData.continuityWeight = 0.9;
            scratchData.contrast = 3;
            scratchData.endPoint.X = 0;
            scratchData.endPoint.Y = 0;
            scratchData.lengthmm = 100;
            scratchData.rate = 1000;
            scratchData.skipRadii = 3;
            scratchData.skipWeight = 0.8;
            scratchData.startPoint.X = 0;
            scratchData.startPoint.Y = 0;
            scratchData.tipWidth = 1;
            scratchData.velocity = 100;
            // The loaded data is replaced by an empty ScratchData, so UpdateScratchFromData after
            // Clear reads that empty record.
            scratchData.data = new ScratchData();
            
            
            
            ScratchLength = 0;
            MeanNormalLoadAtStart = 0;
            SinglePointNormalization = false;
            StartAnalysisAt = 0;
        }

        /// <summary>
        /// Call this after scratchData.data is set. It overwrites lengthmm, rate and velocity with
        /// the recorded Length, CaptureRate and Velocity.
        /// </summary>
        public void UpdateScratchFromData()
        {
            scratchData.lengthmm = scratchData.data.Length;
            scratchData.rate = scratchData.data.CaptureRate;
            scratchData.velocity = scratchData.data.Velocity;
        }
        #endregion

        #region Copy, Scratch and Serialize
        /// <summary>
        /// A null field in other leaves this instance's value unchanged instead of clearing it. The
        /// Base64 and byte forms, Gamma and Version are not copied. Bitmaps are cloned into new
        /// objects rather than shared.
        /// </summary>
        public void Copy(Scratch other)
        {
            if (other.processedImage != null)
                processedImage = (Bitmap)other.processedImage.Clone();
            if(other.preProcessedScratchRegion != null)
                preProcessedScratchRegion = (Bitmap)other.preProcessedScratchRegion.Clone();
            if (other.processedImageFileName != null)
                processedImageFileName = (string)other.processedImageFileName.Clone();
            if (other.scanImageFileName != null)
                scanImageFileName = (string)other.scanImageFileName.Clone();
            if(other.scanImage != null)
            {
                // If cloning the scan image throws, the error is swallowed and scanImage keeps its
                // previous value.
                try
                {
                    scanImage = (Bitmap)other.scanImage.Clone();
                }
                catch
                {
                }
            }
            if (other.scratchName != null)
                scratchName = (string)other.scratchName.Clone();
            if (other.scratchSrcData != null)
                scratchSrcData = (string)other.scratchSrcData.Clone();

            // The ScratchData is duplicated through its Copy method only when other has one;
            // otherwise the current data stays.
            if (other.scratchData.data != null)
                scratchData.data = other.scratchData.data.Copy();

            scratchData.continuityRadii = other.scratchData.continuityRadii;
            scratchData.continuityWeight = other.scratchData.continuityWeight;
            scratchData.contrast = other.scratchData.contrast;
            scratchData.endPoint.X = other.scratchData.endPoint.X;
            scratchData.endPoint.Y = other.scratchData.endPoint.Y;
            scratchData.lengthmm = other.scratchData.lengthmm;
            scratchData.rate = other.scratchData.rate;
            scratchData.skipRadii = other.scratchData.skipRadii;
            scratchData.skipWeight = other.scratchData.skipWeight;
            scratchData.startPoint.X = other.scratchData.startPoint.X;
            scratchData.startPoint.Y = other.scratchData.startPoint.Y;
            scratchData.tipWidth = other.scratchData.tipWidth;
            scratchData.velocity = other.scratchData.velocity;
            scratchData.areaUnderContrastCurve = other.scratchData.areaUnderContrastCurve;
            scratchData.ratioUnderContrastCurve = other.scratchData.ratioUnderContrastCurve;
            scratchData.volumeUnderContrastSurface = other.scratchData.volumeUnderContrastSurface;
            scratchData.ratioUnderContrastSurface = other.scratchData.ratioUnderContrastSurface;

            ScratchLength = other.ScratchLength;
            MeanNormalLoadAtStart = other.MeanNormalLoadAtStart;
            SinglePointNormalization = other.SinglePointNormalization;
            StartAnalysisAt = other.StartAnalysisAt;
        }

        /// <summary>
        /// Called by the formatter. A stream with no Version key is read as version 1.
        /// </summary>
        public Scratch(SerializationInfo info, StreamingContext ctxt)
        {

            try
            {
                Version = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                Version = 1;
            }

            // Each later version adds one key. For example, Version 3 reads Gamma and
            // SinglePointNormalization but not StartAnalysisAt, which stays 0. Version 1 uses the
            // 2.2 default gamma.
            if (Version > 1)
            {
                Gamma = (double)info.GetValue("Gamma", typeof(double));
            }
            else
                Gamma = 2.2;


            if(Version > 2)
            {
                SinglePointNormalization = (bool)info.GetValue("SinglePointNormalization", typeof(bool));
            }

            if(Version > 3)
            {
                StartAnalysisAt = (int)info.GetValue("StartAnalysisAt", typeof(int));
            }



            // These keys are read with no guard, so a stream lacking any of them makes the
            // constructor throw.
            scratchData = (ScratchInfo)info.GetValue("scratchData", typeof(ScratchInfo));
            processedImageFileName = (string)info.GetValue("processedImageFileName", typeof(string));
            processedImage = (Bitmap)info.GetValue("processedImage", typeof(Bitmap));

            scanImageFileName = (string)info.GetValue("scanImageFileName", typeof(string));
            scanImage = (Bitmap)info.GetValue("scanImage", typeof(Bitmap));

            scratchName = (string)info.GetValue("scratchName", typeof(string));
            scratchSrcData = (string)info.GetValue("scratchSrcData", typeof(string));

            ScratchLength = (double)info.GetValue("ScratchLength", typeof(double));
            MeanNormalLoadAtStart = (double)info.GetValue("MeanNormalLoadAtStart", typeof(double));

            // If this key is absent, the region is set to null rather than failing the load.
            try
            {
                preProcessedScratchRegion = (Bitmap)info.GetValue("preProcessedScratchRegion", typeof(Bitmap));
            }
            catch
            {
                preProcessedScratchRegion = null;
            }

            //May or May Not exist
            try
            {
                processedImageB64 = (string)info.GetValue("processedImageB64", typeof(string));
            }
            catch
            {

            }

            try
            {
                scanImageB64 = (string)info.GetValue("scanImageB64", typeof(string));
            }
            catch
            {

            }

            try
            {
                preProcessedScratchRegionB64 = (string)info.GetValue("preProcessedScratchRegionB64", typeof(string));
            }
            catch
            {

            }

            // The byte forms are optional in the same way, and any that are missing stay null.
            try
            {
                processedImageBytes = (byte[])info.GetValue("processedImageBytes", typeof(byte[]));
            }
            catch
            {

            }

            try
            {
                scanImageBytes = (byte[])info.GetValue("scanImageBytes", typeof(byte[]));
            }
            catch
            {

            }

            try
            {
                preProcessedScratchRegionBytes = (byte[])info.GetValue("preProcessedScratchRegionBytes", typeof(byte[]));
            }
            catch
            {

            }



        }

        /// <summary>
        /// Every key is added, including null bitmaps and strings, so a stream written here
        /// satisfies both the guarded and unguarded reads in the constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("scratchData", scratchData);
            info.AddValue("processedImageFileName", processedImageFileName);
            info.AddValue("processedImage", processedImage);
            info.AddValue("processedImageB64", processedImageB64);
            info.AddValue("processedImageBytes", processedImageBytes);

            info.AddValue("scanImageFileName", scanImageFileName);
            info.AddValue("scanImage", scanImage);
            info.AddValue("scanImageB64", scanImageB64);
            info.AddValue("scanImageBytes", scanImageBytes);

            info.AddValue("scratchName", scratchName);
            info.AddValue("scratchSrcData", scratchSrcData);

            info.AddValue("ScratchLength", ScratchLength);
            info.AddValue("MeanNormalLoadAtStart", MeanNormalLoadAtStart);

            info.AddValue("preProcessedScratchRegion", preProcessedScratchRegion);
            
            info.AddValue("preProcessedScratchRegionB64", preProcessedScratchRegionB64);
            info.AddValue("preProcessedScratchRegionBytes", preProcessedScratchRegionBytes);
            info.AddValue("Gamma", Gamma);
            // Every key is written, so the file is stamped CurrentVersion even for a scratch
            // loaded from an older one.
            Version = CurrentVersion;
            info.AddValue("Version", Version);
            info.AddValue("SinglePointNormalization", SinglePointNormalization);
            
            info.AddValue("StartAnalysisAt", StartAnalysisAt);

        }

        /// <summary>
        /// Lists show the scratch by its name. This is empty after Clear and null for a new Scratch
        /// that was never cleared or copied.
        /// </summary>
        public override string ToString()
        {
            return scratchName;
        }
        #endregion

    }
}
