/*
 * ScriptAnalyze returns false for any pair of scripts; the constructor only forwards its arguments
 * to the ScratchAnalyzer base.
 */
namespace VSA
{
    internal class ScriptAnalyzer : ScratchAnalyzer
    {

        public ScriptAnalyzer(Scratch s, ScratchProject p, System.Collections.Generic.Dictionary<IdealColors, int> colors = null)
            :base(s, p, colors){}

        public bool ScriptAnalyze(string normalizationScript, string analysisScript)
        {
            return false;
        }


    }
}
