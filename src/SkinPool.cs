public enum SkinPool
{
    Special,
    Mission,
    Gift,
    Tournament,
}
