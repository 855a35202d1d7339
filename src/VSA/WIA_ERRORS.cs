/*
 * Windows Image Acquisition error code constants, derived from a shared base value.
 */
namespace VSA {
    class WIA_ERRORS
    {
        public const uint BASE_VAL_WIA_ERROR = 0x80210000;
        public const uint WIA_ERROR_PAPER_EMPTY = BASE_VAL_WIA_ERROR + 3;
    }
}
