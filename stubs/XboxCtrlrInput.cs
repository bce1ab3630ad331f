// Stand-in for the XboxCtrlrInput controller library: the scripts only import its namespace,
// and a namespace exists for another assembly only through a type in it.
namespace XboxCtrlrInput
{
    public static class XCI { }
}
