/*
 * Tag enums for input type and plural form, each with Any as the zero default.
 */
namespace I2.Loc
{
    public enum eTransTag_Input {Any, PC, Touch} 
    public enum eTransTag_Plural {Any, Zero, One, Many} 
}
