public enum CloudSaveDataSource
{
    Client,
    PCubed,
    Cloud,
}
