/// <summary>
/// Index of a ShowPage parameter, for pages opened with (propsID, opener, isItForSale).
/// </summary>
public enum PageInitParameter
{
    IsItForSale = 2,
}
