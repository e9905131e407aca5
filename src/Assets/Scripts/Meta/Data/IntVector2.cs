/*
 * An integer grid coordinate with componentwise arithmetic and value equality, so two vectors with
 * the same x and y compare equal and can share a dictionary key.
 */
namespace BrataRen.Farmest
{
    // A struct: copies (MemberwiseClone, assignments) keep their own x and y.
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static IntVector2 one
        {
            get { return new IntVector2(1, 1); }
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        public static IntVector2 operator *(IntVector2 a, int d)
        {
            return new IntVector2(a.x * d, a.y * d);
        }

        public static IntVector2 operator /(IntVector2 a, int d)
        {
            // Integer division truncates toward zero: (5, -5) / 2 gives (2, -2).
            return new IntVector2(a.x / d, a.y / d);
        }

        public override bool Equals(object obj)
        {
            // A null or any other boxed type compares unequal.
            if (!(obj is IntVector2))
            {
                return false;
            }
            IntVector2 other = (IntVector2)obj;
            return x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            // (x * 397) XOR y, so equal vectors hash alike; (1, 0) hashes to 397.
            return x * 397 ^ y;
        }
    }
}
