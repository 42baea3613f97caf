namespace BL.Compile.Interface
{
    /// <summary>
    /// Has no members; only the type itself is used.
    /// </summary>
    public class IntValue
    {
        //Just for compile BLRefBitField, the name.
        //cannot change it to 'IntObject'.
    }
}
