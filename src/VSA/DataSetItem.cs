/*
 * A named load and distance sample that can format itself as a three-column table row.
 */
namespace VSA
{
    public struct DataSetItem
    {
        public string Name;
        public double Load;
        public double Distance;

        public string[] MakeRow()
        {
            string distance = string.Format("{0:0.000}", Distance);
            // A Load below -900 means there is no reading, so the row shows a dash: Distance 1.5
            // with Load -999 gives [Name, "1.500", "-"].
            if (Load < -900.0)
            {
                return new string[] { Name, distance, "-" };
            }
            return new string[] { Name, distance, string.Format("{0:0.000}", Load) };
        }
    }
}
