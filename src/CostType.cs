public enum CostType
{
    None,
    Coin,
    Premium,
    Token,
}
