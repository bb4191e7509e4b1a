public enum HDRBloomMode
{
    On,
    Off,
    Approximate
}
