/// <summary>
/// Names the three property kinds: Boost, BuyBack and Role.
/// </summary>
public enum PropertyType
{
    Boost,
    BuyBack,
    Role
}
