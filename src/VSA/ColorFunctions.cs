using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VSA
{
    /// <summary>
    /// Chip numbers 0 to 23 index ChipNames, ChipRgbValues, ChipLinearRgbValues and
    /// ChipGrayscaleValues alike, so all four tables must keep the same order and length.
    /// </summary>
    public static class ColorFunctions
    {
        #region Fields
        /// <summary>
        /// Named string colors the color chips (0:NumberOfChips)
        /// </summary>
        public static string[] ChipNames;

        /// <summary>
        /// sRGB chip values for reflectance gray classifications. (Key, value) = (chip number, sRGB color values).
        /// Standard has:  
        /// R = 243
        /// G = 200
        /// B = 160 
        /// W = 122 
        /// K = 85 
        /// S = 52
        /// </summary>
        public static Dictionary<int, List<int>> ChipRgbValues;

        /// <summary>
        /// Linear RGB values of the color chips derived analytically from ChipRgbValues. 
        /// (Key, value) = (chip number, linear RGB color values).
        /// Comparable to ISO14524, but since that is unavailable, I'm using this
        /// </summary>
        public static Dictionary<int, List<double>> ChipLinearRgbValues;

        /// <summary>
        /// Grayscale values from ChipLinearRgbValues.
        /// </summary>
        public static List<double> ChipGrayscaleValues;
        #endregion


        #region Constructors

        /// <summary>
        /// Order matters here: the linear and grayscale tables are derived from ChipRgbValues, so
        /// ChipRgbValues has to be filled before the loop below runs.
        /// </summary>
        static ColorFunctions()
        {
            ChipNames = new string[]
            {
                "00 Dark Skin",
                "01 Light Skin",
                "02 Blue Sky",
                "03 Foliage",
                "04 Blue Flower",
                "05 Bluish Green",
                "06 Orange",
                "07 Purple Red",
                "08 Moderate Red",
                "09 Purple",
                "10 Yellow Green",
                "11 Orange Yellow",
                "12 Blue",
                "13 Green",
                "14 Red",
                "15 Yellow",
                "16 Magenta",
                "17 Cyan",
                "18 White",
                "19 Neutral 80",
                "20 Neutral 65",
                "21 Neutral 50",
                "22 Neutral 35",
                "23 Black"
            };

            // Keys must run contiguously from 0, because the loop below looks them up by position
            // and a gap would throw KeyNotFoundException.
            ChipRgbValues = new Dictionary<int, List<int>>
            {
                {0, new List<int>{115, 82, 68}},
                {1, new List<int>{194, 150, 130}},
                {2, new List<int>{98, 122, 157}},
                {3, new List<int>{87, 108, 67}},
                {4, new List<int>{133, 128, 177}},
                {5, new List<int>{103, 189, 170}},
                {6, new List<int>{214, 126, 44}},
                {7, new List<int>{80, 91, 166}},
                {8, new List<int>{193, 90, 99}},
                {9, new List<int>{94, 60, 108}},
                {10, new List<int>{157, 188, 64}},
                {11, new List<int>{224, 163, 46}},
                {12, new List<int>{56, 61, 150}},
                {13, new List<int>{70, 148, 73}},
                {14, new List<int>{175, 54, 60}},
                {15, new List<int>{231, 199, 31}},
                {16, new List<int>{187, 86, 149}},
                {17, new List<int>{8, 133, 161}},
                {18, new List<int>{243, 243, 242}},
                {19, new List<int>{200, 200, 200}},
                {20, new List<int>{160, 160, 160}},
                {21, new List<int>{122, 122, 121}},
                {22, new List<int>{85, 85, 85}},
                {23, new List<int>{52, 52, 52}}
            };

            //Calculate linearized RGB values and grayscale values
            ChipLinearRgbValues = new Dictionary<int, List<double>>();
            ChipGrayscaleValues = new List<double>();
            for (int ii = 0; ii < ChipRgbValues.Count; ii++)
            {
                // Example for chip 21: 122 / 255 = 0.478, ((0.478 + 0.055) / 1.055)^2.4 = 0.195 in
                // linear light.
                var linearRgb =
                new List<double>
                            {
                            SrgbGammaDecompression(ChipRgbValues[ii][0]),
                            SrgbGammaDecompression(ChipRgbValues[ii][1]),
                            SrgbGammaDecompression(ChipRgbValues[ii][2])
                            };
                ChipLinearRgbValues.Add(ii, linearRgb);
                // Values are appended in key order, so ChipGrayscaleValues[n] belongs to chip n.
                ChipGrayscaleValues.Add(GrayscaleFromLinearRgb(linearRgb));
            }
        }
        #endregion


        #region Functions
        /// <summary>
        /// Removes the gamma compression from an sRGB color value.  
        /// Converts from (0:255) to (0:1) range.
        /// </summary>
        /// <param name="byteRgb">(0,255) rgb color value</param>
        /// <returns>linear rgb color value</returns>
        public static double SrgbGammaDecompression(int byteRgb)
        {
            // We  check that byteRGB is within 0:255 range
            if (byteRgb > 255 || byteRgb < 0)
            {
                // Execution continues after the message, so an out-of-range input is still
                // converted and yields a value outside 0 to 1.
                MessageBox.Show("Color index not within 0-255", "Index out of range",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            var rgb = byteRgb / 255.0;
            double linRgb;

            // Now we can perform gamma decompression
            if (rgb < 0.0404482362771082)
            {
                linRgb = rgb / 12.92;
            }
            else
            {
                linRgb = Math.Pow((rgb + 0.055) / 1.055, 2.4);
            }

            //returning after gamma decompression
            return linRgb;
        }

        /// <summary>
        /// Applies the gamma compression to an sRGB color value
        /// Converts from (0:1) to (0:255) range
        /// </summary>
        /// <param name="linRgb">The uncompressed, normalized sRGB color value</param>
        /// <returns></returns>
        public static int SrgbGammaCompression(double linRgb)
        {
            int compressedRgb;
            // Negative inputs also take this branch and are then clamped to 0 below, which keeps
            // Math.Pow away from negative bases.
            if (linRgb < 0.00313066844250063)
            {
                compressedRgb = (int)Math.Round(linRgb * 12.92 * 255);
            }
            else
            {
                // Example: 0.2^(1/2.4) = 0.511, 1.055 * 0.511 - 0.055 = 0.485, times 255 gives
                // 123.6, rounded to 124.
                compressedRgb = (int)Math.Round(((1.055 * Math.Pow(linRgb, (1 / 2.4))) - 0.055) * 255);
            }

            // Inputs above 1.0 come out above 255 and are clamped here.
            if (compressedRgb > 255)
            {
                return 255;
            }

            if (compressedRgb < 0)
            {
                return 0;
            }

            return compressedRgb;
        }

        /// <summary>
        /// Calculates the grayscale value of a linear RGB input based on a weighted 
        /// combination of the 3 input channels
        /// </summary>
        /// <param name="rgb"></param>
        /// <returns></returns>
        public static double GrayscaleFromLinearRgb(List<double> rgb)
        {
            // These are the Y row of the linear sRGB to XYZ matrix, rounded. They sum to 1.0, so
            // linear white (1, 1, 1) gives 1.0.
            var rWeight = 0.2126;
            var gWeight = 0.7152;
            var bWeight = 0.0722;

            return (rgb[0] * rWeight) + (rgb[1] * gWeight) + (rgb[2] * bWeight);
        }

        /// <summary>
        /// Calculates the grayscale value of an sRGB value using tradition weights.
        /// </summary>
        /// <param name="rgb"></param>
        /// <returns></returns>
        /// <remarks>
        /// Wikipedia:
        /// RGB-to-gray transforms usually proceed as a weighted sum of gamma-compressed red, green, and blue components, though the weights used vary.To calculate relative luminance as defined by BT.709, with the gamma-compressed R'G'B' components scaled to the [0:1] range, use:
        /// Y =0.2126 * R + 0.7152 * G + 0.0722 * B
        /// For sRGB, which uses BT.709 primaries and is the most common encoding for images and video, the relative luminance is:
        /// Y =0.2126 * R + 0.7152 * G + 0.0722 * B
        /// For CRT displays, the NTSC 1953 primaries were standard, and the reference white point was CIE standard illuminate point C. The NTSC transform was
        /// Y=0.299 * R + 0.587 * G + 0.114 * B ,
        /// Which is more often seen in a simplified form
        /// Y= 0.3 * R + 0.59 * G + 0.11 * B
        /// The PAL and ITU-R BT.470-6 Systems M use this form, with rounded decimal coefficients.Systems for the ATSC digital television standard define luminance with the formula
        /// Y =0.2126 * R + 0.7152 * G + 0.0722 * B ,
        ///But write it
        /// Y = 0.212 * R + 0.701 * G + 0.087 * B .
        ///The main difference between the BT.709 and legacy NTSC and PAL formulas is the weighting of the red and green components.
        /// </remarks>
        public static double GrayscaleFromsRgb(List<double> rgb)
        {
            // These weights also sum to 1.0, so the result stays on whatever scale the input
            // channels use.
            var rWeight = 0.3;
            var gWeight = 0.59;
            var bWeight = 0.11;

            return (rgb[0] * rWeight) + (rgb[1] * gWeight) + (rgb[2] * bWeight);
        }

        /// <summary>
        /// Converts an tristimulus RGB, XYZ, or LAB input to a new color space
        /// based on the 3x3 conversion matrix provided.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="conversionMatrix"></param>
        /// <returns></returns>
        public static List<double> ColorTransform(List<double> color, double[,] conversionMatrix)
        {
            var input = new List<double> { color[0], color[1], color[2] };
            var output = new List<double>();

            // On a shape error an empty list is returned after the message, so callers that index
            // the result will throw.
            if (color.Count != 3 || conversionMatrix.GetLength(0) != 3 ||
                conversionMatrix.GetLength(1) != 3)
            {
                MessageBox.Show(
                    "Attempted to use a color vector not of size 3 or a conversion matrix not of size 3 x 3",
                    "Color Conversion Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return output;
            }

            // Row-major product: output[r] = sum over c of M[r, c] * input[c], i.e. the matrix
            // times a column vector.
            for (var rr = 0; rr < conversionMatrix.GetLength(0); rr++)
            {
                var result = 0.0;
                for (var cc = 0; cc < conversionMatrix.GetLength(1); cc++)
                {
                    result += conversionMatrix[rr, cc] * input[cc];
                }
                output.Add(result);
            }

            return output;
        }

        /// <summary>
        /// Converts a linear RGB into CIE XYZ using the D65 white point for the original color space
        /// </summary>
        /// <param name="rgb"></param>
        /// <returns></returns>
        public static List<double> ConvertLinearRgbToD65Xyz(List<double> rgb)
        {
            // Each row sums to the D65 white: 0.95047, 1.0 and 1.08883. Linear white (1, 1, 1)
            // therefore lands exactly on the white point used by ConvertD65XyzToLab.
            var spec3x3LRGBD65 = new double[,] { { 0.4124564, 0.3575761, 0.1804375 },
                                                 { 0.2126729, 0.7151522, 0.072175 },
                                                 { 0.0193339, 0.119192, 0.9503041 } };

            return ColorTransform(rgb, spec3x3LRGBD65);
        }

        /// <summary>
        /// Converts an input XYZ expressed under D65 white point and converts to an output range that
        /// is expressed under the D50 white point. Uses the CAT02 chromatic adaptation matrix by default.
        /// </summary>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public static List<double> ConvertD65XyzToD50Xyz(List<double> xyz)
        {
            // Index 1 selects the matrix listed as full von Kries adaptation.
            return ConvertD65XyzToD50Xyz(xyz, 1);
        }

        /// <summary>
        /// Converts an input XYZ expressed under D65 white point and converts to an output range that
        /// is expressed under the D50 white point. Uses one of three available chromatic adaptation matrices:
        /// (0) Simplified "bradford" matrix
        /// (1) Full von Kreis adaptation
        /// (2) Bradford matrix
        /// </summary>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public static List<double> ConvertD65XyzToD50Xyz(List<double> xyz, int chromaticAdaptationMatrix)
        {
            //Three different chromatic adaptation matrices to pick from:
            //(0) Simplified "bradford" matrix
            var spec3x3XYZAdaptationD65ToD50 = new double[,] { { 1.0144665, 0.0, 0.0 },
                                                               { 0.0, 1.0, 0.0 },
                                                               { 0.0, 0.0, 0.7578869 } };

            //(1) Full von Kreis adaptation
            var spec3x3XYZAdaptationD65ToD50Alternate = new double[,] { { 1.0478112, 0.0228866, -0.0501270 },
                                                                        { 0.0295424, 0.9904844, -0.0170491 },
                                                                        { -0.0092345, 0.0150436, 0.7521316 } };

            //(2) Bradford matrix
            var spec3x3XYZAdaptationD65ToD50Bradford = new double[,] { { 1.0160803, 0.0552297, -0.0521326 },
                                                                       { 0.0060666, 0.9955661, -0.0012235 },
                                                                       { 0.0, 0, 0.7578869 } };

            // All three matrices carry the D65 white (0.95047, 1.0, 1.08883) to the D50 white
            // (0.96422, 1.0, 0.82521) used by ConvertD50XyzToLab; they differ only off the white
            // point.
            if (chromaticAdaptationMatrix == 0)
            {
                return ColorTransform(xyz, spec3x3XYZAdaptationD65ToD50);
            }
            if (chromaticAdaptationMatrix == 1)
            {
                return ColorTransform(xyz, spec3x3XYZAdaptationD65ToD50Alternate);
            }
            if (chromaticAdaptationMatrix == 2)
            {
                return ColorTransform(xyz, spec3x3XYZAdaptationD65ToD50Bradford);
            }

            MessageBox.Show("Chromatic adaptation conversion matrix index out of range, must be 0-2", "Index out of range",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Any other index reports the error and falls back to matrix 1, the same as the
            // single-argument overload.
            return ColorTransform(xyz, spec3x3XYZAdaptationD65ToD50Alternate);
        }

        /// <summary>
        /// Converts tristimulus XYZ values normalized on a white point specified by
        /// either D50 or D65 tristimulus values. Even though for ISO18711 we are 
        /// constrained to use the D50 white point, commonly everything is converted
        /// to D65, but here I will convert in remaining under D50 if necessary.
        /// </summary>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public static List<double> ConvertD50XyzToLab(List<double> xyz)
        {
            //Define D50 illuminant 1963
            var d501963 = new List<double> { 0.96422, 1.0, 0.82521 };
            // The D50 white must match whatever white the adaptation matrices produce, or neutral
            // colours pick up a* and b* offsets.
            return ConvertXyzToLab(xyz, d501963);
        }

        /// <summary>
        /// Converts tristimulus XYZ values to the CIE LAB Space using a D65 white point
        /// </summary>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public static List<double> ConvertD65XyzToLab(List<double> xyz)
        {
            //Define D65 illuminant 1964
            var d651964 = new List<double> { 0.95047, 1.0, 1.08883 };
            return ConvertXyzToLab(xyz, d651964);
        }

        /// <summary>
        /// More generically converts tristimulus XYZ values to the CIE LAB Space using
        /// the provided tristimulus XYZ whitepoint
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="xyzWhitepoint"></param>
        /// <returns></returns>
        public static List<double> ConvertXyzToLab(List<double> xyz, List<double> xyzWhitepoint)
        {
            //Index the XYZ input values
            var xx = xyz[0];
            var yy = xyz[1];
            var zz = xyz[2];

            //Normalize by XYZ whitepoint
            xx = xx / xyzWhitepoint[0];
            // A zero whitepoint component would give infinity here. A colour equal to the
            // whitepoint normalizes to (1, 1, 1) and yields L = 100, a = b = 0.
            yy = yy / xyzWhitepoint[1];
            zz = zz / xyzWhitepoint[2];

            // 0.008856 is (6/29)^3. At that point the cube root (0.2069) and 7.787 * 0.008856 +
            // 16/116 (0.2069) agree, so the curve is continuous. Negative values also use the
            // linear piece, which avoids a NaN from Math.Pow.
            if (xx > 0.008856)
            {
                xx = Math.Pow(xx, (1.0 / 3.0));
            }
            else
            {
                xx = (7.787 * xx) + (16.0 / 116.0);
            }

            if (yy > 0.008856)
            {
                yy = Math.Pow(yy, (1.0 / 3.0));
            }
            else
            {
                yy = (7.787 * yy) + (16.0 / 116.0);
            }

            if (zz > 0.008856)
            {
                zz = Math.Pow(zz, (1.0 / 3.0));
            }
            else
            {
                zz = (7.787 * zz) + (16.0 / 116.0);
            }

            // Example: a normalized Y of 0.18 has a cube root of 0.5647, so L = 116 * 0.5647 - 16
            // = 49.5.
            var ll = (116 * yy) - 16;
            var aa = 500 * (xx - yy);
            var bb = 200 * (yy - zz);

            return new List<double> { ll, aa, bb };
        }

        /// <summary>
        /// Returns the delta E 2000 color difference value given two tristimulus LAB color inputs of the same
        /// white point normalization. 
        /// Source: http://www.brucelindbloom.com/index.html?Eqn_DeltaE_CIE2000.html
        /// </summary>
        /// <param name="lab1"></param>
        /// <param name="lab2"></param>
        /// <returns></returns>
        /// <remarks>
        /// Calculates Delta E (CIE2000). Sharma et al. (2004) provide numerous implementation notes.
        /// Returns Delta E (CIE 2000) as a measure of the color difference between 'this' and 'pair'
        /// Numeric rounding issues lead to asymmetry of up to 10^-13.
        /// Source: Sharma, A., Wu, W., Dalal, E. N. (2004). The CIEDE2000 Color-Difference Formula: Implementation Notes,
        /// Supplementary Test Data, and Mathematical Observations,” Color Research & Application, 30(1), 21-30.
        /// Original Via Binary : Colormine.org
        /// </remarks>
        public static double CalculateDeltaE2000(List<double> lab1, List<double> lab2)
        {
            //Get the input indexes
            var lab1L = lab1[0];
            var lab1A = lab1[1];
            var lab1B = lab1[2];

            var lab2L = lab2[0];
            var lab2A = lab2[1];
            var lab2B = lab2[2];

            //Similarly to CIEDE1994, this uses RMS average of the chroma values
            var Cabi = Math.Sqrt(lab1A * lab1A + lab1B * lab1B);
            var Cabj = Math.Sqrt(lab2A * lab2A + lab2B * lab2B);
            var Cav = (Cabi + Cabj) / 2;

            //This uses the geometric mean of the average chroma raised to the 7th power
            var G = 0.5 * (1 - Math.Sqrt(Math.Pow(Cav, 7.0) / (Math.Pow(Cav, 7.0) + Math.Pow(25.0, 7.0))));

            //Mirrors the a* terms used in CIEDE1994 as a' for both of the values to be compared
            var A1Dash = (1 + G) * lab1A;
            var A2Dash = (1 + G) * lab2A;

            //Calculates C' for both of the comparison values
            var CBarIDash = Math.Sqrt(A1Dash * A1Dash + lab1B * lab1B);
            var CBarJDash = Math.Sqrt(A2Dash * A2Dash + lab2B * lab2B);

            //Multiplies both of the primed values for use in the hue angle calculation
            var CIJDash = CBarIDash * CBarJDash;

            // Calculates the hue angles, in the range (0..2pi) for both primed chromas
            var H1Dash = Math.Atan2(lab1B, A1Dash);
            // Math.Atan2 returns -pi to pi, so negative angles are shifted into 0 to 2pi.
            // Math.Atan2(0, 0) returns 0, so a neutral colour already gets hue 0.
            if (H1Dash < 0)
            {
                H1Dash = H1Dash + (2 * Math.PI);
            }
            var H2Dash = Math.Atan2(lab2B, A2Dash);
            if (H2Dash < 0)
            {
                H2Dash = H2Dash + (2 * Math.PI);
            }

            // Avoids undefined H' when a' = 0 -> 0/0
            if (Math.Abs(A2Dash) + Math.Abs(lab2B) == 0)
            {
                H2Dash = 0.0;
            }

            //Deltas that characterize the difference between the two color values
            var DeltaLDash = lab2L - lab1L;
            var DeltaCDash = CBarJDash - CBarIDash;
            var DeltaHDash = H2Dash - H1Dash;

            // Constrains DeltaH' to -pi to pi range
            if (DeltaHDash > Math.PI)
            {
                // Wraps the hue difference the short way round: hues of 350 and 10 degrees give
                // -340, which becomes +20.
                DeltaHDash = DeltaHDash - (2 * Math.PI);
            }
            if (DeltaHDash < -Math.PI)
            {
                DeltaHDash = DeltaHDash + (2 * Math.PI);
            }

            // Avoids undefined DeltaH' when lab1A = lab1B = lab2A = lab2B = 0, i.e. colour compared to itself
            // by returning 0.
            if (CIJDash == 0)
            {
                DeltaHDash = 0.0;
            }

            //Calculates the "delta H" value that is always positive
            var DeltaHDashAbs = 2 * Math.Sqrt(CIJDash) * Math.Sin(DeltaHDash / 2.0);

            // Arithmetic means calculated for L', C', H' below:
            var BarL = (lab1L + lab2L) / 2.0;
            var BarC = (CBarIDash + CBarJDash) / 2.0;
            var BarH = (H1Dash + H2Dash) / 2.0;

            // If the hues lie more than pi apart, the plain average sits on the far side of the
            // circle. With 350 and 10 degrees the average is 180, and subtracting pi gives 0. The
            // check below wraps any negative result back into 0 to 2pi.
            if (Math.Abs(H1Dash - H2Dash) > Math.PI)
            {
                BarH = BarH - Math.PI;
            }

            if (BarH < 0)
            {
                BarH = BarH + (2 * Math.PI);
            }

            // Avoid undefined BarH when lab1A = lab1B = lab2A = lab2B = 0, i.e. colour compared to itself
            // Effectively removes the primed hue angle term
            if (CIJDash == 0)
            {
                BarH = H1Dash + H2Dash;
            }

            //The next several chunks attempt to mirror CIEDE1994 and mostly make it more complicated to
            //calculate using various terms relative to the hue angle between the two color values

            //Here we calculate the "L sub E 00" term that better normalizes the lightness/darkness across the model
            var L50SquaredTerm = (BarL - 50.0) * (BarL - 50.0);
            // SEl equals 1 at BarL = 50 and grows toward the extremes. At BarL = 100 it is 1 +
            // 37.5 / 50.2 = 1.75.
            var SEl = 1 + ((0.015 * L50SquaredTerm) / Math.Sqrt(20 + L50SquaredTerm));

            //Calculates the "chroma sub E 00" term
            var SEc = 1 + 0.045 * BarC;

            //Hue-dependent weighting term
            var T = 1
                - 0.170 * Math.Cos(BarH - (Math.PI / 6.0))
                + 0.240 * Math.Cos(2 * BarH)
                + 0.320 * Math.Cos(3 * BarH + (Math.PI / 30.0))
                - 0.200 * Math.Cos(4 * BarH - (63.0 * Math.PI / 180.0));

            //This is also the "hue sub E 00" term
            var SEh = 1 + 0.015 * BarC * T;

            //Rotation function that is designed to better deal with the "blue region" of CIEDE1994
            var RT = (-Math.Sin(2.0 * (Math.PI / 180.0) * (30.0 * Math.Exp(-Math.Pow(((BarH * (180.0 / Math.PI)) - 275.0) / 25.0, 2.0)))))
                     * 2.0 * Math.Sqrt(Math.Pow(BarC, 7.0) / (Math.Pow(BarC, 7.0) + Math.Pow(25.0, 7.0)));

            //RMS average of changes in each of the three primed measurements
            return Math.Sqrt((DeltaLDash / SEl) * (DeltaLDash / SEl) +
                             (DeltaCDash / SEc) * (DeltaCDash / SEc) +
                             (DeltaHDashAbs / SEh) * (DeltaHDashAbs / SEh) +
                             RT * (DeltaCDash / SEc) * (DeltaHDashAbs / SEh));
        }

        /// <summary>
        /// Given an input grayscale value, calculates the delta E 2000 relative to the reference target chip with index chipnum.
        /// </summary>
        /// <param name="linRgb"></param>
        /// <param name="chipNum"></param>
        /// <returns></returns>
        public static double GetChipError(List<double> linRgb, int chipNum)
        {
            // Both sides go linear RGB, then D65 XYZ, then D65 Lab, with no D50 adaptation, so the
            // measured and reference colours share one white point.
            var labRgb = ConvertD65XyzToLab(ConvertLinearRgbToD65Xyz(linRgb));

            //Calculate the dELab value
            var labRef = ConvertD65XyzToLab(ConvertLinearRgbToD65Xyz(ChipLinearRgbValues[chipNum]));
            return CalculateDeltaE2000(labRef, labRgb);
        }

        /// <summary>
        /// Returns a dictionary mapping the (number:delta E 2000) where number is the
        /// target chip number and DeltaE 2000 is the mst error at conversion matrix 
        /// given colorChecker values
        /// </summary>
        /// <param name="conversionMatrix"></param>
        /// <param name="rawRgbValues"></param>
        /// <returns></returns>
        public static Dictionary<int, Double> GetChipMseArray(double[,] conversionMatrix, Dictionary<int, List<double>> rawRgbValues)
        {
            var chipMseArray = new Dictionary<int, double>();

            //Iterate through the keypairs in the dictionary
            foreach (var element in rawRgbValues)
            {
                // The matrix is meant to map raw camera values into the same linear RGB scale as
                // ChipLinearRgbValues.
                var colorResult = ColorTransform(element.Value, conversionMatrix);

                //Handle the case when we get the extrema outside of color range
                if (colorResult[0] < 0.0 || colorResult[1] < 0.0 || colorResult[2] < 0.0)
                {
                    chipMseArray.Add(element.Key, 100);
                }
                else
                {
                    // The value is squared, so GetChipsMse averages squared delta E 2000 values.
                    chipMseArray.Add(element.Key, Math.Pow(GetChipError(colorResult, element.Key), 2));
                }
            }

            return chipMseArray;
        }

        /// <summary>
        /// Returns the mean square error of all of the color chips
        /// </summary>
        /// <param name="conversionMatrix"></param>
        /// <param name="rawRgbValues"></param>
        /// <returns></returns>
        public static double GetChipsMse(double[,] conversionMatrix, Dictionary<int, List<double>> rawRgbValues)
        {
            var mseArray = GetChipMseArray(conversionMatrix, rawRgbValues);
            // Every weight is 1.0, so the weighted mean equals the plain mean. Keys index this
            // 24-entry list, so a chip key above 23 throws.
            var testArrayLab = new List<double> { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 };

            var weightedMse = 0.0;

            foreach (var element in mseArray)
            {
                weightedMse = weightedMse + (element.Value * testArrayLab[element.Key]);
            }

            // An empty rawRgbValues gives 0.0 / 0, which is NaN.
            return weightedMse / mseArray.Count;
        }

        /// <summary>
        /// Finds the 3x3 or 3x4 matrix that maximizes the colors closeness to the actual calibration values
        /// </summary>
        /// <param name="rawRgbValues"></param>
        /// <returns></returns>
        public static double[,] FindColorCorrectionMatrix(Dictionary<int, List<double>> rawRgbValues, out Dictionary<int, double> mseArray)
        {
            #region Least-squares method to find an initial solution
            //Sum the average color vector components to get the average colors of each channel for every chip
            var rChVec = new List<double> { 0.0, 0.0, 0.0 };
            var tChVec = new List<double> { 0.0, 0.0, 0.0 };
            // Keys of rawRgbValues must be chip numbers present in ChipLinearRgbValues.
            foreach (var element in rawRgbValues)
            {
                for (var ii = 0; ii < 3; ii++)
                {
                    rChVec[ii] = rChVec[ii] + element.Value[ii];
                    tChVec[ii] = tChVec[ii] + ChipLinearRgbValues[element.Key][ii];
                }
            }

            //Initialize the CCM
            var startMat = new double[,] { { tChVec[0] / rChVec[0], 0.0, 0.0 }, 
                                           { 0.0, tChVec[1] / rChVec[1], 0.0 }, 
                                           { 0.0, 0.0, tChVec[2] / rChVec[2] } };
            #endregion

            #region  Use hill climbing on individual matrix elements to find the solution
            //Declare the dimensions 
            var dim = 2;

            //Declare the starting guess for the gain matrix [Sources 135 and 137]
            // pp and startMat refer to the same array; pMatrix below is a clone, so the search
            // never writes into startMat.
            var pp = startMat;

            //Some internal file-level variables
            var mid = (double)(dim - 1) / 2.0; // (dim - 1.0) /2.0
            // At the 0.75 shrink rate, 27 failed passes take intercept from 2.0 below 0.001.
            var intercept = 2.0; //normal
            var alpha = 0.75; //normal
            var stepCutoff = 0.001;
            var steps = 0.0;
            var whileCutoff = 100.0;
            var finish = false;

            //Make copies of each matrix
            var pMatrix = (double[,])pp.Clone();

            //Value of the MSE for the current conversion matrix candidate
            var pMse = GetChipsMse(pMatrix, rawRgbValues);

            //Counts the number of operations performed
            var cycles = 0;

            // Iterate until we have broken each conversion coefficient less than the cutoff
            while (!finish)
            {
                // Create index storing the best solution found so far
                var gMatrix = (double[,])pMatrix.Clone();
                // Starting at 100 means a candidate is kept only when its mean is below 100. A
                // matrix that drives every chip negative scores exactly 100 and is never kept.
                var gMse = 100.0;   // Maximum sum of squares error.

                // Split the current best solution into a list of the elements
                var list = StraightenMatrix(gMatrix);

                // Make a copy for reference
                var listCopy = StraightenMatrix(gMatrix);

                //Iterates through each element of the lists, this is the basic "hill climbing" part of the optimization 
                for (var p0 = 0; p0 < dim; p0++)
                {
                    // Each level rebuilds its element from listCopy, so every candidate is offset
                    // from this pass's starting matrix rather than from an earlier candidate.
                    list[0] = listCopy[0] + ((p0 - mid) * intercept);

                    for (var p1 = 0; p1 < dim; p1++)
                    {
                        list[1] = listCopy[1] + ((p1 - mid) * intercept);

                        for (var p2 = 0; p2 < dim; p2++)
                        {
                            list[2] = listCopy[2] + ((p2 - mid) * intercept);

                            for (var p3 = 0; p3 < dim; p3++)
                            {
                                list[3] = listCopy[3] + ((p3 - mid) * intercept);

                                for (var p4 = 0; p4 < dim; p4++)
                                {
                                    list[4] = listCopy[4] + ((p4 - mid) * intercept);

                                    for (var p5 = 0; p5 < dim; p5++)
                                    {
                                        list[5] = listCopy[5] + ((p5 - mid) * intercept);

                                        for (var p6 = 0; p6 < dim; p6++)
                                        {
                                            list[6] = listCopy[6] + ((p6 - mid) * intercept);

                                            for (var p7 = 0; p7 < dim; p7++)
                                            {
                                                list[7] = listCopy[7] + ((p7 - mid) * intercept);

                                                for (var p8 = 0; p8 < dim; p8++)
                                                {
                                                    list[8] = listCopy[8] + ((p8 - mid) * intercept);

                                                    //Compile this list into a matrix
                                                    // The list always has nine entries here, so this
                                                    // returns a 3x3 matrix.
                                                    var seedMatrix = UnstraightenMatrix(list);

                                                    //For this particular solution candidate, calculate the MSE
                                                    var testMse = GetChipsMse(seedMatrix, rawRgbValues);
                                                    cycles++;

                                                    // If the MSE is better than any other we have found, store
                                                    // this pair of data for use in the next loop
                                                    if (testMse < gMse)
                                                    {
                                                        gMatrix = (double[,])seedMatrix.Clone();
                                                        gMse = testMse;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A pass is accepted only if it improves the mean squared delta E by more than
                // 0.1. Acceptance trims the step by just 0.001, while rejection scales it by 0.75,
                // e.g. 2.0 to 1.5 to 1.125.
                if (pMse - 0.1 > gMse)
                {
                    //Update the candidate matrix
                    pMatrix = (double[,])gMatrix.Clone();
                    pMse = gMse;

                    intercept = intercept - stepCutoff;
                }
                else
                {
                    intercept = intercept * alpha;
                }

                //Each loop counts as a step
                if (intercept < stepCutoff)
                {
                    finish = true;
                }

                //If we take a long time to converge, give up and return the best answer so far
                if (steps > whileCutoff)
                {
                    finish = true;
                }

                steps = steps + 1.0;
            }

            // The out parameter is recomputed for the returned matrix and holds the squared delta
            // E per chip.
            mseArray = GetChipMseArray(pMatrix, rawRgbValues);

            #endregion

            return pMatrix;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Converts a 2d matrix to a 1 dimensional list
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        private static List<double> StraightenMatrix(double[,] matrix)
        {
            var output = new List<double>();
            // Row-major order, index = row * columns + column, the same layout UnstraightenMatrix
            // reads back.
            for (var ii = 0; ii < matrix.GetLength(0); ii++)
            {
                for (var jj = 0; jj < matrix.GetLength(1); jj++)
                {
                    output.Add(matrix[ii, jj]);
                }
            }
            return output;
        }

        /// <summary>
        /// Converts a 1d list into a 2d matrix with size depending on the
        /// size of the list.  This works for 3x3 and 3x4 matrices
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static double[,] UnstraightenMatrix(List<double> list)
        {
            int dims0, dims1;

            // Any length other than 9 is read as 3x4, so at least 12 entries are needed; any
            // beyond 12 are ignored.
            if (list.Count == 9)
            {
                dims0 = 3;
                dims1 = 3;
            }
            else
            {
                dims0 = 3;
                dims1 = 4;
            }

            var matrix = new double[dims0, dims1];
            for (var ii = 0; ii < dims0; ii++)
            {
                for (var jj = 0; jj < dims1; jj++)
                {
                    // Example for 3x3: list[5] goes to row 1, column 2.
                    matrix[ii, jj] = list[(ii * dims1) + jj];
                }
            }

            return matrix;
        }
        #endregion
    }
}
