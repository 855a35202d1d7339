/*
 * Enumerations for the analysis program: drawing-tool modes, analysis methods, file serialization
 * formats, contrast calculation and test choices, and ideal colours.
 */
using SCZH_CS;
using ScratchOperatingSoftware;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;

using AForge.Imaging.Filters;

using LSCDCOM_CS;
using DeviceId;

namespace VSA
{
    internal enum ToolMode { LineMode, ScaleMode, ColorCardCornerMode, ColorCardRectangleMode }
    
    public enum AnalysisMode {
        None, 
        Standard, 
        Relaxed, 
        ScratchContrastProportion,
        Ford5FingerLength,
        MarContrastProportion,
        MarBarrel,
        MarContrastCurve
    };

    /// <summary>
    /// None is the first member, so a default-initialised SerializationMode is None.
    /// </summary>
    public enum SerializationMode { None, PlainJson, GzippedJson, Bson, GzippedBson, BinaryFormatter };

    /// <summary>
    /// Selects how contrast is calculated, either by the Simple method or by the Weber method.
    /// </summary>
    public enum ContrastMethod { Simple, Weber };

    public enum ContrastTest { ContrastHigh, ContrastLow, Contrast };

    public enum IdealColors { Red, Green, Blue };
}
