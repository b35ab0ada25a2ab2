// Stand-in for CodeStage Anti-Cheat's ObscuredBool/ObscuredFloat/ObscuredInt/ObscuredString: plain values, no obfuscation.

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        private readonly bool value;

        private ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct ObscuredFloat
    {
        private readonly float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct ObscuredInt
    {
        private readonly int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    // A class, like the original: an unset field is null and reads as a null string.
    public sealed class ObscuredString
    {
        private readonly string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
