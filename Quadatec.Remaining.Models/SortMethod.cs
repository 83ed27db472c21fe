/*
 * Holds a two-character sort choice, a column code and a direction code, and turns them into a
 * column name and an ASC or DESC keyword. Parse repairs bad input with defaults, while Create
 * rejects it, and ToString returns the two characters so Parse can read them back.
 */
using System;

namespace Quadatec.Remaining.Models
{
    public class SortMethod
    {
        public const char DUE_DATE = '1';
        public const char DATE_ADDED = '2';

        public const char ASC = '1';
        public const char DESC = '2';

        private readonly char _col;
        private readonly char _dir;

        /// <summary>
        /// Any code other than DUE_DATE gives "id", so DATE_ADDED sorts by id.
        /// </summary>
        public string Column => _col == DUE_DATE ? "due_date" : "id";
        public string Direction => _dir == ASC ? "ASC" : "DESC";

        private SortMethod(char col, char dir)
        {
            _col = col;
            _dir = dir;
        }

        public char GetColumnValue() => _col;
        public char GetDirectionValue() => _dir;

        public static SortMethod Parse(string value)
        {
            // Null or wrong-length input falls back to "11", due date ascending; each bad
            // character is then replaced alone, so "x2" becomes "12".
            if (value == null || value.Length != 2)
                value = "11";

            char[] values = value.ToCharArray();

            if (values[0] != DUE_DATE && values[0] != DATE_ADDED)
                values[0] = DUE_DATE;

            if (values[1] != ASC && values[1] != DESC)
                values[1] = ASC;

            return new SortMethod(values[0], values[1]);
        }

        public static SortMethod Create(char col, char dir)
        {
            if (!((col == DUE_DATE || col == DATE_ADDED) && (dir == ASC || dir == DESC)))
                throw new ArgumentException("Range overflow");

            return new SortMethod(col, dir);
        }

        public override bool Equals(object obj)
        {
            var method = obj as SortMethod;
            return (object)method != null &&
                   _col == method._col &&
                   _dir == method._dir;
        }

        public override int GetHashCode()
        {
            // Puts the column code in the upper 16 bits and the direction in the lower bits, so
            // "12" gives (49 << 16) | 50.
            return (_col << 16) | _dir;
        }

        /// <summary>
        /// Two nulls are equal; a null left side against a non-null right side is unequal without
        /// calling Equals.
        /// </summary>
        public static bool operator ==(SortMethod obj1, SortMethod obj2) => ReferenceEquals(obj1, obj2) || ((object)obj1 != null && obj1.Equals(obj2));
        public static bool operator !=(SortMethod obj1, SortMethod obj2) => !(obj1 == obj2);

        public override string ToString()
        {
            return _col.ToString() + _dir.ToString();
        }
    }
}
