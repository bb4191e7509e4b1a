// The names are the keys of the ship save and of reward data.
public enum ShipType
{
    None,
    MQ,
}
