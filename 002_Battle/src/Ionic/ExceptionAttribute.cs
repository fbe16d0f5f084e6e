/*
 * Internal enums used to build comparisons: a logical conjunction joining terms, a comparison
 * operator, and which of three file times to compare.
 */
namespace Ionic
{
    internal enum LogicalConjunction
    {
        NONE,
        AND,
        OR,
        XOR,
    }

    internal enum ComparisonOperator
    {
        /// <summary>
        /// Each operator carries its textual symbol as a Description attribute, so the symbol can
        /// be read back through reflection.
        /// </summary>
        [System.ComponentModel.Description(">")]
        GreaterThan,
        [System.ComponentModel.Description(">=")]
        GreaterThanOrEqualTo,
        [System.ComponentModel.Description("<")]
        LesserThan,
        [System.ComponentModel.Description("<=")]
        LesserThanOrEqualTo,
        [System.ComponentModel.Description("=")]
        EqualTo,
        [System.ComponentModel.Description("!=")]
        NotEqualTo,
    }

    internal enum WhichTime
    {
        atime,
        mtime,
        ctime,
    }
}
