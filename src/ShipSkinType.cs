// The names are the keys of the ship save, of reward data and of the store's "SkinID" property.
public enum ShipSkinType
{
    None,
    QO1,
    QO2,
    QO3,
    QO4,
    QO5,
    QO6,
    QO7,
    QO8,
    QO9,
}
