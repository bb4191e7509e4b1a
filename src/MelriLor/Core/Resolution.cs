namespace MelriLor.Core
{
    // Only named by UISkinItem's alias; no member of it is used.
    public struct Resolution
    {
    }
}
