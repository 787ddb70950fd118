/*
 * Plain result holders for the engine's property calls: each pairs a CtxResult with its payload,
 * whether one value, an array, a minimum, maximum and increment, an enumeration's hardcoded and
 * localized lists, property names, a PropertyInfo or viewer chain options.
 */
using Ctx.Errors;
using System.Collections.Generic;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;

namespace TELSALIA.Logic.TaskWrapper.Property
{
    public class PropertyValueResult<T>
    {
        public CtxResult Result { get; set; }
        public T Value { get; set; }
    }

    public class PropertyArrayResult<T>
    {
        public CtxResult Result { get; set; }
        public T[] Value { get; set; }
    }

    public class PropertyIntervalResult<T>
    {
        public CtxResult Result { get; set; }
        public T Minimum { get; set; }
        public T Maximum { get; set; }
        public T Increment { get; set; }
    }

    public class PropertyEnumerationResult<T>
    {
        public CtxResult Result { get; set; }
        public List<T> Hardcoded { get; set; }
        public List<string> Localized { get; set; }
    }

    public class PropertyNamesResult
    {
        public CtxResult Result { get; set; }
        public List<string> Names { get; set; }
    }

    public class PropertyInfoResult
    {
        public CtxResult Result { get; set; }
        public PropertyInfo Info { get; set; }
    }

    public class CreateViewerChainResult
    {
        public CtxResult Result { get; set; }
        /// <summary>
        /// Options is a struct, so Options.handle cannot be assigned through the property; copy the
        /// struct out, change it and assign it back.
        /// </summary>
        public ViewerChainOptions Options { get; set; }
    }
}
