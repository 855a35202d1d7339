/*
 * Analyzes scratch texture by handing the color-corrected region to an external program and
 * thresholding what it returns. Analyze writes the region, turned 90 degrees, as a PNG under a
 * random name in the temp folder. It runs ta1.exe from the script\analysis folder on that file and
 * waits for it to exit. It then reads the program's .png.ppm output through ReadBitmapFromPPM,
 * deletes both files and turns the result back by 270 degrees. Finally it thresholds the result
 * and derives ScratchLength according to mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using AForge.Imaging;
using AForge.Imaging.Filters;
using MathNet.Numerics.Distributions;
using Newtonsoft.Json;
using System.IO;

namespace VSA
{
    internal class TextureAnalyzer : ScratchAnalyzer
    {
        private int textureSensitivity;
        private double textureSuppression;
        /// <summary>
        /// Selects how ScratchLength is derived; an unmatched value leaves it unchanged.
        /// </summary>
        private string mode = "TextureAnalyze";

        public TextureAnalyzer(Scratch s, ScratchProject p, System.Collections.Generic.Dictionary<IdealColors, int> colors = null)
            :base(s, p, colors) {   
        }

        /// <summary>
        /// Returns null for any path.
        /// </summary>
        public Bitmap ReadBitmapFromPPM(string path)
        {
            return null ;
        }

        public int WalkFinger( ref Bitmap image)
        {
            return 0;
        }

        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {
                _subject.preProcessedScratchRegion = CreateSubImage();

                if (_subject.preProcessedScratchRegion == null)
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    return false;
                }

                /* Color correct */
                Bitmap bitmap = AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);





                /* Get a random file name
                 * Save the rotated image as .png in the temp folder
                 */
                string fileName = Path.GetRandomFileName();
                bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                string tempFolder = System.IO.Path.GetTempPath();
                // A failed save is shown in a message box and the analysis continues.
                try { bitmap.Save(tempFolder + "\\" + fileName + ".png", System.Drawing.Imaging.ImageFormat.Png); }
                catch (System.Exception e) { System.Windows.Forms.MessageBox.Show(e.ToString()); }

                /* Initialize Params for texture analysis
                 * Required Params: image.png, thresVal(Sensitivity), angle(Predetermined), texsuppress
                 * Start the process, Wait for exit
                 * Read the output image back into the program, and delete the images.
                 */
                ProcessStartInfo start = new ProcessStartInfo();
                start.CreateNoWindow = true;
                start.UseShellExecute = true;
                start.FileName = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\script\\analysis\\ta1.exe";
                start.WindowStyle = ProcessWindowStyle.Hidden;
                // The path is wrapped in quotes so that a temp folder containing spaces stays one
                // argument. The other values are separated by single spaces.
                start.Arguments
                    = '"' + tempFolder + fileName + ".png" + '"'
                    + ' ' + textureSensitivity.ToString()
                    + ' ' + "90"
                    + ' ' + textureSuppression.ToString();
                start.WorkingDirectory
                    = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)
                    + "\\script\\analysis\\";
                Console.WriteLine(start.FileName + " " + start.Arguments + " " + start.WorkingDirectory);
                // WaitForExit blocks the calling thread until ta1.exe ends, so its output file is
                // complete before it is read.
                using (Process process = Process.Start(start))
                    process.WaitForExit();
                Bitmap resultbitmap = ReadBitmapFromPPM(tempFolder + "\\" + fileName + ".png.ppm");
                File.Delete(tempFolder + "\\" + fileName + ".png.ppm");
                File.Delete(tempFolder + "\\" + fileName + ".png");
                // Turning by 270 degrees undoes the 90-degree turn made before saving, so the
                // result lines up with the preprocessed region again.
                resultbitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);




                _subject.processedImage = TextureThreshold(resultbitmap);
                switch (mode)
                {
                    case "TextureAnalyze":
                        _subject.ScratchLength = ConvertPixelsToMm(WalkScratch(ref _subject.processedImage));
                        break;
                    case "Ford5Finger":
                        _subject.ScratchLength = ConvertMmToPixels(_subject.scratchData.lengthmm) - ConvertPixelsToMm(WalkFinger(ref _subject.processedImage));
                        break;
                }

                // Update subject mean Normal Load 
                if (_subject.scratchData.data != null)
                    _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(
                                                                    _subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);
                
                // Both images get the same final 90-degree turn, as in the other analyzers.
                _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);
                return true;
            }
            else
            {
                return false;
            }


        }
    }
}
