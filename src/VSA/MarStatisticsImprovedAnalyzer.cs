/*
 * Measures a scratch region with MarStatisticsImproved and adds a load window summary to its
 * output table. Analyze grays the cut-out region and turns it 180 degrees for
 * MarStatisticsImproved, which fills output. It then turns the result back, stores it and turns
 * both images 90 degrees. When recorded data exist it appends a "Load Offset Config" row
 * describing the data range in points, mm and pixels. On each failing path output is set to an
 * empty dictionary, so callers can read it after any return.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceId;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace VSA
{
    internal class MarStatisticsImprovedAnalyzer : MarAnalyzer
    {
        /// <summary>
        /// Keyed result rows, filled by MarStatisticsImproved through its out parameter and then
        /// extended below.
        /// </summary>
        public System.Collections.Generic.Dictionary<String, Double[]> output;
        /// <summary>
        /// Load limits of the window. A value of zero or below, such as the initial -1, means the
        /// data's own start or end is used.
        /// </summary>
        private double startLoad = -1;
        private double endLoad = -1;
        public MarStatisticsImprovedAnalyzer(Scratch s, ScratchProject p, System.Collections.Generic.Dictionary<IdealColors, int> colors = null)
            : base(s, p, colors) {
        }
        public override bool Analyze()
        {
            if (!_subject.scratchData.startPoint.Equals(_subject.scratchData.endPoint))
            {

                _subject.preProcessedScratchRegion = CreateMarStatisticsSubImage();

                if (_subject.preProcessedScratchRegion == null)
                {
                    MessageBox.Show("Could not allocate memory to create Sub Image for processing.");
                    output = new System.Collections.Generic.Dictionary<string, Double[]>();
                    return false;
                }
                else
                {
                    Bitmap grayscale = GrayscalePicture(_subject.preProcessedScratchRegion);

                    // The picture is turned 180 degrees only for the MarStatisticsImproved call
                    // and turned back afterwards, so the result keeps the region's orientation.
                    grayscale.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    var marInset = 0.5;
                    var marToBackgroundDist = 0.5;
                    var backgroundWidth = 1.0;
                    Bitmap subImage = MarStatisticsImproved(grayscale, marInset, marToBackgroundDist, backgroundWidth, out output);

                    subImage.RotateFlip(RotateFlipType.Rotate180FlipNone);

                    _subject.processedImage = subImage;

                    if (_subject.scratchData.data != null)
                        _subject.MeanNormalLoadAtStart = _subject.scratchData.data.CalculateMeanAtScratchPosition(_subject.scratchData.lengthmm - _subject.ScratchLength, 0.5);

                    _subject.processedImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    _subject.preProcessedScratchRegion.RotateFlip(RotateFlipType.Rotate90FlipNone);

                    // The load window needs the recorded data; without it output keeps the two
                    // brightness rows only.
                    if (_subject.scratchData.data == null)
                        return true;

                    // With startLoad and endLoad left at -1 the window is the whole record:
                    // startIndex is 0 and endIndex is DataPoints.
                    double startIndex = startLoad > 0 ? findLoad(startLoad, _subject.scratchData.data) : 0;
                    double endIndex = endLoad > 0 ? findLoad(endLoad, _subject.scratchData.data) : _subject.scratchData.data.DataPoints;
                    // Window length in mm. For example, startIndex 0, endIndex 2000 and PointsPerMM
                    // 100 give 20 mm.
                    double frictionComplexity = (endIndex / _subject.scratchData.data.PointsPerMM) - (startIndex / _subject.scratchData.data.PointsPerMM);

                    // When an end load is set, the length is its share of the recorded load span
                    // scaled to the data length; for example loads 10 to 20 out of 0 to 40 with
                    // Length 20 give 5. Otherwise it equals the window length, so the ratio stored
                    // last is 1, or NaN if the window is 0 mm.
                    double scratchLength = endLoad > 0 ? ((endLoad - startLoad) / (_subject.scratchData.data.EndLoad - _subject.scratchData.data.StartLoad) * _subject.scratchData.data.Length) : frictionComplexity;

                    // Dictionary.Add throws if MarStatisticsImproved already put a row under this
                    // key. The pixel positions come from the subject's mm-to-pixel conversion of
                    // the start and end indices.
                    output.Add(
                        "Load Offset Config",
                        new double[] { 
                            startIndex, /*Start in Datapoints */
                            endIndex, /*End in Datapoints */
                            (endIndex - startIndex) / _subject.scratchData.data.PointsPerMM, /* Distance in mm */
                            _subject.ConvertMMtoPixels(startIndex / _subject.scratchData.data.PointsPerMM), /*Graph Start Point in pixels*/
                            _subject.ConvertMMtoPixels(endIndex / _subject.scratchData.data.PointsPerMM),/*Graph End Point in pixels*/
                            scratchLength / frictionComplexity/*Ratio of FC * length / FC*/
                        }
                    );

                }
                return true;
            }
            else
            {
                output = new System.Collections.Generic.Dictionary<string, Double[]>();
                return false;
            }
        }
    }
}
