namespace StatDescriptive
{
    /// <summary>
    /// The figures Descriptive.Analyze works out for one data set.
    /// </summary>
    public class DescriptiveResult
    {
        public uint Count;
        public double Min;
        public double Max;
        public double Range;
        public double Sum;
        public double Mean;
        public double GeometricMean;
        public double HarmonicMean;
        public double Variance;
        public double StdDev;
        public double SumOfError;
        public double SumOfErrorSquare;
        public double Skewness;
        public double Kurtosis;
        public double FirstQuartile;
        public double Median;
        public double ThirdQuartile;
        public double IQR;
        //sorted copy of the data set
        public double[] sortedData;
    }
}
