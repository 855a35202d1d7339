/*
 * Holds three parameter slots and five result slots, each pairing a bool with a string in a
 * KeyValuePair, as plain public fields with no behaviour of their own.
 */
using System.Collections.Generic;

namespace VSA
{
    class AnalysisModeParameters
    {
        public KeyValuePair<bool, string> param1;
        public KeyValuePair<bool, string> param2;
        public KeyValuePair<bool, string> param3;

        public KeyValuePair<bool, string> result1;
        public KeyValuePair<bool, string> result2;
        public KeyValuePair<bool, string> result3;

        public KeyValuePair<bool, string> result4;
        public KeyValuePair<bool, string> result5;
    }
}
