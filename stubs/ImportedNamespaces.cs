// Stand-ins for SCZH_CS, LSCDCOM_CS and Microsoft.WindowsAPICodePack.Dialogs, which are not served
// here. The program only imports them and uses none of their members, so each is an empty namespace.
namespace SCZH_CS
{
}

namespace LSCDCOM_CS
{
}

namespace Microsoft.WindowsAPICodePack.Dialogs
{
}
