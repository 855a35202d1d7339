/*
 * Holds a color profile made of raw linear RGB value lists and mean squared error values, each
 * keyed by an integer, plus a two-dimensional correction matrix. The profile is written and read
 * by hand under fixed entry names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VSA;

[Serializable()]
public class ColorProfile : ISerializable
{
    public Dictionary<int, List<double>> RawLinearRgbValues;
    public Dictionary<int, double> RawValuesMse, CorrectedValuesMse;
    public double[,] ColorCorrectionMatrix;

    public ColorProfile() { }

    /// <summary>
    /// Called during deserialization. Each name read here must match one written in GetObjectData,
    /// or GetValue throws a SerializationException.
    /// </summary>
    public ColorProfile(SerializationInfo info, StreamingContext ctxt)
    {
        RawLinearRgbValues = (Dictionary<int, List<double>>)info.GetValue("rawLinearRgbValues", typeof(Dictionary<int, List<double>>));
        RawValuesMse = (Dictionary<int, double>)info.GetValue("rawValuesMse", typeof(Dictionary<int, double>));
        CorrectedValuesMse = (Dictionary<int, double>)info.GetValue("correctedValuesMse", typeof(Dictionary<int, double>));
        ColorCorrectionMatrix = (double[,])info.GetValue("colorCorrectionMatrix", typeof(double[,]));
    }
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("rawLinearRgbValues", RawLinearRgbValues);
        info.AddValue("rawValuesMse", RawValuesMse);
        info.AddValue("correctedValuesMse", CorrectedValuesMse);
        info.AddValue("colorCorrectionMatrix", ColorCorrectionMatrix);
    }
}
