using System.Linq;


namespace VSA
{
    /// <summary>
    /// Class representing the sRGB color space --  All information adopted from:
    /// "http://brucelindbloom.com/index.html?WorkingSpaceInfo.html#Specifications"
    /// </summary>
    public class SrgbTuple : ColorTuple
    {
        /// <summary>
        /// Runs before the first SrgbTuple is created and sets the shared base-class statics.
        /// </summary>
        static SrgbTuple()
        {
            ColorSpace = "sRGB";
            Size = 3;
            ElementNames = new string[] { "Red", "Green", "Blue" };
        }

        public SrgbTuple() { }
    }
}
