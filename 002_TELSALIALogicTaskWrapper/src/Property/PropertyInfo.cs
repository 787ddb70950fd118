using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Property
{
    /// <summary>
    /// What the engine knows about one property: its names, the VARIANT type of its value and
    /// whether it can be written.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PropertyInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string localizedName;
        public VarEnum valueType;
        [MarshalAs(UnmanagedType.I1)]
        public bool readOnly;

        public static PropertyInfo Default => new PropertyInfo { name = "", localizedName = "", valueType = VarEnum.VT_EMPTY };
    }
}
