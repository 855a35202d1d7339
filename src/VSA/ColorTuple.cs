/*
 * Holds a color value as a double array whose length must equal the static Size, checked at
 * construction and rejected with ArgumentException otherwise.
 */
using System;
using System.Collections.Generic;

namespace VSA
{
    /// <summary>
    /// Abstract class for all tuple classes with one element checking for out-of-bounds input
    /// </summary>
    public abstract class ColorTuple
    {
        /// <summary>
        /// These statics are one copy shared by every subclass, so each derived static constructor
        /// writes the same fields.
        /// </summary>
        protected static string ColorSpace;
        protected static int Size;
        protected static string[] ElementNames;

        protected double[] WhitePointTristimulusValues;

        //Protected fields
        protected double[] Tuple;

        protected ColorTuple()
        {
            Tuple = new double[3];
        }

        protected ColorTuple(double[] tupleInput)
        {
            CheckSizeMismatch(tupleInput.Length);
            // Stores the caller's array itself, so later changes to it show through here.
            Tuple = tupleInput;
        }

        protected ColorTuple(List<double> tupleInput)
        {
            CheckSizeMismatch(tupleInput.Count);
            Tuple = tupleInput.ToArray();
        }

        private static void CheckSizeMismatch(int sizeIn)
        {
            if (sizeIn != Size)
            {
                throw new ArgumentException("Input values must span color space exactly");
            }
        }
    }
}
