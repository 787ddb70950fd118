using System;

namespace Ctx.Errors
{
    /// <summary>
    /// A status code of the engine or of the logic layer. The code holds the category in bits
    /// 30-31, the module in bits 16-29 and the value in bits 0-15; the code 0 is OK.
    /// </summary>
    public struct CtxResult : IEquatable<CtxResult>
    {
        private const int CategoryShift = 30;
        private const int ModuleShift = 16;
        private const uint ModuleMask = 0x3FFF;
        private const uint ValueMask = 0xFFFF;

        public static CtxResult OK => new CtxResult(0);

        public CtxResult(uint code)
        {
            Code = code;
        }

        public uint Code { get; }

        public int Module => (int)((Code >> ModuleShift) & ModuleMask);

        public int Value => (int)(Code & ValueMask);

        public CtxErrorCategory Category => (CtxErrorCategory)(Code >> CategoryShift);

        /// <summary>
        /// Every result that is not OK and not a mere warning.
        /// </summary>
        public bool IsError => !IsOK() && Category != CtxErrorCategory.Warning;

        public static CtxResult Create(int module, int value, CtxErrorCategory category)
        {
            return new CtxResult(((uint)category << CategoryShift)
                | (((uint)module & ModuleMask) << ModuleShift)
                | ((uint)value & ValueMask));
        }

        public bool IsOK()
        {
            return Code == 0;
        }

        public bool IsCancel()
        {
            return this == CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.StoppedByUser);
        }

        public bool Equals(CtxResult other)
        {
            return Code == other.Code;
        }

        public override bool Equals(object obj)
        {
            return obj is CtxResult other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        public static bool operator ==(CtxResult left, CtxResult right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CtxResult left, CtxResult right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return Module + "-" + Value + " " + Category + " (0x" + Code.ToString("X8") + ")";
        }
    }
}
