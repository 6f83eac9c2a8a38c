namespace valbemexDataAccessLib.M_Model
{
    /// <summary>
    /// Marks a property whose value is written to its table by ISqlDB.UpdateAutoAsync.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsSaveAttribute : Attribute
    {
    }
}
