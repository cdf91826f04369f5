/*
 * Packs alpha, red, green and blue into one int with alpha in the top byte, and reads each channel
 * back by shifting and truncating to a byte. Equality compares the packed value, and ToString
 * prints it as eight hex digits.
 */
using System;

namespace NorroRex.MathObjects
{
    public readonly struct Color : IEquatable<Color>
    {
        private readonly int _value;

        public int ARGB => _value;

        public byte A => (byte)(_value >> 24);
        public byte R => (byte)(_value >> 16);
        public byte G => (byte)(_value >> 8);
        public byte B => (byte)_value;

        public Color(int argb)
        {
            _value = argb;
        }

        public Color(byte a, byte r, byte g, byte b)
        {
            // An alpha of 128 or more sets the sign bit, but the bits stay correct: (255,255,0,0)
            // is 0xFFFF0000 and prints ARGB:FFFF0000.
            _value = a << 24 | r << 16 | g << 8 | b;
        }

        public static Color Black
        {
            get{ return new Color(255, 0, 0, 0);}
        }

        public static Color Red
        {
            get { return new Color(255, 255, 0, 0); }
        }

        public static Color Green
        {
            get { return new Color(255, 0, 255, 0); }
        }

        public override string ToString()
        {
            return "ARGB:" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }

        public bool Equals(Color other)
        {
            return ARGB == other.ARGB;
        }
    }
}
