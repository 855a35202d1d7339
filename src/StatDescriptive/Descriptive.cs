using System;

namespace StatDescriptive
{
    public class Descriptive
    {
        //data set...  this should have been passed into the Analyze method
        double[] data;

        //sorted data set
        double[] sortedData;

        //this class output a DescriptiveResult object
        public DescriptiveResult Result = new DescriptiveResult();

        public Descriptive() { }

        public Descriptive(double[] dataVariable)
        {
            this.data = dataVariable;
        }

        /// <summary>
        /// Fills Result from data, which must not be null. Result fields are reset first so that a
        /// repeated call starts from zero. With an empty array, Mean is 0/0 (NaN) and the
        /// percentile calls fail on index 0.
        /// </summary>
        public void Analyze()
        {
            this.Result.Count = 0;
            this.Result.Min = this.Result.Max = this.Result.Range = this.Result.Mean = this.Result.Sum = this.Result.StdDev = this.Result.Variance = 0.0f;

            double sumOfPowers = 0;
            double sumOfDeviation = 0;
            double[] powerList = new double[this.data.Length];

            //these are used for calculating geometric mean
            double product = 1;
            double sumOfFraction = 0;

            //we would want to access the number multiple times...
            double n;
            //loop thru and get the sum, min, max
            for (int i = 0; i < this.data.Length; i++)
            {
                //get the max of you don't already have one
                if (i == 0)
                {
                    this.Result.Min = this.data[i];
                    this.Result.Max = this.data[i];

                    this.Result.Mean = this.data[i];
                    this.Result.Range = 0.0f;
                }
                else
                {
                    //see if we have a new minimum or maximum
                    if (this.data[i] < this.Result.Min) this.Result.Min = this.data[i];
                    if (this.data[i] > this.Result.Max) this.Result.Max = this.data[i];
                }

                this.Result.Sum += this.data[i];
                powerList[i] = Math.Pow(this.data[i], 2);
                sumOfPowers += powerList[i];

                //all three for mean calculation
                product *= this.data[i];
                // A zero value makes this sum infinite, and the harmonic mean then comes out as 0.
                sumOfFraction += 1 / this.data[i];
            }//fore i

            this.Result.Count = (uint)this.data.Length;
            n = this.Result.Count;

            this.Result.Mean = this.Result.Sum / n;
            // This is the n-th root of the product. For {2, 8} the product is 16, and 16^(1/2)
            // gives 4. A negative product gives NaN, and a long data set can push the product to
            // infinity or zero.
            this.Result.GeometricMean = Math.Pow(product, 1 / n);

            //harmonic mean
            this.Result.HarmonicMean = 1 / (sumOfFraction / n);

            this.Result.Range = this.Result.Max - this.Result.Min;

            //the inner mean
            double innerMean = 0;

            //the square of the deviation... this will be used
            //to calculate the first and second sigma...
            double sumSquared = 0;
            double sumCubed = 0;
            double sumToFourthPower = 0;

            for (int i = 0; i < this.data.Length; i++)
            {
                //get the difference between the variable and the mean...
                double difference = this.data[i] - this.Result.Mean;

                //this is squared...
                double squared = difference * difference;

                //this will be used to calculate skewness...
                double cubed = squared * difference;

                //this is being raised to 4th power... for kurtosis
                double toFourthPower = cubed * difference;

                //get the sum of the absolute value of the difference
                innerMean = innerMean + Math.Abs(difference);

                //get the sum of the difference squared
                sumSquared = sumSquared + squared;

                //get the sum of the difference cubed
                sumCubed = sumCubed + cubed;

                //raise the difference to 4th power
                sumToFourthPower = sumToFourthPower + toFourthPower;
            }//for i

            this.Result.SumOfError = innerMean;

            this.Result.SumOfErrorSquare = sumSquared;

            sumOfDeviation = sumSquared;

            // This is the sample variance, dividing by n - 1. A single value gives 0/0, so StdDev
            // and the figures built on it become NaN.
            this.Result.Variance = sumOfDeviation / (this.Result.Count - 1.0f);
            this.Result.StdDev = Math.Sqrt(this.Result.Variance);

            //get the sum for skewness
            double skewness = 0;
            for (int i = 0; i < this.data.Length; i++)
                skewness = skewness + Math.Pow((this.data[i] - this.Result.Mean) / this.Result.StdDev, 3.0f);

            //calculate the skewness...
            this.Result.Skewness = (n / (n - 1)) / (n - 2) * skewness;

            //we really don't use the sumOfPowers  (it's not the square of the deviation...
            //to calculate kurtosis...
            double sumOfDeviationSquared = Math.Pow(sumOfDeviation, 2);

            // Needs at least four values because of the (n - 3) divisor.
            this.Result.Kurtosis =
                //get larger numberator and denominator
                 (n + 1) * n * (n - 1) / ((n - 2) * (n - 3)) * (sumToFourthPower / sumOfDeviationSquared)
                 -
                 //get smaller numberator and denominator
                3.0f * Math.Pow(n - 1, 2) / ((n - 2) * (n - 3));

            //make a copy of the sorted dataset...
            //get the sorted data set...
            this.sortedData = new double[data.Length];
            // Sorts a copy so that data keeps its original order.
            this.data.CopyTo(this.sortedData, 0);
            Array.Sort(this.sortedData);

            //make a copy with the results
            this.Result.sortedData = new double[data.Length];
            // Result gets its own array, so it does not share storage with this object.
            this.sortedData.CopyTo(this.Result.sortedData, 0);

            this.Result.FirstQuartile = percentile(this.sortedData, 25);
            this.Result.ThirdQuartile = percentile(this.sortedData, 75);
            this.Result.Median = percentile(this.sortedData, 50);

            // Gives the same value as ThirdQuartile minus FirstQuartile.
            this.Result.IQR = percentile(this.sortedData, 75) - percentile(this.sortedData, 25);
        }//analyze


        /// <summary>
        /// Expects data sorted ascending, with at least one element. It interpolates linearly at
        /// the 1-based position p(N - 1)/100 + 1. For {1, 2, 3, 4} and p = 25 the position is 1.75,
        /// which lies between 1 and 2 and gives 1.75.
        /// </summary>
        internal static double percentile(double[] sortedData, double p)
        {
            //catch if the percent is larger than or equal to 100, or there is only one value
            if (p >= 100 || sortedData.Length == 1) return sortedData[sortedData.Length - 1];

            //get the L value
            double L, n, p2, ResultFloor;
            L = ((sortedData.Length + 1) * p) / 100;

            //get the element values...   
            double elementValue, elementValue2;
            elementValue = elementValue2 = 0;

            //calculate the position...
            p2 = p / 100;
            // Since p is below 100 here, this position stays below N, so Floor(n) is always a
            // valid index for the upper element.
            n = p2 * (sortedData.Length - 1) + 1f;

            //if the L value is too small...
            if (L >= 1)
            {
                //get the two closest values...
                elementValue = sortedData[(int)Math.Floor(n) - 1];
                elementValue2 = sortedData[(int)Math.Floor(n)];
            }//if L >= 1
            else
            {
                // L below 1 also means Floor(n) is 1, so this branch picks the same two elements
                // the other would.
                elementValue = sortedData[0];
                elementValue2 = sortedData[1];
            }//if < 1

            //if both values are the same...
            if (elementValue == elementValue2) return elementValue;

            //get the decimal from the position...
            double fraction = n - Math.Floor(n);

            //return the calculated value...
            return elementValue + fraction * (elementValue2 - elementValue);
        }//percentile
    }//class Descriptive
}//namespace
