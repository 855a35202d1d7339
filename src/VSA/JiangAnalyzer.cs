/*
 * Measures one scratch along the same path as the HSI analyzer, storing the cropped region, the
 * thresholded image, the length in millimetres and the starting mean normal load on the scratch.
 * It differs in two places. In Standard mode it first overwrites the scratch's skip weight with
 * its continuity weight. When the project has no colour correction matrix, it falls back to a
 * plain grayscale conversion. Each step writes a trace line to the console before it runs.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace VSA
{
    class JiangAnalyzer : ScratchAnalyzer
    {
        public JiangAnalyzer(Scratch s, ScratchProject p,Dictionary<IdealColors,int> colors=null ) : base(s, p,colors)
        {
            
        }
        public override bool Analyze()
        {
            // The overwrite stays on the scratch data, so the earlier skipWeight is lost even if
            // analysis then returns false.
            if(Mode == AnalysisMode.Standard)
            {
                _subject.scratchData.skipWeight = _subject.scratchData.continuityWeight;
            }
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {
                Console.WriteLine("CreateSubImage");
                _subject.preProcessedScratchRegion = CreateSubImage();
                if (_subject.preProcessedScratchRegion != null)
                {
                    Console.WriteLine("GrayscalePicture");
                    Bitmap gray = _project.ColorProf.ColorCorrectionMatrix != null ? AdjustedPicture(_subject.preProcessedScratchRegion, _project.ColorProf.ColorCorrectionMatrix): GrayscalePicture(_subject.preProcessedScratchRegion);
                    Console.WriteLine("CalculateBackgroundMap");
                    double[] backgroundMap = CalculateBackgroundMap(gray);
                    Console.WriteLine("Threshold");
                    _subject.processedImage = Threshold(gray, backgroundMap);
                    Console.WriteLine("ConvertPixelsToMm");
                    // WalkScratch takes the processed image by reference, so it may replace that
                    // bitmap; the rotation below acts on whatever it leaves there.
                    _subject.ScratchLength = ConvertPixelsToMm(WalkScratch(ref _subject.processedImage));

                    if (null != _subject.scratchData.data) //Ignore Null Data Sets.
                    {
                        Console.WriteLine("CalculateMeanAtScratchPosition");
                        _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(_subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);
                    }

                    //Reset Image Orientation to match 'Real World Deployment Orientation'. (It was all rotated for "engineers POV")
                    Console.WriteLine("Rotate90FlipNone1");
                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    Console.WriteLine("Rotate90FlipNone");
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    return true;
                }
                else
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    return false;
                }
            }
            else
                return false;

        }
    }
}
