/*
 * Describes a table column keyed by T, with flags, optional units and an optional numeric
 * adjustment.
 */
using ixtaro.numerics;

namespace beamer.model.db
{
    class TableColumnInfo<T>
    {
        public T key;
        public bool isString {get; set;}
        public bool isSystem { get; set; }
        public bool isDisabled { get; set; }

        public unit_info? units;
        public double? adjustment;
    }
}
