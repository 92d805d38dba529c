// Stand-in for libplctag's mappers (see Tag.cs): each maps one Logix elementary type to a .NET type,
// as a scalar (T) or a one-dimensional array (T[]).
using System;
using System.Linq;
using BelneNo;
using cip_rw;

namespace libplctag.DataTypes
{
    public abstract class PlcMapperBase<TElem> : IPlcMapper<TElem>, IPlcMapper<TElem[]>
    {
        public int[] ArrayDimensions { get; set; }

        public int? GetElementCount()
        {
            return ArrayDimensions?.Aggregate(1, (a, b) => a * b) ?? 1;
        }

        public abstract cip.CipElementaryDataType CipType { get; }

        protected abstract TElem Decode(Union_Generic element);

        protected abstract void Encode(TElem value, Union_Generic element);

        TElem IPlcMapper<TElem>.Decode(Union_Generic[] elements)
        {
            return Decode(elements[0]);
        }

        void IPlcMapper<TElem>.Encode(TElem value, Union_Generic[] elements)
        {
            Encode(value, elements[0]);
        }

        TElem[] IPlcMapper<TElem[]>.Decode(Union_Generic[] elements)
        {
            return elements.Select(Decode).ToArray();
        }

        void IPlcMapper<TElem[]>.Encode(TElem[] value, Union_Generic[] elements)
        {
            for (int i = 0; i < elements.Length; i++)
                Encode(value[i], elements[i]);
        }
    }

    public class SintPlcMapper : PlcMapperBase<sbyte>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.SInt; } }
        protected override sbyte Decode(Union_Generic element) { return (sbyte)element.y0; }
        protected override void Encode(sbyte value, Union_Generic element) { element.i64 = value; }
    }

    public class IntPlcMapper : PlcMapperBase<short>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.Int; } }
        protected override short Decode(Union_Generic element) { return element.i16; }
        protected override void Encode(short value, Union_Generic element) { element.i64 = value; }
    }

    public class DintPlcMapper : PlcMapperBase<int>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.DInt; } }
        protected override int Decode(Union_Generic element) { return element.i32; }
        protected override void Encode(int value, Union_Generic element) { element.i64 = value; }
    }

    public class LintPlcMapper : PlcMapperBase<long>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.LInt; } }
        protected override long Decode(Union_Generic element) { return element.i64; }
        protected override void Encode(long value, Union_Generic element) { element.i64 = value; }
    }

    public class RealPlcMapper : PlcMapperBase<float>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.Real; } }
        protected override float Decode(Union_Generic element) { return element.f; }
        protected override void Encode(float value, Union_Generic element) { element.u64 = 0; element.f = value; }
    }

    public class LrealPlcMapper : PlcMapperBase<double>
    {
        public override cip.CipElementaryDataType CipType { get { return cip.CipElementaryDataType.LReal; } }
        protected override double Decode(Union_Generic element) { return element.d; }
        protected override void Encode(double value, Union_Generic element) { element.d = value; }
    }
}
