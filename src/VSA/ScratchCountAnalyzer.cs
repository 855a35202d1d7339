/*
 * Rates a scratch region by its share of contrasting pixels. Analyze cuts out the region and makes
 * a gray image, color corrected when the project has a matrix and plain grayscale otherwise. It
 * builds a background map from that image and thresholds against the map into the processed image.
 * ScratchLength then holds ContrastMarCountPixels as a percentage of TotalMarCountPixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using AForge.Imaging;
using AForge.Imaging.Filters;
using AForge.Math.Geometry;
using MathNet.Numerics.Distributions;
using Newtonsoft.Json;

namespace VSA
{
    internal class ScratchCountAnalyzer : ScratchAnalyzer
    {
        
        public ScratchCountAnalyzer(Scratch s, ScratchProject p, Dictionary<IdealColors, int> colors = null) : 
            base(s, p, colors){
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
                else
                {
                    Bitmap gray = _project.ColorProf.ColorCorrectionMatrix == null ? GrayscalePicture(_subject.preProcessedScratchRegion) :
                        AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix);

                    double[] backgroundMap = CalculateBackgroundMap(gray);

                    _subject.processedImage = Threshold(gray, backgroundMap);
                    gray.Dispose();

                    // The cast makes this a floating-point division; for example, 250 of 1000
                    // gives 25. The gray image is already disposed, since only the threshold
                    // result is kept.
                    _subject.ScratchLength = ((double)ContrastMarCountPixels / TotalMarCountPixels) * 100.0;
                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
