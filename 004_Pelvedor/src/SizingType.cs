using System;

namespace Pelvedor
{
    /// <summary>
    /// How a layout side is sized: fill the parent, wrap the content, or a constant number of
    /// points.
    /// </summary>
    class SizingType
    {
        enum Kind
        {
            MatchParent,
            WrapContent,
            Constant,
        }

        public static readonly SizingType MatchParent = new SizingType(Kind.MatchParent, -1);
        public static readonly SizingType WrapContent = new SizingType(Kind.WrapContent, -1);

        readonly Kind kind;

        public float Value { get; private set; }

        SizingType(Kind kind, float value)
        {
            this.kind = kind;
            Value = value;
        }

        public static SizingType Constant(float value)
        {
            return new SizingType(Kind.Constant, value);
        }

        public bool IsWrapSize { get { return kind == Kind.WrapContent; } }
        public bool IsConstant { get { return kind == Kind.Constant; } }

        /// <summary>
        /// The mode a layout parameter uses: fill and wrap map to the shared instances, a constant
        /// keeps its value.
        /// </summary>
        public SizingType ToLayoutMode()
        {
            switch (kind)
            {
                case Kind.MatchParent:
                    return MatchParent;
                case Kind.WrapContent:
                    return WrapContent;
                default:
                    return this;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as SizingType;
            return !ReferenceEquals(other, null) && other.kind == kind && (kind != Kind.Constant || other.Value == Value);
        }

        public override int GetHashCode()
        {
            return kind == Kind.Constant ? Value.GetHashCode() : (int)kind;
        }

        public static bool operator ==(SizingType a, SizingType b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(SizingType a, SizingType b)
        {
            return !(a == b);
        }
    }
}
