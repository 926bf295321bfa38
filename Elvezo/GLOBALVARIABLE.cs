/// <summary>
/// Gives three fixed uint values names so code can refer to them.
/// </summary>
public enum GLOBALVARIABLE : uint
{
    VARIABLE_01010_01 = 101001,
    VARIABLE_01010_02 = 101002,
    VARIABLE_01010_03 = 101003,
}
