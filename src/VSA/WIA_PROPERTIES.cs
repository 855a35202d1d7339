/*
 * Windows Image Acquisition property identifiers and flag values for document feeder status and
 * for choosing between feeder and flatbed, all kept as unsigned constants.
 */
using System.Windows.Forms;

namespace VSA
{
    internal class WIA_DPS_DOCUMENT_HANDLING_STATUS
    {
        public const uint FEED_READY = 0x00000001;
    }
    internal class WIA_DPS_DOCUMENT_HANDLING_SELECT
    {
        public const uint FEEDER = 0x00000001;
        public const uint FLATBED = 0x00000002;
    }
    internal class WIA_PROPERTIES
    {
        public const uint WIA_RESERVED_FOR_NEW_PROPS = 1024;
        public const uint WIA_DIP_FIRST = 2;
        public const uint WIA_DPA_FIRST = 0x00000402;
        public const uint WIA_DPC_FIRST = 0x00000802;
        public const uint WIA_DPS_FIRST = 0x00000c02;
        /// <summary>
        /// The two document-handling identifiers are written as a base plus an offset rather than
        /// as single literals.
        /// </summary>
        public const uint WIA_DPS_DOCUMENT_HANDLING_STATUS = 3075 + 12;
        public const uint WIA_DPS_DOCUMENT_HANDLING_SELECT = 3075 + 13;

    }
}
