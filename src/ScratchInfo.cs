/*
 * Holds the settings and results of one scratch measurement and controls its own .NET
 * serialization by key name. GetObjectData writes every field under a key equal to the field name,
 * and the deserialization constructor reads the same keys back, so renaming a key on one side
 * breaks loading. The four contrast-curve and contrast-surface values are optional on read, so
 * streams without them still load, with those values at zero.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

/// <summary>
/// The attribute is needed as well as ISerializable; without it the formatter refuses the struct.
/// </summary>
[Serializable]
public struct ScratchInfo : ISerializable
{
    public double tipWidth;
    public int lengthmm;
    public int velocity;
    public int rate;
    public double contrast;
    public int continuityRadii;
    public double continuityWeight;
    public int skipRadii;
    public double skipWeight;
    public System.Drawing.Point startPoint;
    public System.Drawing.Point endPoint;
    public ScratchDataViewer.ScratchData data;
    public double areaUnderContrastCurve;
    public double ratioUnderContrastCurve;
    public double volumeUnderContrastSurface;
    public double ratioUnderContrastSurface;

    /// <summary>
    /// Called by the formatter during deserialization; GetValue throws when a key is absent, so the
    /// twelve keys read before the try block must be present in every stream.
    /// </summary>
    public ScratchInfo(SerializationInfo info, StreamingContext ctxt)
    {
        this.tipWidth = (double)info.GetValue("tipWidth", typeof(double));
        this.lengthmm = (int)info.GetValue("lengthmm", typeof(int));
        this.velocity = (int)info.GetValue("velocity", typeof(int));
        this.rate = (int)info.GetValue("rate", typeof(int));
        this.contrast = (double)info.GetValue("contrast", typeof(double));
        this.continuityRadii = (int)info.GetValue("continuityRadii", typeof(int));
        this.continuityWeight = (double)info.GetValue("continuityWeight", typeof(double));
        this.skipRadii = (int)info.GetValue("skipRadii", typeof(int));
        this.skipWeight = (double)info.GetValue("skipWeight", typeof(double));
        this.startPoint = (Point)info.GetValue("startPoint", typeof(Point));
        this.endPoint = (Point)info.GetValue("endPoint", typeof(Point));
        this.data = (ScratchDataViewer.ScratchData)info.GetValue("data", typeof(ScratchDataViewer.ScratchData));

        // If any of these four keys is missing, the catch sets all four to zero, overwriting any
        // read before the failing one; for example, a stream holding only areaUnderContrastCurve
        // still loads it as 0.
        try
        {
            this.areaUnderContrastCurve = (double)info.GetValue("areaUnderContrastCurve", typeof(double));
            this.ratioUnderContrastCurve = (double)info.GetValue("ratioUnderContrastCurve", typeof(double));
            this.volumeUnderContrastSurface = (double)info.GetValue("volumeUnderContrastSurface", typeof(double));
            this.ratioUnderContrastSurface = (double)info.GetValue("ratioUnderContrastSurface", typeof(double));
        }
        catch (Exception)
        {
            this.areaUnderContrastCurve = 0;
            this.ratioUnderContrastCurve = 0;
            this.volumeUnderContrastSurface = 0;
            this.ratioUnderContrastSurface = 0;
        }
    }

    /// <summary>
    /// Writes all sixteen fields under their own names; data is stored as an object, so ScratchData
    /// must itself be serializable or serialization fails.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("tipWidth", this.tipWidth);
        info.AddValue("lengthmm", this.lengthmm);
        info.AddValue("velocity", this.velocity);
        info.AddValue("rate", this.rate);
        info.AddValue("contrast", this.contrast);
        info.AddValue("continuityRadii", this.continuityRadii);
        info.AddValue("continuityWeight", this.continuityWeight);
        info.AddValue("skipRadii", this.skipRadii);
        info.AddValue("skipWeight", this.skipWeight);
        info.AddValue("startPoint", this.startPoint);
        info.AddValue("endPoint", this.endPoint);
        info.AddValue("data", this.data);
        info.AddValue("areaUnderContrastCurve", this.areaUnderContrastCurve);
        info.AddValue("ratioUnderContrastCurve", this.ratioUnderContrastCurve);
        info.AddValue("volumeUnderContrastSurface", this.volumeUnderContrastSurface);
        info.AddValue("ratioUnderContrastSurface", this.ratioUnderContrastSurface);
    }
}
