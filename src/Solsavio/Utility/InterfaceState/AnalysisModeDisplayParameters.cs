/*
 * Maps each analysis mode to the labels of its input parameters and result values. Every mode
 * carries three parameter slots and five result slots, each a KeyValuePair whose Key flag pairs
 * with a label string. In every entry the flag is true exactly where a label is given and false
 * where the label is empty. The table is static and built once, when the class is first used, so
 * all code reads the same instance.
 */
using System.Collections.Generic;

namespace Solsavio.Utility.InterfaceState
{
    /// <summary>
    /// Exposes only the static table; the constructor sets no state, so an instance is not needed
    /// to read AnalysisModes.
    /// </summary>
    class AnalysisModeDisplayParameters
    {
        /// <summary>
        /// Empty; creating an instance does not build or change the table.
        /// </summary>
        public AnalysisModeDisplayParameters()
        { }

        /// <summary>
        /// Seven modes are listed. Standard uses two parameters and three results; Relaxed adds a
        /// third parameter, "Relax (%)"; MarBarrel enables all eight slots, adding two curve
        /// results. The two contrast-proportion modes take only "Contrast (%)", and only the Mar
        /// variant adds the surface results. Ford5FingerLength takes two force limits in newtons
        /// and returns a single "Area (%)", while MarContrastCurve takes "Area (%)" as input and
        /// returns "Length (mm)". The collection initializer calls Add, so a repeated mode throws
        /// when the class is first used, and indexing with an unlisted mode throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<VSA.AnalysisMode, VSA.AnalysisModeParameters> AnalysisModes =
            new Dictionary<VSA.AnalysisMode, VSA.AnalysisModeParameters> {
                { VSA.AnalysisMode.Standard, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Contrast (%)"),
                    param2=new KeyValuePair<bool, string>(true, "Continuity (%)"),
                    param3=new KeyValuePair<bool, string>(false, ""),
                    result1=new KeyValuePair<bool, string>(true, "Onset"),
                    result2=new KeyValuePair<bool, string>(true, "Average"),
                    result3=new KeyValuePair<bool, string>(true, "Std. Dev."),
                    result4=new KeyValuePair<bool, string>(false, ""),
                    result5=new KeyValuePair<bool, string>(false, "")
                } }, {
                    VSA.AnalysisMode.Relaxed, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Contrast (%)"),
                    param2=new KeyValuePair<bool, string>(true, "Continuity (%)"),
                    param3=new KeyValuePair<bool, string>(true, "Relax (%)"),
                    result1=new KeyValuePair<bool, string>(true, "Onset"),
                    result2=new KeyValuePair<bool, string>(true, "Average"),
                    result3=new KeyValuePair<bool, string>(true, "Std. Dev."),
                    result4=new KeyValuePair<bool, string>(false, ""),
                    result5=new KeyValuePair<bool, string>(false, "")
                } }, {
                    VSA.AnalysisMode.MarBarrel, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Contrast (%)"),
                    param2=new KeyValuePair<bool, string>(true, "Continuity (%)"),
                    param3=new KeyValuePair<bool, string>(true, "Relax (%)"),
                    result1=new KeyValuePair<bool, string>(true, "Onset"),
                    result2=new KeyValuePair<bool, string>(true, "Average"),
                    result3=new KeyValuePair<bool, string>(true, "Std. Dev."),
                    result4=new KeyValuePair<bool, string>(true, "Area Under Curve"),
                    result5=new KeyValuePair<bool, string>(true, "Ratio Under Curve")
                } }, {
                    VSA.AnalysisMode.MarContrastProportion, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Contrast (%)"),
                    param2=new KeyValuePair<bool, string>(false, ""),
                    param3=new KeyValuePair<bool, string>(false, ""),
                    result1=new KeyValuePair<bool, string>(true, "Proportion (%)"),
                    result2=new KeyValuePair<bool, string>(true, "Average (%)"),
                    result3=new KeyValuePair<bool, string>(true, "Std. Dev. (%)"),
                    result4=new KeyValuePair<bool, string>(true, "Area Under Surface"),
                    result5=new KeyValuePair<bool, string>(true, "Ratio Under Surface")
                } }, {
                    VSA.AnalysisMode.ScratchContrastProportion, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Contrast (%)"),
                    param2=new KeyValuePair<bool, string>(false, ""),
                    param3=new KeyValuePair<bool, string>(false, ""),
                    result1=new KeyValuePair<bool, string>(true, "Proportion (%)"),
                    result2=new KeyValuePair<bool, string>(true, "Average (%)"),
                    result3=new KeyValuePair<bool, string>(true, "Std. Dev. (%)"),
                    result4=new KeyValuePair<bool, string>(false, ""),
                    result5=new KeyValuePair<bool, string>(false, "")
                } }, {
                    VSA.AnalysisMode.Ford5FingerLength, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Start (N)"),
                    param2=new KeyValuePair<bool, string>(true, "End (N)"),
                    param3=new KeyValuePair<bool, string>(false, ""),
                    result1=new KeyValuePair<bool, string>(true, "Area (%)"),
                    result2=new KeyValuePair<bool, string>(false, ""),
                    result3=new KeyValuePair<bool, string>(false, ""),
                    result4=new KeyValuePair<bool, string>(false, ""),
                    result5=new KeyValuePair<bool, string>(false, "")
                } }, {
                    VSA.AnalysisMode.MarContrastCurve, new VSA.AnalysisModeParameters {
                    param1=new KeyValuePair<bool, string>(true, "Area (%)"),
                    param2=new KeyValuePair<bool, string>(false, ""),
                    param3=new KeyValuePair<bool, string>(false, ""),
                    result1=new KeyValuePair<bool, string>(true, "Length (mm)"),
                    result2=new KeyValuePair<bool, string>(false, ""),
                    result3=new KeyValuePair<bool, string>(false, ""),
                    result4=new KeyValuePair<bool, string>(false, ""),
                    result5=new KeyValuePair<bool, string>(false, "")
                } }

            };
    }
}
