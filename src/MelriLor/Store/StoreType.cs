namespace MelriLor.Store
{
    public enum StoreType
    {
        GooglePlay,
        iTunesConnect,
        Amazon,
        Unknown
    }
}
