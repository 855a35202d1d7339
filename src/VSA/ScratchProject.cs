/*
 * Holds one analysis project: the source image, its colour and scale settings, summary statistics
 * and the list of scratches. It saves and restores all of this through ISerializable. Scratches
 * are kept unique by name, and the index from findScratch is what updateScratch and removeScratch
 * act on. Saving always writes the full key set with version 6. Loading reads the stored version
 * and asks only for the keys that versions above each threshold wrote, filling defaults otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing;

namespace VSA
{
    [Serializable()]
    public class ScratchProject : ISerializable
    {
        public string srcImageLocation;
        public Bitmap srcImage;
        public string srcImageB64;
        public byte[] srcImageBytes;
        public ScratchInfo scratchDefaults;
        public List<Scratch> scratches;
        public Rectangle Red, Green, Blue;
        /// <summary>
        /// The two ends of a reference line on the image; ScaleImage divides a known distance by
        /// their pixel separation.
        /// </summary>
        public KeyValuePair<Point, Point> Scale;
        public ColorProfile ColorProf;
        /// <summary>
        /// Axial length, tangential length and axial offset of the image in millimetres, read back
        /// only from version 6 files.
        /// </summary>
        public float srcImageAxialLengthtMm, srcImageTangentialLengthMm, srcImageAxialOffsetMm;
        public double MeanStart, MeanNormalLoad;
        public double StartStandardDeviation, NormalLoadStandardDeviation;
        public AnalysisMode analysisMode;

        /// <summary>
        /// Serialization format number; the initializer applies to new projects and to the
        /// deserialization constructor before the stored value replaces it.
        /// </summary>
        private int Version = 6;
        public double Gamma = 2.2;
        /// <summary>
        /// Starts empty; projects stored at version 4 or below keep this empty dictionary when
        /// loaded.
        /// </summary>
        public Dictionary<string, string> ProjectSettings = new Dictionary<string, string>();

        public ScratchProject(string projectFile)
        {
            updateSrcImage(null);
            scratches = new List<Scratch>();

            // A new project starts with these default detection parameters and an empty colour
            // profile, and with no source image because updateSrcImage(null) clears it.
            scratchDefaults.continuityRadii = 3;
            scratchDefaults.continuityWeight = 0.9;
            scratchDefaults.contrast = 0.03;
            scratchDefaults.skipRadii = 3;
            scratchDefaults.skipWeight = 0.8;
            ColorProf = new ColorProfile();
        }

        public void ScaleImage(double scaleDistance)
        {
            if (srcImage != null)
            {
                // Example: scaleDistance 100 gives userDistance 1181.103; with Scale points 500
                // pixels apart the factor is about 2.362, so a 1000 by 800 image becomes 2362 by
                // 1889 after truncation.
                double userDistance = (11.81103) * scaleDistance; // Changed from 11.81 inches per 1000 pixels to 11.81103 inches per 1000 pixels.
                double imageDistance = Math.Sqrt(Math.Pow(Scale.Key.X - Scale.Value.X, 2) + Math.Pow(Scale.Key.Y - Scale.Value.Y, 2));//In pixels
                double scaleFactor = userDistance / imageDistance;
                try
                {
                    // The old bitmap is disposed only after the resized copy exists; if the Bitmap
                    // constructor throws, srcImage still points at the untouched original.
                    Bitmap unscaled = srcImage;
                    srcImage = new Bitmap(unscaled, new Size((int)(unscaled.Width * scaleFactor), (int)(unscaled.Height * scaleFactor)));
                    unscaled.Dispose();
                }
                catch (ArgumentException)
                {
                    MessageBox.Show("Scale Factor too large, unable to scale image");
                }
            }
        }
        /// <summary>
        /// Matching is by the old name, so a renamed scratch overwrites its existing entry in place
        /// and keeps its list position. An unknown old name adds a fresh copy instead, which
        /// addScratch drops if another scratch already uses the new name.
        /// </summary>
        public void updateScratch(Scratch scratch, string oldScratchName)
        {
            int oldScratchIndex = findScratch(oldScratchName);
            if (oldScratchIndex > -1)
            {
                scratches[oldScratchIndex].Copy(scratch);
            }
            else
            {
                Scratch newScratch = new Scratch();
                newScratch.Copy(scratch);
                addScratch(newScratch);
            }

        }
        /// <summary>
        /// Rejects both the same instance and any scratch with an equal name, returning false
        /// without changing the list.
        /// </summary>
        public bool addScratch(Scratch scratch)
        {
            for (int i = 0; i < scratches.Count; i++)
            {
                if (scratches[i] == scratch || scratches[i].scratchName == scratch.scratchName)
                {
                    return false; //Duplicate Entry!!!
                }
            }
            scratches.Add(scratch);
            return true;
        }
        /// <summary>
        /// Linear search returning the first index whose name matches, or -1; removeScratch removes
        /// only that first match.
        /// </summary>
        public int findScratch(string scratchName)
        {
            for (int i = 0; i < scratches.Count; i++)
            {
                if (scratches[i].scratchName == scratchName)
                    return i;
            }
            return -1;
        }
        public bool removeScratch(string scratchName)
        {
            int offset = findScratch(scratchName);
            if (offset > -1)
            {
                scratches.RemoveAt(offset);
                return true;
            }
            return false;
        }

        //Deserialization Constructor.
        public ScratchProject(SerializationInfo info, StreamingContext ctxt)
        {

            // A stream with no Version entry makes GetValue throw, which is read as version 1, so
            // such files take every default branch below.
            try
            {
                Version = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                Version = 1;
            }
            // Versions 1 and 2 carry no statistics or gamma, so these get zero and 2.2.
            if (Version > 2)
            {
                Gamma = (double)info.GetValue("Gamma", typeof(double));
                MeanNormalLoad = (double)info.GetValue("MeanNormalLoad", typeof(double));
                MeanStart = (double)info.GetValue("MeanStart", typeof(double));
                StartStandardDeviation = (double)info.GetValue("StartStandardDeviation", typeof(double));
                NormalLoadStandardDeviation = (double)info.GetValue("NormalLoadStandardDeviation", typeof(double));
            }
            else
            {
                MeanNormalLoad = 0.0;
                MeanStart = 0.0;
                Gamma = 2.2;
                StartStandardDeviation = 0;
                NormalLoadStandardDeviation = 0;
            }
            srcImageLocation = (string)info.GetValue("srcImageLocation", typeof(string));
            srcImage = (Bitmap)info.GetValue("srcImage", typeof(Bitmap));
            // These keys are read at every version, so every stored project must contain them.
            scratchDefaults = (ScratchInfo)info.GetValue("scratchDefaults", typeof(ScratchInfo));
            scratches = (List<Scratch>)info.GetValue("scratches", typeof(List<Scratch>));
            Red = (Rectangle)info.GetValue("Red", typeof(Rectangle));
            Green = (Rectangle)info.GetValue("Green", typeof(Rectangle));
            Blue = (Rectangle)info.GetValue("Blue", typeof(Rectangle));
            if (Version > 3)
            {
                ColorProf = (ColorProfile)info.GetValue("ColorProfile", typeof(ColorProfile));
            }
            else
            {
                ColorProf = new ColorProfile();
            }
            if (Version > 4)
            {
                ProjectSettings = (Dictionary<string, string>)info.GetValue("ProjectSettings", typeof(Dictionary<string, string>));
            }
            // A version 6 file may still lack analysisMode; a failed read sets None rather than
            // aborting the load.
            if (Version > 5)
            {
                srcImageAxialLengthtMm = (float)info.GetValue("srcImageAxialLengthtMm", typeof(float));
                srcImageTangentialLengthMm = (float)info.GetValue("srcImageTangentialLengthMm", typeof(float));
                srcImageAxialOffsetMm = (float)info.GetValue("srcImageAxialOffsetMm", typeof(float));
                try
                {
                    analysisMode = (AnalysisMode)info.GetValue("analysisMode", typeof(AnalysisMode));
                }
                catch (Exception)
                {
                    analysisMode = AnalysisMode.None;
                }
            }
            // Both image forms are optional: a missing key leaves the field null, at any version.
            try
            {
                srcImageB64 = (string)info.GetValue("srcImageB64", typeof(string));
            }
            catch { }
            try
            {
                srcImageBytes = (byte[])info.GetValue("srcImageBytes", typeof(byte[]));
            }
            catch { }
        }

        //This method is called when serialzing a bobject of this type.
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Every key the deserialization constructor reads is written here, so a file saved now
            // takes the newest branch of each version check. The key strings must stay identical
            // in both methods.
            Version = 6;
            info.AddValue("Version", Version);
            info.AddValue("srcImageLocation", srcImageLocation);
            info.AddValue("srcImage", srcImage);
            info.AddValue("srcImageB64", srcImageB64);
            info.AddValue("srcImageBytes", srcImageBytes);
            info.AddValue("scratchDefaults", scratchDefaults);
            info.AddValue("scratches", scratches);
            info.AddValue("Red", Red);
            info.AddValue("Blue", Blue);
            info.AddValue("Green", Green);
            info.AddValue("Gamma", Gamma);
            info.AddValue("MeanNormalLoad", MeanNormalLoad);
            info.AddValue("MeanStart", MeanStart);
            info.AddValue("StartStandardDeviation", StartStandardDeviation);
            info.AddValue("NormalLoadStandardDeviation", NormalLoadStandardDeviation);
            info.AddValue("ColorProfile", ColorProf);
            info.AddValue("ProjectSettings", ProjectSettings);
            info.AddValue("srcImageAxialLengthtMm", srcImageAxialLengthtMm); //Name Changed from srcImageVerticalLength.
            info.AddValue("srcImageTangentialLengthMm", srcImageTangentialLengthMm); //Name changed from srcImageHorizontalLength
            info.AddValue("srcImageAxialOffsetMm", srcImageAxialOffsetMm); //Name changed from parallelOffsetmm.
            info.AddValue("analysisMode", analysisMode);
        }

        /// <summary>
        /// Asks each scratch's data set to refresh; scratches without data, and a null list, are
        /// skipped.
        /// </summary>
        public void RefreshScratches()
        {
            if (scratches != null)
            {
                for (int i = 0; i < scratches.Count; i++)
                {
                    if (scratches[i].scratchData.data != null)
                    {
                        scratches[i].scratchData.data.Refresh();
                    }//else skip.
                }
            }
        }

        public void updateSrcImage(string srcImageFileName)
        {
            // A missing or empty path clears both location and image, which the constructor uses
            // to start empty. The image replaced is released.
            srcImage?.Dispose();
            if (srcImageFileName != null && srcImageFileName.Length > 0 && System.IO.File.Exists(srcImageFileName))
            {
                //Load Source Image. (Typically from the WIA automation.) It is read from memory, so
                // the file is not held open while the project keeps the image.
                srcImageLocation = srcImageFileName;
                srcImage = new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(srcImageLocation)));
            }
            else
            {
                srcImageLocation = null;
                srcImage = null;
            }
        }
    }
}
