/* Stand-in for KL2DLL32.DLL, the KEY-LOK hardware key's driver that src/keylokCSharpDemo/keylok.cs
 * calls. It answers as a machine with no key attached: every call returns 0, so keylok.IsPresent()
 * is false and the security check in Program.Main stays in force. */
unsigned int KFUNC(int arg1, int arg2, int arg3, int arg4)
{
    (void)arg1; (void)arg2; (void)arg3; (void)arg4;
    return 0;
}
