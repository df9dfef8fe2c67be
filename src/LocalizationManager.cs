/// <summary>
/// Fixed English display names for four jump levels, one string constant for each.
/// </summary>
public static class LocalizationManager
{
    public const string DoubleJump = "Double Jump";
    public const string TripleJump = "Triple Jump";
    public const string QuadrupleJump = "Quadruple Jump";
    public const string SuperJump = "Super Jump";
}
