/*
 * Wraps a double that is clamped to [0, 1] on every write, so 1.7 is stored as 1 and -0.2 as 0.
 */
namespace NorroRex.MathObjects
{
    public struct UnitRatio
    {
        private double _value;

        public double Value
        {
            get => _value;
            set => _value = value <= 0.0 ? 0.0 : value >= 1.0 ? 1.0 : value;
        }

        public UnitRatio(double value)
        {
            // The field is assigned before the Value setter runs because a struct constructor must
            // assign all its fields before it can call an instance member.
            _value = 0;
            Value = value;
        }

        public static implicit operator double(UnitRatio unitRatio) { return unitRatio.Value; }
        public static explicit operator UnitRatio(double value) { return new UnitRatio(value); }
        public static explicit operator float(UnitRatio unitRatio) { return (float)unitRatio.Value; }
        public static explicit operator UnitRatio(float value) { return new UnitRatio(value); }
    }
}
