/// <summary>
/// Names the two buy-back kinds, Video and CA, as plain enum values.
/// </summary>
public enum BuyBackType
{
    Video,
    CA
}
